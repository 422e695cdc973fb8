/*
 * Base class with a virtual Touched that does nothing until a subclass overrides it.
 */
using UnityEngine;

public class TouchableObject : MonoBehaviour {
	public virtual void Touched(){

	}
}
