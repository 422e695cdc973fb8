/*
 * Pooled rocket projectile. SetLifeTime starts the launch coroutine and a lifetime timer.
 * FixedUpdate drives the flight through the thrust and rotation flags: first an unpowered tumbling
 * toss, then nose alignment, then powered flight at hover height. The first collision detonates
 * the rocket and briefly widens its collider, and each enemy contact takes damage that falls off
 * with distance. A collision, the range limit or the timer sends the rocket to ReleaseMe, which
 * resets it and returns it to the "Rocket" cache.
 */
using UnityEngine;
using System.Collections;

public class RocketBehaviour : MonoBehaviour
{
    public ParticleEmitter fireEmitter;
    public ParticleEmitter smokeEmitter;
    public ParticleSystem ignitionFlash;
    public ParticleSystem explosionPrefab;

    private ObjectCache cashe;
    public int Power = 4;

    public float originVelocity = 0;
    bool thrust = false;
    bool rotation = false;
    bool collisions = false;
    bool _detonated = false;

    void Awake()
    {
        cashe = ObjectManager.Instance.FindCashe("Rocket");
    }

    IEnumerator Init()
    {
        rigidbody.AddForce(Vector3.forward * originVelocity * 0.9f, ForceMode.VelocityChange);
        rigidbody.AddForce(Vector3.up, ForceMode.Impulse);

        // Next(2) * 2 - 1 yields -1 or +1, so each launch tumbles in a random direction about the
        // up and right axes.
        rigidbody.AddTorque(transform.up * (GnatMisc.random.Next(2) * 2 - 1), ForceMode.Impulse);
        rigidbody.AddTorque(transform.right * (GnatMisc.random.Next(2) * 2 - 1), ForceMode.Impulse);
        rigidbody.AddTorque(transform.forward, ForceMode.VelocityChange);

        // Example: an originVelocity of 20 gives a forward launch kick of 18, an emitter particle
        // speed of 15 and an extra 5 at ignition.
        smokeEmitter.localVelocity = new Vector3(0, 0, originVelocity * 0.75f);
        fireEmitter.localVelocity = new Vector3(0, 0, originVelocity * 0.75f);

        fireEmitter.emit = false;
        smokeEmitter.emit = true;

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.05f);

        rotation = true;

        yield return new WaitForSeconds(0.45f);
        fireEmitter.emit = true;
			
        smokeEmitter.emit =false;

		thrust = true;

        rigidbody.velocity -= GnatMisc.Project(rigidbody.velocity, Vector3.right);

        ignitionFlash.Play();

        rigidbody.AddForce(Vector3.forward * originVelocity * 0.25f, ForceMode.VelocityChange);
        yield return new WaitForSeconds(1.5f);
    }

    void FixedUpdate()
	{
        Debug.DrawLine(rigidbody.worldCenterOfMass, rigidbody.worldCenterOfMass - rigidbody.worldCenterOfMass.y * Vector3.up, Color.red);

        if (thrust)
        {
            FloatAboveGround();
            rigidbody.AddForce(50 * Vector3.forward, ForceMode.Acceleration);
            // A rocket more than 25 units ahead of or behind the player along z explodes without
            // dealing damage. Before ignition, vertical speed is damped instead.
            if (Mathf.Abs(PlayerMove.Instance.transform.position.z - transform.position.z) > 25)
                Die();
        }
        else
        {
            rigidbody.AddForce(-GnatMisc.Project(rigidbody.velocity, Vector3.up) * 15, ForceMode.Acceleration);
        }

        if (rotation)
        {
            KeepRotation();
        }
	}

    void KeepRotation()
    {
        // Torque from the velocity crossed with the nose direction turns the nose toward the
        // direction of travel. The angular-velocity term damps wobble.
        rigidbody.AddTorque(-(Vector3.Cross(rigidbody.velocity, transform.forward)) * 7.5f - rigidbody.angularVelocity * 5, ForceMode.Acceleration);
    }

    void FloatAboveGround()
    {
        // A spring toward height 0.8 with stiffness 50 and vertical damping 10. At y 0.3 with no
        // vertical speed, the upward acceleration is 25.
        rigidbody.AddForce(Vector3.up * (0.8f - rigidbody.position.y) * 50 - GnatMisc.Project(rigidbody.velocity, Vector3.up) * 10, ForceMode.Acceleration);
    }

    public void Explode()
    {
        fireEmitter.emit = false;
        fireEmitter.transform.parent = null;
    }

    void OnCollisionEnter(Collision other)
    {
        if (!_detonated)
        {
            GameObject explode = ParticleManager.Spawn("RocketExplosion", new Vector3(transform.position.x, 0, transform.position.z), Quaternion.identity);
            explode.particleSystem.Play();

            _detonated = true;

            Audio.Instance.RocketExplosionAduio.Stop();
            Audio.Instance.RocketExplosionAduio.Play();

            rigidbody.velocity = Vector3.zero;
            ((SphereCollider)collider).radius = 2;
            Invoke("ResetRadius", 0.25f);
        }
        if(other.transform.root.tag == "Enemy")
        {
            float distance = (transform.position - other.contacts[0].point).magnitude;

            // Damage falls off linearly with contact distance. With Power 4, distance 0 gives 2*4
            // + 4 = 12, distance 1 gives 10 and distance 2 gives 8.
            float k = 1 - distance / 2;

            EnemyBaseController enemy = other.transform.root.GetComponent<EnemyBaseController>();
            enemy.SetDamage(Power, 2*Power + k*4, PlayerMove.Instance.rigidbody.velocity, Vector3.zero, true);
        }
    }

    void Die()
    {
        GameObject explode = ParticleManager.Spawn("RocketExplosion", new Vector3(transform.position.x, 0, transform.position.z), Quaternion.identity);
        explode.particleSystem.Play();
        ReleaseMe();
    }

    void ResetRadius()
    {
        ((SphereCollider)collider).radius = 0;
        CancelInvoke("ReleaseMe");
        ReleaseMe();
    }

    public void SetLifeTime(float time) {
        // Init is started by name so that StopCoroutine("Init") in ReleaseMe can stop it, because
        // the string overload only stops coroutines started the same way.
        StartCoroutine("Init");
        Invoke("ReleaseMe", time);
    }

	public void ReleaseMe()
	{
        // This cancels both pending timers and restores the 0.4 radius, so a reused rocket carries
        // no leftover explosion state.
        StopCoroutine("Init");
        _detonated = false;
        thrust = false;
        rotation = false;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        CancelInvoke("ResetRadius");
        ((SphereCollider)collider).radius = 0.4f;
        CancelInvoke("ReleaseMe");
		cashe.ReleaseElement(gameObject);
	}
}
