/*
 * A level-select button. On touch it starts loading when the named unlock flag is nonzero or debug
 * forcing is on. When it becomes visible, it hides the lock icon for level 2 or 3 once that level
 * is unlocked.
 */
using UnityEngine;

public class runLevel : MenuButton 
{
	public string levelName;
	public int levelNumber;
	public string unlockingParamName;
    public MenuElement loadingElem;
    public GameObject lockElem;
	public bool DEBUG_forceRunLevel = false;
	
    public override void OnTouch() 
    {
		Debug.Log(levelName + " unlocked: " + UserData.getIntByName(unlockingParamName));
		Debug.Log("userdata bool: " + UserData.Level1unLocked + " " + UserData.Level2unLocked + " " + UserData.Level3unLocked + " ");
		if (UserData.getIntByName(unlockingParamName) != 0 || DEBUG_forceRunLevel)
		{
            // The scene name is stored before the loading element is activated.
            loading.StartLoading(levelName);
            loadingElem.gameObject.SetActive(true);
		}
    }

    public void OnBecameVisible()
    {
	    switch (levelNumber)
	    {
            case 2:
		    	// Only a flag of exactly 1 hides the lock, and level numbers other than 2 and 3
		    	// are left unchanged.
		    	if (UserData.Level2unLocked == 1)
		    	{
                    lockElem.active = false;
		    	}
			    break;

            case 3:
		    	if (UserData.Level3unLocked == 1)
		    	{
                     lockElem.active = false;
		    	}
			    break;
            default:
                break;
	    }
    }
}
