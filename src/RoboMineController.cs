/*
 * A touchable object whose Touched override does nothing, so touches have no effect.
 */
using UnityEngine;

public class RoboMineController : TouchableObject {
	public override void Touched ()
	{

  	}

}
