/*
 * Holds a serializable roll duration, 0.3 seconds by default, editable in the inspector.
 */
using System;

[Serializable]
public class MovementTimers {
	public float RollTime=0.3f;
}
