/*
 * Scatters a burst of coin particles and, after a short delay, pulls every live particle toward a
 * point one unit above the player each frame, counting each one that arrives. Drop emits the coins
 * and schedules TakeControll, which records the player's position, starts the MagnetCoins loop and
 * schedules Release as a five-second fallback. The loop calls GetParticles until no particle is
 * left to move, and Release returns this object to the CoinSpawner pool. All positions are worked
 * in this object's local space.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoinDropController : MonoBehaviour
{
	public ParticleSystem CoinParticleSystem;
	private ObjectCache cache;
	private ParticleSystem.Particle[] ParticleList;
	/// <summary>
	/// Inspector toggles that Update reads once and clears: Pause flips between paused and playing,
	/// and Play drops as many coins as the system allows.
	/// </summary>
	public bool Pause;
	public bool Play;
	public int DropSize = 10;
	public float DropRange = 5;
	public float DropMaxHeight = 3;
	public float DropMinHeight = 1;
	public float TakeControllDelay = 0.5F;


	public float MaxMagnetForce = 10;
	public float MinMagnetForce = 1;
	public float MaxMagnetRange = 5;
	private List<ParticleSystem.Particle> controllerdParticles = new List<ParticleSystem.Particle>();
	public float ParticleVelocityDamping = 5;

	public Vector3 PositionModifier = Vector3.zero;
	public Vector3 VelocityModifier = Vector3.zero;

	/// <summary>
	/// Player target from the previous frame, seeded in TakeControll, so GetParticles can turn the
	/// change between frames into the player's velocity.
	/// </summary>
	Vector3 playerLocalPrevPosition = Vector3.zero;
	void Awake()
	{
		cache = ObjectManager.Instance.FindCashe("CoinSpawner");
		ParticleList = new ParticleSystem.Particle[10];
	}

	void Start ()
	{
	}

	void Update ()
	{
		if(Pause)
		{
			if(CoinParticleSystem.isPlaying)
			{
				CoinParticleSystem.Pause();
			}
			else if(CoinParticleSystem.isPaused)
			{
				CoinParticleSystem.Play();
			}
			Pause = false;
		}
		if(Play)
		{
			Drop(CoinParticleSystem.maxParticles);
			Play = false;
		}
	}
	#region Magnet Test
	void TakeControll()
	{
		CoinParticleSystem.GetParticles(ParticleList);
		playerLocalPrevPosition = transform.InverseTransformPoint(PlayerMove.Instance.transform.position + PlayerMove.Instance.transform.up);
		StartCoroutine("MagnetCoins");
		// Fallback in case the particles never all vanish; GetParticles cancels it and releases at
		// once when the particle count reaches zero.
		Invoke("Release", 5);
	}

	IEnumerator MagnetCoins()
	{
		while(true)
		{
			if (GetParticles()){
				break; 
			}
			yield return 0;
		}
		CoinParticleSystem.Stop();
		yield break;
	}




	public void Drop(int count)
	{
		if(ParticleList.Length < CoinParticleSystem.maxParticles)
			ParticleList = new ParticleSystem.Particle[CoinParticleSystem.maxParticles];
		CoinParticleSystem.Emit(count);
		Invoke("TakeControll",TakeControllDelay);
	}

		
	public bool GetParticles()
	{
		bool isFinished = true;
		CoinParticleSystem.GetParticles(ParticleList);
		if (CoinParticleSystem.particleCount > 0) {
			Vector3 playerLocalPosition = transform.InverseTransformPoint (PlayerMove.Instance.transform.position + PlayerMove.Instance.transform.up);
			Vector3 playerRelativVelocity = (playerLocalPosition - playerLocalPrevPosition) / Time.deltaTime;
			playerLocalPrevPosition = playerLocalPosition;
			for (int i = 0; i < CoinParticleSystem.particleCount; i++) {
				
				float dist = (playerLocalPosition - ParticleList [i].position).magnitude;
				if (dist != 0) {
					// Pull falls off with distance: with MaxMagnetForce 10, MaxMagnetRange 5 and
					// dist 2.5 the force is 1 + (10 * 2.5 / 5)^2 = 26 units per second.
					float magnetForce = MinMagnetForce + Mathf.Pow (MaxMagnetForce * Mathf.Max (MaxMagnetRange - dist, 0) / MaxMagnetRange, 2);
					
					ParticleList [i].velocity += VelocityModifier;
					
					
					
					float velocity = ParticleList [i].velocity.magnitude;
					Vector3 velocityDampingVector = ParticleList [i].velocity.normalized * ParticleVelocityDamping * Time.deltaTime;
					
					// Damping takes ParticleVelocityDamping * deltaTime off the speed each frame
					// and stops the particle outright when less than that is left, so it never
					// reverses.
					if (velocity < ParticleVelocityDamping * Time.deltaTime)
						ParticleList [i].velocity = Vector3.zero;
					else
						ParticleList [i].velocity -= ParticleList [i].velocity.normalized * ParticleVelocityDamping * Time.deltaTime;

					// A particle lying more than 90 degrees from local forward keeps no velocity
					// of its own and moves only by the magnet pull.
					if (Vector3.Angle (ParticleList [i].position, Vector3.forward) > 90)
						ParticleList [i].velocity = Vector3.zero;
						
					
					Vector3 step = (playerLocalPosition - ParticleList [i].position).normalized * magnetForce * Time.deltaTime;
					
					if (ParticleList [i].velocity != Vector3.zero) {
						
						Vector3 xVelocityProjection = PlayerMove.ProjectOntoPlane (step, Vector3.forward);
						Vector3 yVelocityProjection = PlayerMove.ProjectOntoPlane (playerRelativVelocity, Vector3.right);
						
						// When the pull points the same way as the player's motion in the local
						// y-z plane, the player's speed is added so coins keep up with a moving
						// player.
						if (Vector3.Angle (step, yVelocityProjection) < 90f) {
							step = (playerLocalPosition - ParticleList [i].position).normalized * (magnetForce + yVelocityProjection.magnitude) * Time.deltaTime;
						}
						
					}
					/*
					
					Check if the particle is in reach of the sender. if yes get this particle, 
					if false go on with the next particle and update the posiion and the lifetime.
					
					*/
					if (step.magnitude > dist) {
						// A step longer than the remaining distance would overshoot, so the
						// particle is collected instead: zero lifetime removes it, and it is
						// counted once on the HUD with a sound.
						ParticleList [i].lifetime = 0; 
						ParticleList [i].position = playerLocalPosition;
						Audio.Instance.PlayCoin();
						NGuiHud.AddCoin(1);
					} else {
						ParticleList [i].position += step + ParticleList [i].velocity * Time.deltaTime;
						//Set Lifetime to a high value so the particle are not going to disapear in the time that updating this
						ParticleList [i].lifetime = 100;
					}
					
					
					// Any particle still being moved keeps the loop running; the result is true
					// only when no particle had a non-zero distance.
					isFinished = false;
				}
			}

			CoinParticleSystem.SetParticles(ParticleList, CoinParticleSystem.particleCount);
		}
		else
		{
			CancelInvoke("Release");
			Release();
		}
		return isFinished;
	}
	#endregion

	void Release()
	{
		cache.ReleaseElement(gameObject, false);
		StopCoroutine("MagnetCoins");
	}
	
	
	public void MoveToTarget()
	{
	}

}
