/*
 * Child collision probe. It forwards trigger entries to the root's CharacterCollision and keeps
 * the last contact's name and position valid for 0.1 s of fixed updates.
 */
using UnityEngine;

public class PartCollision : MonoBehaviour
{
	private CharacterCollision parent;
    public Vector3 CollisionPosition = Vector3.zero;

    public bool IsColliding = false;
    public string CollsitionWith = null;

	private float _collisionTimer = 0;
	private float collisionTime = 0.1f;

	void Start () 
    {
		// Looks for CharacterCollision on the hierarchy root, not the direct parent.
		parent = transform.root.GetComponent<CharacterCollision>();
	}
	
	void Update () 
	{

	}

	void FixedUpdate()
	{
		if(_collisionTimer>0)
		{
			_collisionTimer -= Time.fixedDeltaTime;
			if( _collisionTimer <= 0 )
			{
				// Cleared to an empty string, while the initial value is null.
				CollsitionWith = string.Empty;
				IsColliding = false;
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		parent.OnPartCollisionEnter(this.name, other);
		CollectInfo(other);
    }

    private void OnTriggerExit(Collider other)
    {
		// Exit refreshes the name and position and restarts the timer, but clears IsColliding at
		// once.
		CollectInfo(other);
        IsColliding = false;
    }

	void OnCollisionEnter(Collision collision)
	{

	}
	
	void CollectInfo(Collider other)
	{
        IsColliding = true;
        CollsitionWith = other.name;
        CollisionPosition = other.transform.position;
        _collisionTimer = collisionTime;
	}
}
