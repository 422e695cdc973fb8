/*
 * Explode plays the RocketExplosion effect and the explosion sound at this enemy. It then calls
 * CharacterManager.UpdateLife(true), the same call a crash makes, when the player's spline
 * position, reduced by two plane projections, lies within BlastRadius.
 */
using UnityEngine;

public class ArcherController : EnemyBaseController {

    public float BlastRadius = 1.0f;

    public void Explode() {
        ParticleManager.Spawn("RocketExplosion", transform.position, Quaternion.identity);
        Audio.Instance.PlayExplosion();

        Vector3 distance = transform.position - PlayerMove.Instance.worldPositionOnSpline;
        Vector3 v = PlayerMove.ProjectOntoPlane(distance, transform.forward);
        v = PlayerMove.ProjectOntoPlane(v, transform.up);

        // The test is strict, so an offset exactly equal to BlastRadius does not hit.
        if (v.magnitude < BlastRadius) {
            CharacterManager.Instance.UpdateLife(true);
        }
    }
}
