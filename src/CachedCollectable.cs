/*
 * Gives a pooled power-up pickup its collect behaviour: touching it plays the effect, hides the
 * visible model and returns the object to its pool one second later. The pool for each of the four
 * kinds is looked up once and kept in static arrays shared by every instance, and GetCollectable
 * draws from those pools at random.
 */
using UnityEngine;
/// <summary>
/// Cached collectable allows you to introduce a collectable behaviour into a prefab that uses a pooled cache
/// </summary>
public class CachedCollectable : MonoBehaviour
{
	public ParticleSystem TriggerParticle;
	public GameObject DisplayedObject;

	public ECollectableCache CacheType;

	private bool IsUsed;

	private ObjectCache _myCache;
	private static ObjectCache[] Cache = new ObjectCache[4];
	/// <summary>
	/// Cleared for all kinds in OnDestroy, so the next Awake of each kind looks its pool up again.
	/// </summary>
	private static bool[] IsInit = new bool[4];

	public enum ECollectableCache
	{
		Life,
		Shield,
		Grenade,
		Rockets
	};

	private void Awake()
	{
		switch(CacheType)
		{
		case ECollectableCache.Life:
			if(!IsInit[0])
			{
				Cache[0] = ObjectManager.Instance.FindCashe("Life");
				IsInit[0] = true;
			}
			_myCache = Cache[0];
			break;
		case ECollectableCache.Shield:
			if(!IsInit[1])
			{
				Cache[1] = ObjectManager.Instance.FindCashe("PShield");
				IsInit[1] = true;
			}
			_myCache = Cache[1];
			break;
		case ECollectableCache.Grenade:
			if(!IsInit[2])
			{
				Cache[2] = ObjectManager.Instance.FindCashe("PGrenade");
				IsInit[2] = true;
			}
			_myCache = Cache[2];
			break;
		case ECollectableCache.Rockets:
			if(!IsInit[3])
			{
				Cache[3] = ObjectManager.Instance.FindCashe("PRockets");
				IsInit[3] = true;
			}
			_myCache = Cache[3];
			break;
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if(IsUsed)
			return;
		IsUsed = true;
		Invoke("Release", 1);
		if( TriggerParticle != null )
		{
			TriggerParticle.Play();	
		}
		if( DisplayedObject != null )
		{
			DisplayedObject.SetActive(false);
		}
	}

	public void Disable()
	{
		// A used pickup already has its delayed Release pending, so only an untouched one is
		// returned here.
		if(!IsUsed)
		{
			Release();
		}
	}

	private void Release()
	{
		if( TriggerParticle != null )
		{
			TriggerParticle.Stop();
		}
		if( DisplayedObject != null )
		{
			DisplayedObject.SetActive(true);
		}
		IsUsed = false;
		_myCache.ReleaseElement(gameObject, false);
	}

	private void OnDestroy()
	{
		for(int i=0; i<IsInit.Length; i++)
		{
			IsInit[i] = false;
		}
	}

	public static GameObject GetCollectable()
	{
		// Each kind gets a quarter of [0, 1); for example, 0.6 falls in the third band and draws
		// from the Grenade pool. The matching slot must have been filled by an Awake of that kind.
		float roll = (float)WorldManager.Random.NextDouble();
		if(roll < 0.25f)
		{
			return Cache[0].GetElement();
		}
		else if(roll < 0.5f)
		{
			return Cache[1].GetElement();
		}
		else if(roll < 0.75f)
		{
			return Cache[2].GetElement();
		}
		else
		{
			return Cache[3].GetElement();
		}
	}
}
