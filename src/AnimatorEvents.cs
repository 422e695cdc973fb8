/*
 * Relays animation events: OnAttackPhase raises the start or end attack action on phase
 * transitions, and OnThrow forwards to the attack system's grenade throw.
 */
using UnityEngine;

public class AnimatorEvents : MonoBehaviour
{
	public System.Action StartAttackEvent;
	public System.Action EndAttackEvent;

	public int AnimationAttackPhase;

	public int AnimationAttackType;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void OnAttackPhase(int phase)
	{
		// The ones digit is the phase and the rest is the type: 23 gives phase 3 and type 2.
		int pz = phase%10;
		if (AnimationAttackPhase!=0 && pz==0)
		{
			EndAttackEvent();
		}
		if (AnimationAttackPhase==0 && pz != 0)
		{
			StartAttackEvent();
		}
		AnimationAttackPhase = pz;
		AnimationAttackType = phase/10;
	}

	public void OnThrow()
	{
		CharacterManager.Instance.AttackSystem.ThrowGranade ();
	}
}
