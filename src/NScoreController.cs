using UnityEngine;
using System.Collections;

public class NScoreController : MonoBehaviour
{
	public UILabel ScoreLabel;
	public UILabel AddScoreLabel;
	public UILabel ComboScoreLabel;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void AddScore(int value, int combo = 0)
	{

	}

	IEnumerator AddScoreAnimation()
	{
		yield return 0;
	}
}
