/*
 * Menu button that saves its deviceType as UserData.deviceMode and moves the marker onto itself;
 * each frame Update puts the marker on whichever selector matches the saved mode.
 */
using UnityEngine;

public class deviceSelector : MenuButton 
{
	public GameObject marker; 
	public EDeviceMode deviceType;
	
	public override void OnTouch()
	{
		UserData.deviceMode = this.deviceType;
		UserData.Save();
		marker.transform.position = this.gameObject.transform.position;
	}
	
	public void Update()
	{
		if(UserData.deviceMode==deviceType) marker.transform.position = this.gameObject.transform.position;
	}
}
