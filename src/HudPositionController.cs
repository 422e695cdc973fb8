/*
 * Keeps a HUD root one unit in front of the main camera, shifted by PositionOffset along the
 * camera's right, up and forward axes and turned to match the camera. SetControllerPosition also
 * parents it to the camera so it follows from then on.
 */
using UnityEngine;
[AddComponentMenu("Utilities/HudPositionController")]
[ExecuteInEditMode]


public class HudPositionController : MonoBehaviour
{
	
	public Vector3 PositionOffset = Vector3.zero;
	
	// Use this for initialization
	void Start ()
	{
		Vector3 onTop1stCameraPositon = Camera.main.transform.position;
		onTop1stCameraPositon += Camera.main.transform.forward;		
		transform.position = onTop1stCameraPositon;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void SetControllerPosition()
	{
		UpdateController();
		transform.parent = Camera.main.transform;
	}
	
	public void UpdateController()
	{
		if (Camera.main != null)
		{
			Vector3 onTop1stCameraPositon = Camera.main.transform.position;
			onTop1stCameraPositon += Camera.main.transform.forward;
			onTop1stCameraPositon += PositionOffset.x * Camera.main.transform.right + PositionOffset.y * Camera.main.transform.up + PositionOffset.z * Camera.main.transform.forward;
			
			transform.position = onTop1stCameraPositon;
			// Looking at a point behind itself along the camera's forward axis turns this object's
			// forward back toward the camera.
			transform.LookAt(transform.position - Camera.main.transform.forward, Camera.main.transform.up);
		}
	}
	
	
}
