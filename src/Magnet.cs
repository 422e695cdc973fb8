/*
 * Pulls tracked collectables toward this object every LateUpdate. Objects are tracked when their
 * collider enters the trigger and are dropped once they are inactive. Start sets the sphere
 * trigger's radius to maxRangeRadius, so objects enter tracking at that distance. When movable,
 * the magnet traces a looping path in local space based on time.
 */
using UnityEngine;
using System.Collections.Generic;

public class Magnet : MonoBehaviour {
	
	#region Properties
	public float maxRangeRadius = 5f;
	public float maxMagnetForce = 1f;
	private List<Collectable> coins;
	private List<Collectable> coinsToDelete;
	public bool IsMovableMagnet = false;
	private int itemCount = 0;
	private float timer;
	#endregion 
	
	#region StartMethod
	void Start () 
	{
		//we set proper collider size
		(collider as SphereCollider).radius = maxRangeRadius;
		coins = new List<Collectable>();
		coinsToDelete = new List<Collectable>();
		timer = 0f;
	}
	#endregion 
	
	#region OnTriggerFunction
	/// <summary>
	/// Tracks a collider only when its name is exactly this string; each entry adds it to the list
	/// again.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if (other.name == "Item(Clone)")
		{
			coins.Add(other.GetComponent<Collectable>());
		}
	}
	#endregion
	
	#region LateUpdateMethod
	void LateUpdate () 
	{
		if (IsMovableMagnet)
		{
			timer+=Time.deltaTime;
			// x uses twice the frequency of z, so the local path is a figure-like loop around (0,
			// 1, 5).
			transform.localPosition = new Vector3(1.5f*Mathf.Cos(timer*6f), 1f, 5f + 1.5f*Mathf.Sin(timer*3f));
		}
		
		//each coin alert:
		foreach (Collectable collectable in coins)
		{
			float distance = 0;
			if (collectable.gameObject.activeInHierarchy)
			{
				distance = (collectable.transform.position - transform.position).magnitude;
			}
			
			if (collectable.transform != null && collectable.gameObject.activeInHierarchy)
			{
				//function of distance to adjust force	
				float magnetForce = maxMagnetForce / Mathf.Pow(maxRangeRadius/(maxRangeRadius - distance), 2);
				
				//vector operation:
				Vector3 step = (this.transform.position - collectable.transform.position)*magnetForce;
				
				// When the step would reach or pass the magnet, the object snaps onto the magnet's
				// position instead.
				if (step.magnitude < distance)
				{
					collectable.transform.position += step;
				} 
				else
				{
					collectable.transform.position = this.transform.position;
				}
			}
			else
			{
				coinsToDelete.Add(collectable);
			}
		}
		
		// Removal waits until after the loop, because changing the list while it is being
		// enumerated would throw.
		foreach (Collectable collectable in coinsToDelete)
		{
			coins.Remove(collectable);
		}
		coinsToDelete.Clear();
		itemCount = coins.Count;
	}
	#endregion
}
