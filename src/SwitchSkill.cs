/*
 * A button handler that cycles the character's chosen skill, saves the choice to UserData and
 * shows its name on a label.
 */
using UnityEngine;

public class SwitchSkill : MonoBehaviour {
	private CharacterManager _character;
	public UILabel SkillText;
		// Use this for initialization
		void Start () {
		_character = CharacterManager.Instance;
			SkillText.text = _character.ChosenSkill.ToString ();
		}
	
		// Update is called once per frame
		void Update () {
	
		}

		public void OnChange(){
		int skill = (int)_character.ChosenSkill;
		// Wraps after six values, so skill 5 becomes 0.
		skill = (skill + 1) % 6;
		_character.SetSkill ((CharacterSkills.ECharacterSkills)skill);
		UserData.chosenSkill = skill;
		UserData.Save ();
		SkillText.text = _character.ChosenSkill.ToString ();
		}
	}
