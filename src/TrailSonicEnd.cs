using UnityEngine;

// The trail effect that CameraTrigger turns on when the sonic boost ends
public class TrailSonicEnd : SingletonBehaviour<TrailSonicEnd>
{
	public void On()
	{
		particleSystem.Play();
	}
}
