/*
 * Exposes a runtime-only SceneExitEvent, which OnSceneExit raises when subscribers exist.
 */
using System;
using UnityEngine;

public class DynamicSceneController : MonoBehaviour
{
    [System.NonSerialized]
    public Action SceneExitEvent;

    public void OnSceneExit() {
        if (SceneExitEvent != null)
            SceneExitEvent();
    }
}
