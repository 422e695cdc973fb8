/*
 * Base class for touch-reactive objects that carry a BoxCollider. Subclasses implement OnTouch,
 * and the position overloads default to the parameterless calls.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public abstract class Touchable : MonoBehaviour 
{
    public bool Locked = false;

    public abstract void OnTouch();
    public virtual void OnTouchEnd()
    {
    }
    public virtual void OnTouch( Vector3 position )
    {
        OnTouch();
    }
    public virtual void OnHold()
	{
	}
	public virtual void OnHold( Vector3 position )
	{
		OnHold();
	}
}
