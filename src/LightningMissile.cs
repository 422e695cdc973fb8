/*
 * Animates a lightning beam by moving two endpoint transforms. The start point eases toward the
 * target, and once it is within one unit the beam counts as connected, ChainLength drops by one
 * and jumpTime starts counting. After that the end point eases onto the target and the missile
 * destroys itself. Losing the target at any stage ends it the same way.
 */
using UnityEngine;
public class LightningMissile : MonoBehaviour
{
	public Transform currentTarget;
	public Transform startTransform;
	public Transform endTransform;
	public bool isJumping;
	public float laserRadius = 18f;
	public float laserSpeed = 50f;
	public float jumpTime = 0.5f;
	public float damage = 350f;
	public int ChainLength = 1;
	
	private float _jumpTimer;
	private bool isLaserConnected;
	private Transform targetEnemy;
	private Vector3 startPosition = Vector3.zero;
	
	protected void Start ()
	{
		if (currentTarget != null)
		{
			isJumping = true;
			startPosition = transform.position;
			targetEnemy = currentTarget;
		}
	}
	
	protected void Update ()
	{
		if (!isJumping)
		{
			return;
		}
		
		if (currentTarget == null)
		{
			ConnectionEnd();
			return;
		}
		
		if (isLaserConnected)
		{
			startTransform.position = currentTarget.position;
			_jumpTimer -= Time.deltaTime;
			if (_jumpTimer <= 0f)
			{
				// The Lerp factor is deltaTime times laserSpeed: at 50 with 0.02 s frames the
				// factor is 1, so the point reaches the target in one frame.
				endTransform.position = Vector3.Lerp(endTransform.position, currentTarget.position, Time.deltaTime * laserSpeed);
				if ((endTransform.position - currentTarget.position).magnitude < 1f)
				{
					ConnectionEnd();
				}
			}
		}
		else
		{
			startTransform.position = Vector3.Lerp(startTransform.position, currentTarget.position, Time.deltaTime * laserSpeed);
			if ((startTransform.position - currentTarget.position).magnitude < 1f)
			{
				isLaserConnected = true;
				_jumpTimer = jumpTime;
				ChainLaser();
			}
		}
	}
	
	public void BreakConnection()
	{
	}
	
	public void ChainLaser()
	{
		ChainLength--;
	}
	
	void ConnectionEnd()
	{
		endTransform.position = transform.position;
		startTransform.position = transform.position;
		isJumping = false;
		isLaserConnected = false;
		Destroy(gameObject);
	}
}
