/*
 * Behaves as a pooled mage projectile. On impact it freezes and hides its flying effect, and its
 * ground effect is detached and played at the contact point. After the time given to SetLifeTime,
 * ReleaseMe restores physics and visuals, reattaches the ground effect and returns the object to
 * the "MageBall" cache.
 */
using UnityEngine;

public class MageBallController : MonoBehaviour {

    private ObjectCache cashe;

    public ParticleSystem groundparticle;
    public ParticleSystem DisplayParticle;

    void Awake() {
        cashe = ObjectManager.Instance.FindCashe("MageBall");
    }

    public void SetLifeTime(float time) {
        Invoke("ReleaseMe", time);
    }

    public void ReleaseMe() {
        rigidbody.isKinematic = false;
        collider.enabled = true;
        DisplayParticle.gameObject.SetActive(true);
        // Cancelling here prevents a second release when ReleaseMe is called before its scheduled
        // time.
        CancelInvoke("ReleaseMe");
        cashe.ReleaseElement(gameObject, false);
        groundparticle.transform.parent = transform;
    }

    public void OnCollisionEnter(Collision other) {
        rigidbody.isKinematic = true;
        collider.enabled = false;
        DisplayParticle.gameObject.SetActive(false);
        groundparticle.transform.parent = null;
        groundparticle.transform.position = other.contacts[0].point;
        groundparticle.transform.rotation = PlayerMove.Instance.transform.rotation * Quaternion.AngleAxis(90.0f, PlayerMove.Instance.transform.right);
        groundparticle.Play();
    }
}
