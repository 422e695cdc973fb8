/*
 * Receives particle collision callbacks from Unity but takes no action on them.
 */
using UnityEngine;

public class ParticleSurfaceCollision : MonoBehaviour 
{

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void OnParticleCollision( GameObject particle )
	{

	}
}
