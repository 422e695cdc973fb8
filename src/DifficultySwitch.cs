/*
 * Toggles the saved difficulty between 0 and 1, shows the matching info object and saves after
 * each toggle.
 */
using UnityEngine;

public class DifficultySwitch : MonoBehaviour 
{
	bool isHard;
    public GameObject HardInfoObject;
    public GameObject EasyInfoObject;

	void Start () {
		// isHard starts as the opposite of the saved state because Start calls Swap, which flips
		// it. A stored 1 stays 1; any other stored value becomes 0.
		isHard = UserData.difficultyLevel!=1;
		Swap();
	}
	
	public void Swap()
	{
		if(isHard)
		{
            UserData.difficultyLevel = 0;
            HardInfoObject.SetActive(false);
            EasyInfoObject.SetActive(true);
		}
		else
		{
            UserData.difficultyLevel = 1;
            HardInfoObject.SetActive(true);
            EasyInfoObject.SetActive(false);
		}
		isHard = !isHard;
		UserData.Save();
	}
}
