/*
 * Breakable prop that, when the object named "Player" enters its trigger, swaps a whole model for
 * a set of rigidbody pieces and blows them apart, then restores everything after awakeTime
 * seconds. Start records each piece's local pose, OnTriggerEnter launches the pieces, and Reset
 * (also run from OnDisable) puts them back and swaps the models again.
 */
using UnityEngine;

[AddComponentMenu ("Scripts/Player/Destructable Object")]
public class DestructableObject : MonoBehaviour {

	public float explosionForce = 10.0f;
	/// <summary>
	/// All rigidbodies under this object, collected once in Initialize. The
	/// InitialPosition/InitialRotation arrays are indexed in the same order.
	/// </summary>
	private Rigidbody[] Pieces;
	public Vector3[] InitialPosition;
	public Quaternion[] InitialRotation;
	public bool isCollision = false;
	public GameObject primaryObject;
	public GameObject destructiveObject;
	public float torqueMultiplier = 40.0f;
	public float collisionForce = 400.0f;
	public float awakeTime = 2.0f;
	public bool isInitialized = false;
	/// <summary>
	/// Selects which collider type on the destructive pieces stays enabled. Every other collider
	/// there is disabled in Initialize.
	/// </summary>
	public EColliders usedColliders = EColliders.MESH_C;
	public bool DontRandomize = false;

	void Awake () {
	  
  }
	
	void Start () 
  { 
		// Initialize must run first because the pose arrays are sized from Pieces.
		Initialize();
		InitialPosition = new Vector3[Pieces.Length];
		InitialRotation = new Quaternion[Pieces.Length];
		
		int i = 0;
		foreach(Rigidbody body in Pieces)
		{
			body.Sleep();
			InitialPosition[i] = body.transform.localPosition;
			InitialRotation[i] = body.transform.localRotation;
			i++;
		}
		isInitialized = true;
	}

	void Update () 
  {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.name != "Player")
			return;

		// The isCollision latch ignores further hits until Reset clears it.
		if(isCollision == true)
			return;

		// Changes global gravity for the whole scene to 10 units along this object's local down.
		Physics.gravity = transform.up * -10;
		isCollision = true;
		collider.enabled =  false;
	
		if(primaryObject)
			primaryObject.SetActive(false);
		if(destructiveObject)
			destructiveObject.SetActive(true);
        
		Vector3 dir = (other.transform.position - transform.position).normalized;

		//clamp dir so it doesn't fly away or to the opposite side
		if((Quaternion.Inverse(transform.rotation) * dir).x > -0.4f)
			if((Quaternion.Inverse(transform.rotation) * dir).x < 0.4f)
			{
				Vector3 temp = Quaternion.Inverse(transform.rotation) * dir;
				temp.x = 0.0f;
				dir = transform.rotation * temp;
			}
		
		NGuiHud.AddCoin(10);
	
		foreach(Rigidbody body in Pieces)
		{
			if(body.GetComponentInChildren<Collider>())
				body.GetComponentInChildren<Collider>().enabled = true;

			Transform[] transforms = body.gameObject.GetComponentsInChildren<Transform>();
			// GetComponentsInChildren includes the body's own transform first, so dif is the
			// offset from this object's center. It is not normalized, so pieces farther out get
			// larger impulses.
			Vector3 dif = transforms[0].gameObject.transform.position - transform.position;
	
			body.WakeUp();		

			// dir points from this object toward the player. The negative sign pushes pieces away
			// from the player.
			body.AddForce(dir * -collisionForce, ForceMode.Impulse);
			
			body.AddForce(dif * explosionForce, ForceMode.Impulse);
			// Each torque axis is random in [-0.5, 0.5) scaled by torqueMultiplier.
			body.AddTorque(torqueMultiplier * new Vector3( (float)WorldManager.Random.NextDouble() - 0.5f,
			                  (float)WorldManager.Random.NextDouble() - 0.5f,
			                  (float)WorldManager.Random.NextDouble() - 0.5f));

			body.AddForce(PlayerMove.Instance.rigidbody.velocity, ForceMode.Impulse);
		}
		Invoke("Reset", awakeTime);
	}
	
	void Reset()
	{
		// The null check covers OnDisable firing before Start has collected the pieces.
		if(Pieces != null){
			int i = 0;
			foreach(Rigidbody body in Pieces)
			{
				body.velocity = Vector3.zero;
				body.Sleep();
				body.transform.localPosition = InitialPosition[i];
				body.transform.localRotation = InitialRotation[i];
				i++;
			}    
			if(destructiveObject)
				destructiveObject.SetActive(false);
			if(primaryObject)
				primaryObject.SetActive(true);
			collider.enabled = true;
			this.isCollision = false;
		}
	}

	void Initialize()
	{
		Pieces = GetComponentsInChildren<Rigidbody>();
		
		if(destructiveObject)
		{
			// All colliders are disabled first, then only those of the chosen type are re-enabled.
			Collider[] cols = destructiveObject.GetComponentsInChildren<Collider>();
			foreach(Collider col in cols)
			{
				col.enabled = false;
			}
		
			switch(usedColliders)
			{
				case EColliders.NONE:
				break;
				case EColliders.BOX_C:
					cols = destructiveObject.GetComponentsInChildren<BoxCollider>();
					foreach(BoxCollider col in cols)
					{
						col.enabled = true;
					}
				break;
				case EColliders.MESH_C:
					cols = destructiveObject.GetComponentsInChildren<MeshCollider>();
					foreach(MeshCollider col in cols)
					{
						col.enabled = true;
					}
				break;
			}

			destructiveObject.SetActive(false);
		}
		
		collider.enabled = true;
		if(primaryObject)
			primaryObject.SetActive(true);
	
		isCollision = false;

		// Unless DontRandomize is set, about half of the instances hide both models and the
		// trigger, so they cannot be hit.
		if(Random.value < 0.5f && !DontRandomize)
		{
			if(destructiveObject)
				destructiveObject.SetActive(false);
			if(primaryObject)
				primaryObject.SetActive(false);
			collider.enabled = false;
		}
	}

	void OnEnable() 
  {
	
	}

	void OnDisable() 
  {
		Reset();
	}
}
