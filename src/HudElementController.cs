/*
 * Places a HUD object each time UpdateElement is called. In screen mode it goes to a fixed
 * viewport point of the main camera; otherwise it follows a parent transform, and screen alignment
 * wins when both apply. Screen mode picks a corner or edge midpoint in viewport coordinates, adds
 * ScreenPositionOffset and converts the result to world space. Pin mode starts at the parent's
 * position, can shift by the renderer's bounds along the parent's right and up axes, then adds an
 * offset in this object's own frame.
 */
using UnityEngine;
[AddComponentMenu("Utilities/HudElementController")]
[ExecuteInEditMode]

public class HudElementController : MonoBehaviour
{ 
	public enum BorderPart
	{
		LeftBottom,
		LeftMiddle,
		LeftTop,
		TopMiddle,
		RightTop,
		RightMiddle,
		RightBottom,
		BottomMiddle		
	}
	
	public Transform ParentObject;
	public Vector3 ObjectRelativeOffset = Vector3.zero;
	public Vector3 ScreenPositionOffset = Vector3.zero;
	public bool IsHeightRelative;
	public bool IsWidthRelative;
	public float WidthScale = 1f;
	public float HeightScale = 1f;
	public bool IsScreenAligned;
	public BorderPart AlignPosition;
	public float Zdistance = 0.8f;
	public float ZdistanceOffset = 0f;
	public bool Updated;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void LateUpdate()
	{		
		
	}
	
	public void UpdateElement()
	{
		// Depth is recomputed on every call so it follows near clip changes, and
		// ViewportToWorldPoint reads z as distance from the camera.
		Zdistance = Camera.main.nearClipPlane + ZdistanceOffset;
		if (IsScreenAligned)
		{
			transform.position = AlignToScreen();				
		}
		else if (ParentObject != null)
		{						
			transform.position = PinToObject();
		}
	}
	
	Vector3 AlignToScreen()
	{
		Vector3 alignPosition = Vector3.zero;
		switch (AlignPosition)
		{	
		case BorderPart.LeftBottom:
			alignPosition = new Vector3(0f, 0f, Zdistance); 
			break;
		case BorderPart.LeftMiddle:
			alignPosition = new Vector3(0f, 0.5f, Zdistance); 
			break;
		case BorderPart.LeftTop:
			alignPosition = new Vector3(0f, 1f, Zdistance); 
			break;
		case BorderPart.TopMiddle:
			alignPosition = new Vector3(0.5f, 1f, Zdistance); 
			break;
		case BorderPart.RightTop:
			alignPosition = new Vector3(1f, 1f, Zdistance); 
			break;
		case BorderPart.RightMiddle:
			alignPosition = new Vector3(1f, 0.5f, Zdistance); 
			break;
		case BorderPart.RightBottom:
			alignPosition = new Vector3(1f, 0f, Zdistance); 
			break;
		case BorderPart.BottomMiddle:
			alignPosition = new Vector3(0.5f, 0f, Zdistance); 
			break;
		}		
		// The offset is in viewport units, so an x of 0.1 moves a tenth of the screen width.
		return Camera.main.ViewportToWorldPoint(alignPosition + ScreenPositionOffset);
	}
	
	Vector3 PinToObject()
	{
		Vector3 objectRelativePosition = ParentObject.position;
		
		if (ParentObject.renderer != null)
		{
			Bounds bounds = ParentObject.renderer.bounds;			
			float width = bounds.size.x;
			float height = bounds.size.y;
			
			objectRelativePosition = ParentObject.position;
			
			if (IsWidthRelative)
			{
				// Example: a bounds width of 2 with a WidthScale of 0.5 moves the point 1 unit
				// along the parent's right axis.
				objectRelativePosition += ParentObject.transform.right * width * WidthScale;
			}
			if (IsHeightRelative)
			{				
				objectRelativePosition += ParentObject.transform.up * height * HeightScale;
			}			
		}
		
		// ObjectRelativeOffset is rotated and scaled by this object's own transform, not by the
		// parent's.
		return objectRelativePosition + transform.localToWorldMatrix.MultiplyVector(ObjectRelativeOffset);
	}
}
