/*
 * Loads the scene named in the static sceneName about one second after this object becomes
 * visible, provided StartLoading has set a name longer than one character.
 */
using UnityEngine;

public class loading : MonoBehaviour {
	
	public static string sceneName = "";
	private bool loadingBegin = false;
	private float timeDelay = 1.0f;
	
	public static void StartLoading(string scene)
	{
		sceneName = scene;
	}

	void OnBecameVisible()
	{
		if (sceneName.Length <= 1)
			return;
		loadingBegin = true;
	}
	
	// Update is called once per frame
	public void Update () {
		if (loadingBegin == false)
			return;
		
		// The one-second delay counts down only after visibility has started loading.
		timeDelay -= Time.deltaTime;
		if (timeDelay <= 0.0f)
			Application.LoadLevel(sceneName);
	}
}
