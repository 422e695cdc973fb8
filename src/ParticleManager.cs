using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ParticleManager : SingletonBehaviour<ParticleManager> {    
    // Properties
    public ObjectCache[] ParticleCaches;                    	// Initial elements of object cache
    private Hashtable CacheMap;
    private int SpawnedParticlesCount;

    // Methods //

    // Use this for initialization
    void Awake () {
        CacheMap = new Hashtable(ParticleCaches.Length);
        foreach (ObjectCache cache in ParticleCaches) {
            cache.Initialize();
            CacheMap.Add(cache.Prefab, cache);
        }

        Instance.SpawnedParticlesCount = 0;
    }

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {

    }

    static IEnumerator Release(GameObject particleObject, ObjectCache cache) {
        yield return new WaitForSeconds(particleObject.particleSystem.duration);

        particleObject.particleSystem.Stop();
        cache.ReleaseElement(particleObject, false);

        Instance.SpawnedParticlesCount--;
    }

    /// <summary>
    /// Spawn cached prefab particle object on specific position and rotation
    /// </summary>
    /// <param name="cacheName">Element to spawn (must be defined in editor as ObjectCache)</param>
    /// <param name="position">World position</param>
    /// <param name="rotation">World rotation</param>
    /// <function>
    /// Spawns cached particle of String name on transform.position and transform.rotation values then plays particle system once
    /// Released when particle system stops after duration
    /// </function>
    public static GameObject Spawn(string cacheName, Vector3 position, Quaternion rotation) {
        ObjectCache cashe = Instance.GetCashe(cacheName);

        GameObject returnObject = null;
        if (cashe != null) {
            returnObject = cashe.GetElement();
            returnObject.transform.position = position;
            returnObject.transform.rotation = rotation;

            Instance.SpawnedParticlesCount++;

            returnObject.particleSystem.Play();
            Instance.StartCoroutine(Release(returnObject, cashe));
        } else {
            Debug.LogError("No Cache Found of Prefab: " + cacheName);
        }

        return returnObject;
    }

    /// <summary>
    /// Spawn cached prefab particle object on specific position and rotation
    /// </summary>
    /// <param name="prefab">Element to spawn (must be defined in editor as ObjectCache)</param>
    /// <param name="position">World position</param>
    /// <param name="rotation">World rotation</param>
    /// <function>
    /// Spawns cached particle of the prefab on transform.position and transform.rotation values
    /// Released after the particle system's duration
    /// </function>
    public static void Spawn(GameObject prefab, Vector3 position, Quaternion rotation) {
        ObjectCache cashe = Instance.GetCashe(prefab);

        if (cashe != null) {
            GameObject o = cashe.GetElement();
            o.transform.position = position;
            o.transform.rotation = rotation;

            Instance.SpawnedParticlesCount++;
            Instance.StartCoroutine(Release(o, cashe));
        } else {
            Debug.LogError("No Cache Found of Prefab: " + prefab.name);
        }
    }

    public ObjectCache GetCashe(GameObject prefab) {
        return CacheMap[prefab] as ObjectCache;
    }

    public ObjectCache GetCashe(string prefabName) {
        ObjectCache returnValue = null;
        foreach (ObjectCache _cashe in ParticleCaches) {
            if (_cashe.NameId == prefabName) {
                returnValue = _cashe;
                break;
            }
        }

        return returnValue;
    }
}
