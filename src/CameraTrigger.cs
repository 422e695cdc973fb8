/*
 * Trigger volume that reacts only to the object named "Player", changing the main camera's
 * SmoothFollow target or camera type according to ChangeCamera and EnterTrigger, and optionally
 * making the player jump. BlockUp and BlockDown are static, so every trigger shares them: entering
 * a LowerCamera trigger sets one of them. PushCameraDown and PushCameraUp skip their camera change
 * when the matching flag is set, and then clear both flags. Leaving a HeightStandard trigger
 * restores the standard camera target.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour 
{
    public bool EnterTrigger = false;
    static bool BlockUp = false;
    static bool BlockDown = false;
	public bool playerJumper;
	public int boostLevel;
	
    public SmoothFollow.ECameraType ChangeCamera;
	// Use this for initialization
	void Start () 
	{
        // Every instance clears the shared flags in its Start, including flags set earlier by
        // other triggers.
        BlockUp = false;
        BlockDown = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	void OnTriggerEnter(Collider other)
	{
		if(other.name != "Player") return;
		
		// The jump height follows the camera speed: SpeedLevel 3 gives Jump(2), and at level 1 or
		// below there is no jump.
		if(playerJumper && Camera.main.GetComponent<SmoothFollow>().SpeedLevel > 1 )
		  PlayerMove.Instance.Jump(Camera.main.GetComponent<SmoothFollow>().SpeedLevel-1);
		
		if(ChangeCamera == SmoothFollow.ECameraType.LowerCamera)
		{
			if(EnterTrigger)
			{
                BlockUp = true; 
				Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Lower);
			}
			else
			{
                BlockDown = true;
				Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
			}
		}
		else if(ChangeCamera == SmoothFollow.ECameraType.SonicFollow)
		{
			if(EnterTrigger)
			{
				Camera.main.GetComponent<SmoothFollow>().SetCameraType(ChangeCamera);
			}
			else
			{
				// A boostLevel of -1 or lower leaves the camera speed level unchanged.
				if(boostLevel > -1)
					Camera.main.GetComponent<SmoothFollow>().SpeedLevel = boostLevel;
				
				TrailSonicEnd.Instance.On();
				Camera.main.GetComponent<SmoothFollow>().SetCameraType(SmoothFollow.ECameraType.SonicEnd);
			}
		}
        else if (ChangeCamera == SmoothFollow.ECameraType.Standard)
        {
            Camera.main.GetComponent<SmoothFollow>().SetCameraType(SmoothFollow.ECameraType.Standard);
            Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
        } else if (ChangeCamera == SmoothFollow.ECameraType.HeightStandard)
        {
            Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.HeightStandard);
            Debug.Log("HEIGHT CAMERA");
        }
	}

    void OnTriggerExit(Collider other) {
        if(other.name != "Player") return;
        if (ChangeCamera == SmoothFollow.ECameraType.HeightStandard)
        {
                Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
                Debug.Log("LOWER CAMERA");
            } 
        }
	
	void PushCameraDown()
    {
        if (!BlockDown)
        {
            Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Lower);
        }
        BlockUp = false;
        BlockDown = false;
    }
	
	void PushCameraUp()
    {
        if (!BlockUp)
        {
            Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
        }
        BlockDown = false;
        BlockUp = false;
    }
}
