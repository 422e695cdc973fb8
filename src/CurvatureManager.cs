using UnityEngine;

// Keeps the world curve in force: the menu curve until a run starts, then the game curve
public class CurvatureManager : SingletonBehaviour<CurvatureManager>
{
	public Vector3 MenuCurve;
	public Vector3 GameCurve;
	public Vector3 Curve;

	private bool isGameCurve = false;

	void Awake()
	{
		Restart();
	}

	public void SetGameCurve()
	{
		isGameCurve = true;
		Restart();
	}

	public void Restart()
	{
		Curve = isGameCurve ? GameCurve : MenuCurve;
	}
}
