/*
 * Spawns a LightningMissile when a target is set, passing the chain length, target and radius, and
 * parents it to this launcher; without a target it does nothing.
 */
using UnityEngine;
public class JumperLaser : MonoBehaviour
{
	public GameObject missilePrefab;
	public float laserRadius = 18f;
	
	public Transform currentTarget;
	
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void Fire(int numberOfJumps)
	{
		
		if (currentTarget != null)
		{
			GameObject missileObject = Instantiate(missilePrefab, transform.position, transform.rotation) as GameObject;
			
			LightningMissile missile = missileObject.GetComponent<LightningMissile>();
			missile.ChainLength = numberOfJumps;
			missile.currentTarget = currentTarget;
			missile.laserRadius = laserRadius;
			missileObject.transform.parent = transform;
		}
	}
	

}
