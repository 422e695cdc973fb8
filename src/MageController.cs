/*
 * Builds a mage enemy that throws cached balls toward the player. Throw fires only when the player
 * is within 35 units and passes the lateral check, then reschedules itself every second. OnRelease
 * and OnHit cancel that loop.
 */
using UnityEngine;

public class MageController : EnemyBaseController {

    public Transform BallThrowPoint;

    public ObjectCache Cache;

    protected override void Awake() {
        base.Awake();
        Cache = ObjectManager.Instance.FindCashe("MageBall");
    }

    protected override void Update() {
        base.Update();
    }

    public override void OnRelease() {
        base.OnRelease();
        CancelInvoke("Throw");        
    }

    public override void OnSpawn() {
        base.OnSpawn();
    }

    public override void OnHit() {        
        base.OnHit();
        CancelInvoke("Throw");
    }

    public void Throw() {
        Vector3 distance = transform.position - PlayerMove.Instance.worldPositionOnSpline;

        float magnitude = distance.magnitude;

        // Two ProjectOntoPlane calls, along forward and then up, reduce the offset before it is
        // compared with 1.
        if (magnitude < 35.0f) {
            Vector3 v = PlayerMove.ProjectOntoPlane(distance, transform.forward);
            v = PlayerMove.ProjectOntoPlane(v, transform.up);

            if (v.magnitude < 1.0f) {
                // tl is the fall time from the throw point's local height: height 2 with gravity
                // -9.81 gives about 0.64 s. Over that time the player covers td, and the ball's
                // speed covers the rest. Example: at 20 units and player speed 10, 13.6 units
                // remain, about 21 per second, capped at 16.
                float tl = Mathf.Sqrt(-2.0f * (BallThrowPoint.localPosition.y) / Physics.gravity.y);
                float td = (PlayerMove.Instance.speed * tl);
                float forward = magnitude - td;
                float ballSpeed = forward / tl;
                ballSpeed = Mathf.Min(ballSpeed, 16.0f);

                GameObject ball = Cache.GetElement();
                ball.transform.position = BallThrowPoint.position;
                ball.transform.rotation = BallThrowPoint.rotation;

                ball.rigidbody.velocity = transform.forward * ballSpeed;
                // The ball's lifetime is its fall time plus half a second before it returns to the
                // cache.
                ball.GetComponent<MageBallController>().SetLifeTime(tl + 0.5f);

                ball.SetActive(true);
            }
        }


        Invoke("Throw", 1.0f);
    }
}
