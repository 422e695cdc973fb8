/*
 * Holds the scene's object caches, initializes each one in Awake only while the game is playing,
 * and looks caches up by their NameId. Because the component also runs in the editor, Update
 * treats two public booleans as one-shot inspector buttons. Each one calls Reset or Set on the
 * SpawnPoint component of every object tagged "SpawnPoint", then clears itself.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
public class ObjectManager : SingletonBehaviour<ObjectManager>
{
    public bool EDITOR_ResetSpawnPoints = false;
    public bool EDITOR_SetSpawnPoints = false;

    public ObjectCache[] Caches;

    private GameObject[] testObjects;
    private Transform[] testTransforms;
    
    void Awake()
    {
        // ExecuteInEditMode also runs Awake in the editor, so this guard keeps caches from being
        // initialized outside play mode.
        if (Application.isPlaying)
        {
            foreach (ObjectCache objectCache in Caches)
            {
                objectCache.Initialize();
            }
        }
    }

    void Start()
    {
    }

    void Update()
    {
        if (EDITOR_ResetSpawnPoints)
        {
            var spawns = GameObject.FindGameObjectsWithTag("SpawnPoint");
            foreach (var spawn in spawns)
            {
                spawn.GetComponent<SpawnPoint>().Reset();
            }
            // Clearing the flag makes the action run once per tick of the box rather than every
            // frame.
            EDITOR_ResetSpawnPoints = false;
        }

        if (EDITOR_SetSpawnPoints)
        {
            var spawns = GameObject.FindGameObjectsWithTag("SpawnPoint");
            foreach (var spawn in spawns)
            {
                spawn.GetComponent<SpawnPoint>().Set();
            }
            EDITOR_SetSpawnPoints = false;
        }
    }

    /// <summary>
    /// The loop does not stop at the first match, so when several caches share a NameId the last
    /// one wins; with no match the result is null.
    /// </summary>
    public ObjectCache FindCashe(string objectName)
    {
        ObjectCache value = null;
        foreach (ObjectCache objectCache in Caches)
        {
            if (objectCache.NameId == objectName)
            {
                value = objectCache;
            }
        }
        return value;
    }
}
