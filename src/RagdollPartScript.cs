/*
 * Handles collisions for one ragdoll limb and reports them to the StairDismount it points to. Many
 * limbs share one mainScript, so their Explode flag and score all gather on that owner.
 */
using UnityEngine;

/// <summary>
/// Управление партом на игроке
/// </summary>
public class RagdollPartScript : MonoBehaviour
{
    public StairDismount mainScript;

    private float _impactEndTime;

    void Start()
    {
    }

	void OnCollisionEnter(Collision collision)
	{
        // The root comparison ignores contacts between limbs of the same body.
        if (!mainScript.Explode && mainScript.CanEmit && transform.root != collision.transform.root)
		{
            // Only a hard contact with another enemy counts, meaning a relative speed above 5.
            // When it does, the other enemy's limb stops emitting, so the contact spawns a single
            // splash.
            if (collision.transform.root.tag == "Enemy" && collision.relativeVelocity.magnitude > 5f)
			{
                    RagdollPartScript ragdollPartScript = collision.gameObject.GetComponent<RagdollPartScript>();
                    if (mainScript.IsHit)
					{
                        if (ragdollPartScript != null)
                            ragdollPartScript.mainScript.CanEmit = false;
						if(UserData.IsBlood)
						{
							GameObject hitingObj = ParticleManager.Spawn("SmallBloodHit", transform.position + transform.root.up, Quaternion.identity);
                        	hitingObj.particleSystem.Play();
						}
						else
						{
							GameObject hitingObj = ParticleManager.Spawn("SmallBloodHit_Green", transform.position + transform.root.up, Quaternion.identity);
                        	hitingObj.particleSystem.Play();
						}
                        mainScript.Explode = true;
                    }
			}
            else
            if (Vector3.Angle(transform.root.up, mainScript.mainRRigidBody.velocity) > 115f && mainScript.mainRRigidBody.velocity.magnitude > 10f)
            {
                mainScript.Explode = true;
            }
		}
            if (transform.root != collision.transform.root && collision.relativeVelocity.magnitude > 4f)
            {
                // The score rises by 100 for each unit of rounded relative speed, so an impact at
                // 7.4 adds 700. This step runs even after Explode is set.
                mainScript.score += 100 * Mathf.RoundToInt(collision.relativeVelocity.magnitude);
            }
	

	}
}
