using System.Collections;
using UnityEngine;

//Main class that handles parent classes of the cached objects
public class Spawner : SingletonBehaviour<Spawner>
{
	//list of cashes
	public ObjectCache[] caches;

	//holds the active objects
	private Hashtable activeCachedObjects;

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	void Awake()
	{

		int numberOfActiveCaches = 0;
		for (int i = 0; i < caches.Length; i++)
		{
		}
		activeCachedObjects = new Hashtable(numberOfActiveCaches);

	}

	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		//temp reference of cache
		ObjectCache reqCache = null;

		if (Spawner.Instance)
		{
			for (int i = 0; i < Spawner.Instance.caches.Length; i++)
			{
			}
		}
		//safety check
		if (reqCache == null)
		{
			//no cached version found, so spawn the object anew
			return Instantiate(prefab, position, rotation) as GameObject;
		}
		else
		{
			//get the next cached object and return that
			GameObject cachedObject = reqCache.GetNextElementInCache();
			cachedObject.transform.position = position;
			Spawner.Instance.activeCachedObjects[cachedObject] = true;
			return cachedObject;
		}

	}

	private void OnDestroy()
	{
		SingletonBehaviour<Spawner>.instance = null;
	}

	//static function to cache the destroyed object back
	public static void Destroy(GameObject objectToDestroy)
	{
		//safety condition - check if this is a cached object then prevent destroy by marking it as inactive.
		if (Spawner.Instance && Spawner.Instance.activeCachedObjects.ContainsKey(objectToDestroy))
		{
			Spawner.Instance.activeCachedObjects[objectToDestroy] = false;
		}
		else
		{//this is not a cached object, so go for the default implementation -> destroy the object
			GameObject.Destroy(objectToDestroy);
		}
	}
}
