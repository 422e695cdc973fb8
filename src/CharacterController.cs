/*
 * Turns player input into character actions. Each frame Update maps device tilt to a sideways
 * spline offset on PlayerMove. Swipes become moves and, in the shooting field, shots; a double tap
 * throws the axe; and TouchLength turns hold time into axe force on the HUD. Input is ignored
 * while the player is resetting, dead or without control, and an unfinished tutorial can veto
 * swipes and taps.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterManager))]
public class CharacterController : SingletonBehaviour<CharacterController>
{
    private CharacterManager _character;

    public bool VMoveEnabled = true;
    public bool HMoveEnabled = true;

    public bool AccelerometrEnabled = true;

    public bool ShootingEnabled = true;
    public bool SkillEnabled = true;

    private float accelerationSpeed = 10f;
    private float prevAccelerationX = 0f;

    //Ragdoll collision
    private float impactEndTime = 0;
    private Rigidbody impactTarget;
    private Quaternion ragdollRotation = Quaternion.identity;
    public Vector3 RagdollImpact;

    void Awake()
    {
        _character = GetComponent<CharacterManager>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (AccelerometrEnabled)
        {
            // Tilt is scaled by 4, eased toward at deltaTime*10 per frame and clamped to ±0.5: a
            // tilt of 0.1 gives a target of 0.4, and from 0 with deltaTime 0.02 the offset moves
            // to 0.08.
            float desiredPos = Input.acceleration.x * 4f;
            float diffY = Mathf.Clamp(Mathf.Lerp(prevAccelerationX, desiredPos, Time.deltaTime * accelerationSpeed), -0.5f, 0.5f);
            PlayerMove.Instance.SetSplineOffset(diffY);
            prevAccelerationX = diffY;
        }
        else if (prevAccelerationX > 0.01f || prevAccelerationX < -0.01f)
        {
            // With tilt off, the offset eases back to 0 and snaps to exactly 0 inside ±0.01, so
            // this branch stops running.
            float desiredPos = 0f;
            float diffY = Mathf.Clamp(Mathf.Lerp(prevAccelerationX, desiredPos, Time.deltaTime * accelerationSpeed), -0.5f, 0.5f);
            if(diffY < 0.01f && diffY > -0.01f)
                diffY = 0f;
            PlayerMove.Instance.SetSplineOffset(diffY);
            prevAccelerationX = diffY;
        }
    }

    void HitRagdoll()
    {
        // The impulse applies only before impactEndTime, and scaling by timeScale makes it smaller
        // while time is slowed.
        if (Time.time < impactEndTime)
        {
            Debug.Log("Apply Force: " + RagdollImpact + " object: " + impactTarget.gameObject.name);
            impactTarget.AddForce(ragdollRotation * RagdollImpact * Time.timeScale, ForceMode.Impulse);
        }
    }

    public void OnSwipe( TouchManager.SwipeDirection direction )
    {
        if (PlayerMove.Instance.IsReseting || _character.IsDead || !PlayerMove.Instance.ControllEnabled)
            return;

        // While the tutorial is unfinished it sees the swipe first, and if it refuses, the
        // character does nothing.
        if (!TutorialController.IsDone && !TutorialController.Instance.OnSwipe(direction))
            return;

        if (VMoveEnabled)
        {
            if (direction == TouchManager.SwipeDirection.Up)
            {
                _character.MoveUp();
            }

            if (direction == TouchManager.SwipeDirection.Down)
            {
                _character.MoveDown();
            }
        }

        if (HMoveEnabled)
        {
            if (direction == TouchManager.SwipeDirection.Left)
            {
                _character.MoveLeft();
            }

            if (direction == TouchManager.SwipeDirection.Right)
            {
                _character.MoveRight();
            }
        }

        // Runs after the moves, so in the shooting field a left, up or right swipe both moves and
        // shoots, while a down swipe never shoots.
        if (ShootingEnabled && WorldManager.Instance.currentWorldType == WorldManager.EWorldType.ShootingField)
        {
            if (direction == TouchManager.SwipeDirection.Left)
            {
                TargetDetector.Instance.TryShoot(TargetDetector.ESootDirection.Left);
            }

            if (direction == TouchManager.SwipeDirection.Up)
            {
                TargetDetector.Instance.TryShoot(TargetDetector.ESootDirection.Forward);
            }

            if (direction == TouchManager.SwipeDirection.Right)
            {
                TargetDetector.Instance.TryShoot(TargetDetector.ESootDirection.Right);
            }
        }
    }

    public void OnDoubleTap()
    {
        if (PlayerMove.Instance.IsReseting || _character.IsDead || !PlayerMove.Instance.ControllEnabled || !SkillEnabled)
            return;

        if (!TutorialController.IsDone && !TutorialController.Instance.OnTouch())
            return;

        _character.ThrowAxe();
    }

    public float touchTime = 0;
    public void TouchLength(TouchManager.SwipeDirection direction = TouchManager.SwipeDirection.Up)
    {
        if (GameManager.Instance.State == GameManager.EGameState.MainMenu)
            return;

        // None counts as a continuing hold and adds frame time, and any swipe resets it; capped at
        // 1 s, the hold maps to a force of 0 to 100, so 0.5 s gives 50.
        if (direction == TouchManager.SwipeDirection.None)
            touchTime += Time.deltaTime;
        else
            touchTime = 0.0f;

        touchTime = Mathf.Min(touchTime, 1f);

        NGuiHud.Instance.SetAxeForce((int)((100.0f * touchTime) / 1.0f));
    }
}
