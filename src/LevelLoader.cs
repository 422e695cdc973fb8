/*
 * Keeps a single loader alive across scene changes and adds scenes on top of the current one.
 * LoadAdditive starts a load and the LevelLoaded coroutine, which waits for it to finish, adopts
 * the new scene's root object and then raises SceneLoadedEvent. LoadLevel is a separate
 * asynchronous path that replaces a ContentRoot container with the new level.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public class LevelLoader : MonoBehaviour
{

	public string _levelToLoad = string.Empty;
	public bool Debug_LoadAdditive;
	public bool Debug_OpenTavern;
	public bool Debug_HideTavern;

	public static bool IsActive = false;

	public GameObject LoadedLevelRoot;
	public bool IsLevelLoaded;
	public Action SceneLoadedEvent;

	private void Awake()
	{
		// The static flag records that a loader already exists, so later copies destroy themselves
		// at once and only the first one persists.
		if (IsActive)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
			IsActive = true;
		}
	}

	private void Update()
	{
		if (Debug_LoadAdditive)
		{
			LoadAdditive();
			// The flag is cleared after one call, so ticking it in the inspector triggers exactly
			// one additive load.
			Debug_LoadAdditive = false;
		}
	}

	public void LoadAdditive()
	{
		Application.LoadLevelAdditive(_levelToLoad);
		StartCoroutine("LevelLoaded");
	}

	IEnumerator LevelLoaded()
	{
		//wait until it's finished loading
		while (Application.isLoadingLevel)
			yield return 0;                            
		LoadedLevelRoot = GameObject.Find("SceneRoot");
		// Parenting under this persistent object makes the loaded root survive later scene loads
		// together with the loader.
		LoadedLevelRoot.transform.parent = transform;
		IsLevelLoaded = true;
		if(SceneLoadedEvent != null)
		SceneLoadedEvent();
	}

	IEnumerator LoadLevel()
    {	
        if (string.IsNullOrEmpty(_levelToLoad))
        {
            yield return 0;
        }
        Debug.Log("ManagerGame: Level[" + _levelToLoad + "] loading level");

        GameObject go = GameObject.Find("ContentRoot");

        if (go != null)
        {
            // Destroying the previous container before loading keeps one level's content at a
            // time, and UnloadUnusedAssets then frees what it referenced.
            DestroyImmediate(go);
            Resources.UnloadUnusedAssets();
        }

		AsyncOperation async = Application.LoadLevelAdditiveAsync(_levelToLoad);
        yield return async;
        go = new GameObject("ContentRoot");
        GameObject.Find(_levelToLoad).transform.parent = go.transform;
        Debug.Log("ManagerGame: Level[" + _levelToLoad + "] loading complete");
    }
}
