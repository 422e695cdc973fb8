// Stand-in for the SDK plugins' native callback object: the stand-in SDKs hand their answers to it and
// it delivers them in its next Update, after the calling code has returned, as the real plugins do.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class SdkCallbacks : MonoBehaviour
{
	static SdkCallbacks instance;
	readonly List<Action> pending = new List<Action>();

	internal static void Later(Action answer)
	{
		if (instance == null)
		{
			instance = new GameObject("SdkCallbacks").AddComponent<SdkCallbacks>();
			DontDestroyOnLoad(instance.gameObject);
		}
		instance.pending.Add(answer);
	}

	void Update()
	{
		Action[] due = pending.ToArray();
		pending.Clear();
		foreach (Action answer in due) answer();
	}
}
