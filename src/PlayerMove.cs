/*
 * Moves the runner each physics step by advancing a distance along the current spline, turning it
 * into a world position on the current map node, and layering lane changes, jumps, rolls and
 * jetpack flight on top before moving the rigidbody. FixedUpdate reads the spline rotation and
 * position, runs UpdateJump or UpdateFly for height, then UpdateChangeSpline for the sideways
 * offset, then snaps to the ground with CheckVertical and places the shadow. GoLeft, GoRight, Jump
 * and Down mostly set timers and flags that those steps consume. A request that arrives while
 * another move is running is stored in NextAction and replayed when the move finishes. Update
 * eases speed and boost toward their targets, and events from CharacterCollision, WorldManager and
 * MecanimController switch virtual-spline and way-change state.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Needs SplineMove, CharacterCollision, MecanimController, SplinePositioning and a CapsuleCollider
/// on the same GameObject, since Awake, Start and ColliderHeight fetch them with GetComponent.
/// </summary>
public class PlayerMove : SingletonBehaviour<PlayerMove> {

    /// <summary>
    /// Recomputed in each FixedUpdate as (speed + boostSpeed) times the step, times GameTimeScale,
    /// cut to a tenth in BulletTime, and set to zero when dead or not running. It is static, so it
    /// can be read without an instance.
    /// </summary>
    public static float PlayerDx = 0; //Скорость изменения позиции игрока в единицу времени
    /// <summary>
    /// Copied from speed in each Update, so it leaves out boostSpeed.
    /// </summary>
    public static float PlayerSpeed;

#region PARAMETERS
    
    /// <summary>
    /// Kinds of input that can be queued in NextAction; None means nothing is pending.
    /// </summary>
    private enum Action {MoveLeft, MoveRight, Jump, Roll, None};
    private enum MovmentType {SplineMove, VirtualSpline, SplineOffset}
    private MovmentType _mode;

    /// <summary>
    /// The -1/+1 values are multiplied into the virtual-spline lane offset in UpdateChangeSpline.
    /// </summary>
    public enum splineChangeDirection {left = -1, right = 1};

    public bool sinusEnabled = true;

    public MovementTimers Timers;
    public GameObject CurrentSegment;
    /// <summary>
    /// Lane counter used on virtual splines. It drops on each committed left swap and rises on each
    /// right one. OnTrippleRoadCross sets it to the current lane minus one, and StartFly and
    /// StartRun reset it to 0. GoLeft looks for -1 and GoRight for 1 when deciding on a way change.
    /// </summary>
    public int virtualSplineNum = -1;

    /// <summary>
    /// Multiplied by the virtual lane offset to place the runner sideways from positionOnSpline.
    /// </summary>
    public float splineDistance = 0.6561641f; //half of the spline distance

    //Speed
    public float[] initSpeed = new float[]{3.4f, 4f};
    /// <summary>
    /// Forward speed. Start sets it to 0, and Update then eases it up toward _CurrentSpeed, which
    /// Awake takes from initSpeed indexed by UserData.difficultyLevel.
    /// </summary>
    public float speed = 10f;
    /// <summary>
    /// Length of a sideways lane change. UpdateFly also uses it as the length of each jetpack level
    /// change.
    /// </summary>
    public float changingSplineTime = 0.25f;    //Time of changing splines

    /// <summary>
    /// Jump divides by it to set gravityDamping, so verticalForce reaches zero jumpTime seconds
    /// after takeoff: 50 / 0.4 gives -125, and 50 - 125 * 0.4 = 0.
    /// </summary>
    public float jumpTime = 0.4f;

    public float jumpAmplitude = 1f;

    /// <summary>
    /// With the default of 6, UpdateJump applies gravity six times harder while rolling in the air.
    /// </summary>
    public float JumpToRollPower = 6f; //Falling speed when player on the air and presses Down    

    public bool ControllEnabled = true;

    /// <summary>
    /// Distance along the current spline. It grows by PlayerDx each step, is remapped with
    /// CheckRelativeDistance when the lane changes, and is set to 5 in StartRun.
    /// </summary>
    public float pos = 5f;    //Position on spline
    /// <summary>
    /// Matches pos except during a lane change, when it holds the matching distance on the target
    /// spline.
    /// </summary>
    public float cameraLookAtPos = 5f;    //Position on spline
    /// <summary>
    /// Cleared by Jump and by CheckVertical when the ground gap exceeds 0.1. Set again by
    /// CheckVertical when a falling runner passes the surface.
    /// </summary>
    public bool isGrounded = true;    

    public CharacterCollision collisions;

    public Transform CharacterModelBox;
    public Transform CharacterPosition;

    /// <summary>
    /// Awake detaches the shadow from the player and makes it the main camera's parent, so the
    /// camera moves with the shadow's rigidbody.
    /// </summary>
    public PlaneShadow Shadow;
    /// <summary>
    /// Base shadow scale, taken in Awake and shrunk by ground distance in SetShadowPosition.
    /// </summary>
    public Vector3 PlaneShadowScale;

    //physics
    public float gravityDamping = 9.8f; //Gravity Force
    /// <summary>
    /// Upward force at takeoff, halved for a double jump and multiplied by forceMultiplier. Jump
    /// also overwrites gravityDamping, so that field's inspector value only applies until the first
    /// jump.
    /// </summary>
    public float jumpForce = 50f;

    public bool Debug_Restart = false;
#endregion

    /// <summary>
    /// Found by name in Awake as a direct child of CharacterPosition. Its local y scales the length
    /// of the shadow ray.
    /// </summary>
    private Transform FrontRayPosition;
    /// <summary>
    /// Target lane for the current lane change or track correction, kept in 0..2.
    /// </summary>
    private int nextSpline;

    /// <summary>
    /// Layer mask for every ground raycast. Awake replaces the initial value.
    /// </summary>
    private int GroundLayer = 1;

    /// <summary>
    /// Captured in Start and restored to the camera by StartRun when not respawning.
    /// </summary>
    private Quaternion cameraDefaultRotation = Quaternion.identity;
    /// <summary>
    /// Model rotation captured in Start and restored by SetOrientation(false).
    /// </summary>
    private Quaternion orginalRotation = Quaternion.identity;
    private float _defaultSpeed;

    private Vector3 orginalPosition = Vector3.zero;
    private Vector3 offsetPosition = Vector3.zero;
    private Vector3 triggerPosition = Vector3.zero;

    public bool IsReseting;
    public bool isJetPack;
    public float jetPackTime = 1f;

    /// <summary>
    /// Spline rotation at pos, refreshed each FixedUpdate. Its up, right and forward axes make the
    /// frame for height, offset and shadow math.
    /// </summary>
    private Quaternion trackRotation = Quaternion.identity;
    /// <summary>
    /// Starts each step equal to trackRotation. UpdateChangeSpline may slerp it toward the next
    /// spline or add a yaw tilt, and FixedUpdate then applies it.
    /// </summary>
    private Quaternion characterRotation = Quaternion.identity;

    /// <summary>
    /// Above zero while a lane change or track correction is running, which makes GoLeft, GoRight,
    /// Jump and Down queue their input. GoLeft and GoRight set it to changingSplineTime, and
    /// StartFly and StartRun set it to -1.
    /// </summary>
    public float changingSplineTimeLeft;
    /// <summary>
    /// Countdown used by UpdateFly to ease between jetpack heights.
    /// </summary>
    private float changingVerticalSplpineTimeLeft = 0f;

    /// <summary>
    /// Outside jetpack mode this means a roll. In jetpack mode UpdateFly reads it as "descend one
    /// level".
    /// </summary>
    public bool isRolling;
    /// <summary>
    /// Outside jetpack mode this means airborne under jump physics. In jetpack mode UpdateFly reads
    /// it as "rise one level".
    /// </summary>
    public bool isJumping;
    private bool isSideJumpVertical = false;

    /// <summary>
    /// Set while a lane change moves unobstructed. When the timer ends, UpdateChangeSpline commits
    /// nextSpline as the current spline. While it is set, GoLeft and GoRight queue instead of
    /// starting.
    /// </summary>
    private bool splineSwap = false;
    public splineChangeDirection changing;
    /// <summary>
    /// Set to nextSpline whenever GoLeft or GoRight starts a normal lane change.
    /// </summary>
    public int CameraLookAtSpline;

    private WorldManager manager;
    private CharacterManager _character;
	public GameObject Triggers;

	private GameObject character;

    public MecanimController _animation;

	public bool TrackCorrectionEnabled = false;

    public float boostSpeedUp = 2f;

    /// <summary>
    /// Final world position for the rigidbody, rebuilt each step from the spline point, height and
    /// offsets, then corrected against the ground.
    /// </summary>
    private Vector3 positionOnNode = Vector3.zero;
    /// <summary>
    /// Spline point, including any lane-change or virtual-lane shift, relative to
    /// currentNode.Position.
    /// </summary>
    private Vector3 sideMoveVector = Vector3.zero;
    /// <summary>
    /// Node-relative position used instead of sideMoveVector when off track or during track
    /// correction. Off track it keeps moving straight along transform.forward by PlayerDx.
    /// </summary>
    private Vector3 nextPositionOnNode = Vector3.zero;

    /// <summary>
    /// Spline point for pos on the current spline, taken from SplineMove each FixedUpdate.
    /// </summary>
    private Vector3 positionOnSpline = Vector3.zero;
    public Vector3 worldPositionOnSpline = Vector3.zero;
    /// <summary>
    /// Point movableTargetOffset units behind the runner along its forward axis.
    /// </summary>
    public Vector3 movableTargetOnSpline = Vector3.zero;
    
    public float movableTargetOffset = 2.0f;

    private Vector3 ChangingSplineVerticalPosition = Vector3.zero;

    private Vector3 rayStartPos = Vector3.zero;

    private Quaternion upRotation = Quaternion.identity;

    /// <summary>
    /// Last position passed to CheckVertical, drawn as a blue gizmo.
    /// </summary>
    private Vector3 positionTodraw = Vector3.zero;

    /// <summary>
    /// Vertical velocity of the jump, positive upward. UpdateJump integrates it into
    /// verticalPosition.
    /// </summary>
    public float verticalForce = 0f;
    public float jetPackTimer = 0f;
    private bool jetPackUsed;
    private float distanceToCast = 0;
    private ParticleSystem jetPackEffect;
    /// <summary>
    /// Node that was current when track correction began. UpdateChangeSpline eases toward the lane
    /// only while that node is still current, and snaps otherwise.
    /// </summary>
    private MapNode CorrectionNode;
    private bool IsDistanceMeasure;
    /// <summary>
    /// Target speed that Update eases speed toward. StartFly, Revive and RespawnSpeed save or
    /// restore speed through it.
    /// </summary>
    private float _CurrentSpeed;
    public bool isHit;
    private bool isGroundHit;
    /// <summary>
    /// Set by CheckVertical when it lowered the position. FixedUpdate uses it to decide whether the
    /// correction is subtracted from verticalPosition or added to it.
    /// </summary>
    private bool CheckLower;
    /// <summary>
    /// Last ground hit. CheckVertical reuses it when the ray misses.
    /// </summary>
    private RaycastHit prevRay;
    private bool jumpOffset;
    /// <summary>
    /// Sideways offset along the track's right axis, set by SetSplineOffset and cleared when a lane
    /// swap is committed.
    /// </summary>
    private float Offset;
    private float gRot;
    /// <summary>
    /// Set by a second jump in the DoubleJump skill state and cleared on landing, so only one extra
    /// jump fits in each airtime.
    /// </summary>
    public bool isDoubleJump;
    /// <summary>
    /// Set at takeoff and when a fall begins. While it is set, CheckVertical does not pull the
    /// runner down to the surface, which leaves the height to UpdateJump. Landing clears it.
    /// </summary>
    private bool IsJumpPressed;
    public bool IsUfoPlaying;
    /// <summary>
    /// Input held back while another move is running. It is replayed when a lane change ends, a
    /// jump ends or a roll ends.
    /// </summary>
    private Action NextAction = Action.None;

    #region JETPACK
    /// <summary>
    /// Jetpack mode. FixedUpdate then uses UpdateFly instead of UpdateJump and skips the ground
    /// snap on track.
    /// </summary>
    private bool isHeightBinded;
    /// <summary>
    /// Index of the jetpack level the runner currently sits at in JetPackHeights.
    /// </summary>
    public int JetPackIndex = 0;
    public float[] JetPackHeights = new float[] { 0, 1.5f, 3.0f };
    /// <summary>
    /// Height when the jetpack started. The first level change eases from it instead of from a
    /// table height.
    /// </summary>
    public float initPos = 0.0f;
    /// <summary>
    /// True from UseJetPack until the first level is reached.
    /// </summary>
    private bool isJetPackInit;
    #endregion

    #region JUMPING
    /// <summary>
    /// Counts down the hang at the top of a jump. Gravity is not applied while it is above zero.
    /// </summary>
    private float jumpWaitTimer = 0f;
    private float jumpWaitTime = 0.3f;
    /// <summary>
    /// True during the hang at the top of a jump. Cleared when the wait runs out or by
    /// ResetAirFreezeTimer.
    /// </summary>
    public bool AirFreeze = false;
    #endregion

    /// <summary>
    /// True between entering and leaving an exit trigger. It lets GoLeft or GoRight at an outer
    /// virtual lane leave the virtual spline.
    /// </summary>
    private bool CanChangeWay;
    /// <summary>
    /// Set when a way change is taken. At the next node end, OnNodeChange resets the current spline
    /// to 1 and clears this flag.
    /// </summary>
    private bool IsWayChanged;

    private void Awake()
    {
        // Transform.FindChild only searches direct children, so FrontSurfaceRay must sit directly
        // under CharacterPosition.
        FrontRayPosition = CharacterPosition.FindChild("FrontSurfaceRay");
        character = GameObject.Find("Player");
        Triggers = GameObject.Find("Triggers");
        _splineMove = GetComponent<SplineMove>();
        collisions = GetComponent<CharacterCollision>();
        _animation = GetComponent<MecanimController>();
        manager = WorldManager.Instance;
        _character = CharacterManager.Instance;

        // Subscriptions that feed roll ends, triple-road crossings, exit triggers and node ends
        // back into this component's state.
        _animation.OnRollEnd += OnRollEnd;
        collisions.CrossEnterEvent += OnTrippleRoadCross;
        collisions.ExitTrigerEnterEvent += OnExitTriggerEnter;
        collisions.ExitTrigerExitEvent += OnExitTriggerExit;

        WorldManager.Instance.OnNodeEnd += OnNodeChange;
        // Replaces the default mask used by every ground raycast.
        GroundLayer = 257;
        // initSpeed has two entries, so difficultyLevel must be 0 or 1.
        _defaultSpeed = initSpeed[UserData.difficultyLevel];

		// The shadow is unparented so it can move on its own smoothed path. The camera then
		// follows it instead of the runner's rigidbody.
		Shadow.transform.parent = null;
        PlaneShadowScale = Shadow.GetShadowScale();
        Camera.main.transform.parent = Shadow.transform;
    }

    // Use this for initialization
    private void Start() {
        // CharacterModelBox is the parent of the chosen character model. SetOrientation and
        // JumpOffset rotate and move this box.
        CharacterModelBox = CharacterManager.Instance.chosenCharacter.transform.parent;
        orginalRotation = CharacterManager.Instance.chosenCharacter.transform.localRotation;        
		cameraDefaultRotation = Camera.main.transform.localRotation;

		// Starting distance and lane come from SplinePositioning on the same object.
		pos = GetComponent<SplinePositioning>().position;
		SplineMove.Instance.currentSpline = GetComponent<SplinePositioning>().currentSpline;
        _CurrentSpeed = _defaultSpeed;
        // Starting from zero makes Update accelerate the runner toward _CurrentSpeed.
        speed = 0;
    }

    public float TotalSpeed
    {
        get
        {
            // Forward speed plus boost, before time scale and BulletTime are applied.
            return speed + boostSpeed;
        }
    }

    /// <summary>
    /// Sum of every PlayerDx, including the share that came from boost.
    /// </summary>
    public float TotalDistance = 0;
    /// <summary>
    /// Order matters here. Distance advances first, then rotation and spline point are read, then
    /// height is updated, then the sideways shift. The result is ground-corrected and finally moved
    /// with MovePosition.
    /// </summary>
    private void FixedUpdate()
    {
        if (!_character.IsDead && GameManager.Instance.State == GameManager.EGameState.Run)
        {
            // Inside FixedUpdate Time.deltaTime returns the fixed step. At speed 4, no boost, a
            // 0.02 step and time scale 1, this gives 0.08 per step, or 0.008 in BulletTime.
            PlayerDx = speed * Time.deltaTime;
            PlayerDx += boostSpeed * Time.deltaTime;
            PlayerDx *= TimeController.GameTimeScale;

            if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
            {
                PlayerDx *= 0.1f;
            }
        }
        else
        {
            PlayerDx = 0;
        }

        pos += PlayerDx;
        TotalDistance += PlayerDx;
        
        // Reset every step. UpdateChangeSpline overwrites it during a lane change.
        cameraLookAtPos = pos;

        trackRotation = SplineMove.Instance.GetRotation(pos);
        // While off track, the rigidbody keeps the rotation it had instead of following the
        // spline.
        if (!collisions.IsOffTrack && GameManager.Instance.State == GameManager.EGameState.Run)
        {
            rigidbody.MoveRotation(trackRotation);
        }

        positionOnSpline = SplineMove.Instance.GetPosition(pos);

        // In jetpack mode height moves between fixed levels. Otherwise it follows jump physics.
        if (isHeightBinded)
        {
            verticalPosition = UpdateFly(verticalPosition, Time.deltaTime);
        }
        else
        {
            verticalPosition = UpdateJump(verticalPosition, Time.deltaTime);
        }

        characterRotation = trackRotation;

		// Must run after positionOnSpline, verticalPosition and characterRotation are set for this
		// step, because it reads and may override them.
		UpdateChangeSpline();

		// Spline point in world space, including any lane-change shift.
		worldPositionOnSpline = WorldManager.Instance.currentNode.Position + sideMoveVector;
        movableTargetOnSpline = worldPositionOnSpline - transform.forward * movableTargetOffset;
        // Adds height along track up and Offset along track right. With height 1 and Offset 0,
        // this is one unit above the spline point.
        positionOnNode = worldPositionOnSpline + trackRotation * (new Vector3(0, verticalPosition, 0) + Offset * Vector3.right);

        
        if (!_character.IsDead)
        {
			if (!TrackCorrectionEnabled)
            {
                if (collisions.IsOffTrack)
                {                    
                    // During a lane change off track, the node-relative position jumps to the lane
                    // target. Otherwise it keeps running straight.
                    if (changingSplineTimeLeft > 0)
                    {
                        nextPositionOnNode = sideMoveVector;
                    }
                    else
                    {
                        nextPositionOnNode = nextPositionOnNode + PlayerDx * transform.forward;
                    }

                    positionOnNode = WorldManager.Instance.currentNode.Position + nextPositionOnNode + transform.rotation * new Vector3(0, verticalPosition, 0);
                    if (!isHeightBinded)
                    {
                        positionOnNode = CheckVertical(positionOnNode);
                    }
                }
                else
                {
                    nextPositionOnNode = sideMoveVector;
                    if (!isHeightBinded)
                    {
                        // The ground snap returns a corrected point. The distance moved is folded
                        // back into verticalPosition so the next step starts from the corrected
                        // height. For example, at height 0.3 with ground 0.3 below, CheckLower is
                        // true and the height becomes 0.
                        Vector3 prevPos = CheckVertical(positionOnNode);
                        if (CheckLower)
                        {
                            verticalPosition = verticalPosition - (prevPos - positionOnNode).magnitude;
                        }
                        else
                        {
                            verticalPosition = verticalPosition + (prevPos - positionOnNode).magnitude;
                        }
                        positionOnNode = prevPos;                        
                    }
                }
            }
            else if(TrackCorrectionEnabled)
            {
                // Track correction positions from nextPositionOnNode, which UpdateChangeSpline
                // eases toward the target lane.
                positionOnNode = WorldManager.Instance.currentNode.Position + nextPositionOnNode + transform.rotation * new Vector3(0, verticalPosition, 0);
                if (!isHeightBinded)
                {
                    positionOnNode = CheckVertical(positionOnNode);
                }
            }
        }
        else
        {
            // A dead runner still follows the ground.
            positionOnNode = CheckVertical(WorldManager.Instance.currentNode.Position + nextPositionOnNode + transform.rotation * new Vector3(0, verticalPosition, 0)); 
        }

        if (!collisions.IsOffTrack)
        {                        
            // Applies characterRotation, which may now carry the lane-change tilt or slerp.
            rigidbody.MoveRotation(characterRotation);
        }

        rigidbody.MovePosition(positionOnNode + trackRotation * ChangingSplineVerticalPosition);
        // The shadow uses the ground-corrected point from this step.
        SetShadowPosition(positionOnNode);
    }

    RaycastHit RayInfo;

    /// <summary>
    /// Editor-only view of the last ground ray and normal, the shadow ray direction, the last
    /// CheckVertical input and the node-relative target.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(RayInfo.point, RayInfo.point + RayInfo.normal * 2);
            

            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position + trackRotation * Vector3.up * 1, transform.position + trackRotation * Vector3.up * 1 - trackRotation * Vector3.up * FrontRayPosition.localPosition.y * 10);
            
            Gizmos.DrawSphere(RayInfo.point
                , 0.35f);            

			Gizmos.color = Color.blue;
			Gizmos.DrawSphere(positionTodraw, 0.25f);

            Gizmos.color = Color.black;
            Gizmos.DrawSphere(WorldManager.Instance.currentNode.Position + nextPositionOnNode, 0.15f);

			Gizmos.color = Color.blue;

        }
    }

    /// <summary>
    /// Removes the part of vec that lies along planeNormal, so the normal must be unit length. For
    /// vec (1,2,0) and normal up, the result is (1,0,0).
    /// </summary>
    public static Vector3 ProjectOntoPlane(Vector3 vec, Vector3 planeNormal)
    {
        return vec - Vector3.Dot(vec, planeNormal) * planeNormal;
    }

    /// <summary>
    /// RayInfo comes from CheckVertical, except in jetpack mode, where this method casts its own
    /// ray. The shadow body takes the exact forward and up position of the runner's node point and
    /// eases only the sideways part, so it lags behind lane changes but not forward motion.
    /// </summary>
    private void SetShadowPosition(Vector3 position)
    {
        Vector3 startRaycastPoint = Vector3.zero;

        if (isGrounded && isRolling)
            startRaycastPoint = trackRotation * Vector3.up * 1.0f;
        else
            startRaycastPoint = trackRotation * Vector3.up * 2.0f;

        if (isHeightBinded)
        {
            isGroundHit = Physics.Raycast(position + startRaycastPoint, -(trackRotation * Vector3.up * FrontRayPosition.localPosition.y), out RayInfo, 10, GroundLayer);
        }

        Shadow.rigidbody.MoveRotation(Quaternion.Slerp(Shadow.rigidbody.rotation, trackRotation, Time.deltaTime * 4.0f));
        Vector3 shadowPos = RayInfo.point + trackRotation * Vector3.up * 0.1f;
        Vector3 worldPositionOnNode = WorldManager.Instance.currentNode.Position + nextPositionOnNode;
        Vector3 targetPosition = Vector3.Lerp(Shadow.rigidbody.position, worldPositionOnNode, Time.deltaTime * 5.0f);
        // Removing the track-right part keeps the exact forward and up coordinates of the target.
        Vector3 projectionOnX = ProjectOntoPlane(worldPositionOnNode, trackRotation * Vector3.right);

        // Removing forward, then up, from the eased target leaves only its track-right part.
        Vector3 projectionOnY = ProjectOntoPlane(targetPosition, trackRotation * Vector3.forward);
        projectionOnY = ProjectOntoPlane(projectionOnY, trackRotation * Vector3.up); 

		// Adding the two parts works because the track axes are orthogonal.
		targetPosition = projectionOnX + projectionOnY;
        Shadow.rigidbody.MovePosition(targetPosition);

        Vector3 shadowLocalPos = Vector3.Lerp(Shadow.Shadow.transform.localPosition, shadowPos - (WorldManager.Instance.currentNode.Position + nextPositionOnNode), Time.deltaTime * 6);
		Shadow.SetShadowLocalPosition(shadowPos);
        // The shadow shrinks by a quarter of its base size for each unit between the ground hit
        // and the runner. It is 75% at 1 unit and zero at 4 units.
        Shadow.SetShadowScale(PlaneShadowScale - ((0.25f * PlaneShadowScale) * ((RayInfo.point - rigidbody.position).magnitude)));
    }    
    
    /// <summary>
    /// Casts 100 units down along track up from 1 unit above the position. The signed gap to the
    /// hit decides one of four things: land, start a fall, pull down onto the surface or push up
    /// out of it. It also updates isGrounded, isJumping, IsJumpPressed and CheckLower. For example,
    /// a grounded point 0.05 above the surface is not enough to start a fall (0.1), so it is
    /// lowered by 0.05 and CheckLower is set.
    /// </summary>
    Vector3 CheckVertical(Vector3 position)
    {
        Vector3 startRaycastPoint = Vector3.zero;

        if (isGrounded && isRolling)
            startRaycastPoint = trackRotation * Vector3.up * 1.0f;
        else
            startRaycastPoint = trackRotation * Vector3.up * 1.0f;

        isGroundHit = Physics.Raycast(position + startRaycastPoint, -(trackRotation * Vector3.up), out RayInfo, 100, GroundLayer);

        if (!isGroundHit)
        {
            // On a miss the previous hit is reused, so the position is compared against the last
            // ground found.
            RayInfo = prevRay;
        }
            
        prevRay = RayInfo;
        
        float difference = (position - RayInfo.point).magnitude;        

        positionTodraw = position;
        // The position is below the surface when the direction from the hit to the position points
        // 90 degrees or more away from track up. The gap is then made negative.
        if (Vector3.Angle(trackRotation * Vector3.up, (position- RayInfo.point).normalized) >= 90)
        {
            difference *= -1;            
            // Landing happens only while falling, so a rising jump can pass through the surface.
            if(!isGrounded && verticalForce < 0)
            {                
                isGrounded = true;
                isJumping = false;
                isDoubleJump = false;
                
                if (IsJumpPressed)
                {
                    IsJumpPressed = false;
                    // Landing from a roll in the attack zone triggers the smash effects.
                    // colliderff then ends the smash 0.2 seconds later.
                    if (isRolling && _animation.IsAttackZone)
                    {
                        _character.SmashParticle.Play();
                        Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.Deadth);
                        Invoke("colliderff", 0.2f);
                    }
                }
            }
        }
        // Ground dropped more than 0.1 away, for example at a ledge. A fall starts at zero
        // vertical force, and IsJumpPressed stops the snap below so UpdateJump can take over.
        if(difference > 0.1f && !isJumping)
        {
            isGrounded = false;
            isJumping = true;
            verticalForce = 0;
            IsJumpPressed = true;
        }

        if(difference > 0f && !IsJumpPressed)
        {
            position = position - trackRotation * Vector3.up * Mathf.Abs(difference);
            CheckLower = true;
        }
        else
        {
            CheckLower = false;
        }
        
        //If the Hero is Lower THEN Surface of Spline
        if(difference < 0)
        {
            // A negative gap pushes the point back up onto the surface by its size.
            position = position + trackRotation * Vector3.up * Mathf.Abs(difference);
        }
        
        return position;
    }

    /// <summary>
    /// Called by name through Invoke in CheckVertical, so renaming it breaks the smash end.
    /// </summary>
    private void colliderff()
    {
        _character.AttackSystem.Smash(false);
    }

    float _currentBoost = 0f;

    /// <summary>
    /// Boost eases toward _currentBoost at rate 5. Speed eases only upward, toward _CurrentSpeed,
    /// at rate 2.5: from 0 toward 4 with a 0.02 frame it gains 0.2 in the first frame. Drops in
    /// speed are set directly by Stop, StartFly and RespawnSpeed.
    /// </summary>
    private void Update()
    {
        PlayerSpeed = speed;
        if (!_character.IsDead && GameManager.Instance.State == GameManager.EGameState.Run)
        {
            boostSpeed = Mathf.Lerp(boostSpeed, _currentBoost, Time.deltaTime * 5.0f);
            if (speed < _CurrentSpeed - 0.01f)
            {
                speed = Mathf.Lerp(speed, _CurrentSpeed, Time.deltaTime * 2.5f);
            }
        }        

        // StartRun sets IsReseting. It stays set until the runner first touches ground.
        if(IsReseting && isGrounded)
        {
            IsReseting = false;
        }
    }    

    public void SetSplineOffset(float offset)
    {
        Offset = offset;
    }

    /// <summary>
    /// Moves the height one jetpack level at a time: up when isJumping, down when isRolling. It
    /// uses cosine easing over changingSplineTime, ratio = (1 - cos(pi t)) / 2. With 0.25 seconds
    /// and 0.125 elapsed, t = 0.5 and ratio = 0.5. On reaching a level it clamps there, shifts
    /// JetPackIndex and clears the flag and timer. Rising at the top level or descending at level 0
    /// is refused.
    /// </summary>
    private float UpdateFly(float position, float dt)
    {
        if (isJumping)
        {
            if(JetPackIndex >= JetPackHeights.Length - 1)
            {
                isJumping = false;
                changingVerticalSplpineTimeLeft = 0;
                return position;
            }

            changingVerticalSplpineTimeLeft -= dt;
            float t = Mathf.Clamp01(1 - changingVerticalSplpineTimeLeft / changingSplineTime);
            float ratio = (-Mathf.Cos(Mathf.PI * t) + 1) * 0.5f;
            float currentPoint = JetPackHeights[JetPackIndex + 1];
            if (position < JetPackHeights[JetPackIndex + 1])
            {
                // The first move after UseJetPack starts from the height at activation, not from a
                // table level.
                if (isJetPackInit)
                {
                    position = Mathf.Lerp(initPos, currentPoint, ratio);
                }
                else
                {
                    position = Mathf.Lerp(JetPackHeights[JetPackIndex], currentPoint, ratio);
                }
            }
            else
            {
                isJumping = false;
            }

            if (position >= currentPoint)
            {
                position = currentPoint;
                JetPackIndex++;
                isJumping = false;
                changingVerticalSplpineTimeLeft = 0;
                isJetPackInit = false;
            } 
        }
        else if (isRolling)
        {
            // Level 0 is the floor, so a descent request there is dropped.
            if (JetPackIndex <= 0)
            {
                isRolling = false;
				changingVerticalSplpineTimeLeft = 0;
				return position;
            }

            changingVerticalSplpineTimeLeft -= dt;
            float t = Mathf.Clamp01(1 - changingVerticalSplpineTimeLeft / changingSplineTime);
            float ratio = (-Mathf.Cos(Mathf.PI * t) + 1) * 0.5f;
            float currentPoint = JetPackHeights[JetPackIndex - 1];
            if (position > JetPackHeights[JetPackIndex - 1])
            {
                if (isJetPackInit)
                {
                    position = Mathf.Lerp(initPos, currentPoint, ratio);
                }
                else
                {
                    position = Mathf.Lerp(JetPackHeights[JetPackIndex], currentPoint, ratio);
                }
            }
            else                
            {
                isRolling = false;
            }

            if (position <= currentPoint)
            {
                position = currentPoint;
                JetPackIndex--;
                isRolling = false;
                changingVerticalSplpineTimeLeft = 0;
                isJetPackInit = false;
            }
        }
        return position;
    }
    
    /// <summary>
    /// Resets AirFreeze for checking distance
    /// </summary>
    public void ResetAirFreezeTimer()
    {
        jumpWaitTimer = 0f;
        AirFreeze = false;
        jumpStart = false;
    }

    public float DistanceInAir = 0f;
    private bool jumpStart;
    /// <summary>
    /// Eased toward _currentBoost in Update and added to PlayerDx.
    /// </summary>
    public float boostSpeed;
    private SplineMove _splineMove;

    /// <summary>
    /// Height kept between steps. UpdateJump starts from it when airborne, and StartRun sets it for
    /// the drop-in.
    /// </summary>
    private float prevVerticalPosition;

    private float _height;
    /// <summary>
    /// Height above the spline along track up. UpdateJump or UpdateFly updates it, and the ground
    /// correction in FixedUpdate adjusts it.
    /// </summary>
    private float verticalPosition;

    /// <summary>
    /// Main jumping action
    /// </summary>
    /// <param name="position">Current position</param>
    /// <param name="dt">DeltaTime</param>
    /// <returns>Relative vertical position</returns>
    private float UpdateJump(float position, float dt)
    {
        if ((!isGrounded && isJumping) || (isGrounded && verticalForce > 0))
        {
            position = prevVerticalPosition;
            if (isJumping)
            {
                // A runner who dies while rising starts falling at once.
                if (_character.IsDead && verticalForce > 0)
                {
                    verticalForce = 0;                    
                }

                float gd = gravityDamping;

                float parabola = Mathf.Pow(1 - Mathf.Abs(verticalForce / jumpForce), 2) * gd;

                //Waiting for Touch at Zero in Air
                if (jumpWaitTimer <= 0)
                {
                    if (!isRolling)
                    {
                        // In BulletTime only the fall is slowed to a tenth, and the animation
                        // speed follows.
                        if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
                        {
                            if (verticalForce < 0)
                            {
                                dt *= 0.1f;
                                _animation.SetAnimationSpeed(0.1f);
                            }
                            else
                            {
                                _animation.SetAnimationSpeed(1.0f);
                            }
                        }

                        verticalForce = verticalForce + gd * dt;
                    }
                    else
                    {
                        // Rolling in the air pulls down JumpToRollPower times harder.
                        verticalForce = verticalForce + gd * dt * JumpToRollPower;
                    }
                }
                else
                {
                    jumpWaitTimer -= dt;
                    if (jumpWaitTimer <= 0)
                        AirFreeze = false;
                }

                // jumpStart is only set by a Jump outside bonus levels, so the hang at the top
                // happens once per such jump.
                if (verticalForce <= 0 && jumpStart)
                {
                    verticalForce = 0;
                    jumpStart = false;
                    jumpWaitTimer = jumpWaitTime;
                    AirFreeze = true;
                }
                
                position = position + verticalForce * dt;
            }
            else
            {
                // Grounded with upward force but not jumping puts the height back on the spline.
                position = 0;
            }
        }

       prevVerticalPosition = position;
        return position;
    }

    /// <summary>
    /// Runs one of three modes. A normal lane change blends from the current spline point to the
    /// matching point on nextSpline. Track correction eases nextPositionOnNode onto the chosen
    /// lane. When the timer is over, it commits a finished swap, recomputes sideMoveVector and
    /// replays a queued action.
    /// </summary>
    private void UpdateChangeSpline() {

        if(changingSplineTimeLeft > 0) {            

			if(!TrackCorrectionEnabled)
            {
                float sinRotation = 0;
                collisions.SideCollisionEnabled = true;

                changingSplineTimeLeft -= Time.deltaTime;
                if(changingSplineTimeLeft < 0) {
                    changingSplineTimeLeft = 0;
                }

                Vector3 newPos = Vector3.zero;
                float t = 0;
                float cl = 0;

                if(changing == splineChangeDirection.left) {

                    if(!collisions.isSideHit && !collisions.isChangeLineCollision)
                    {
                        splineSwap = true;

                        // Progress from 0 to 1 as the timer runs down. With 0.25 seconds and 0.1
                        // left, t is 0.6.
                        t = 1 - changingSplineTimeLeft / changingSplineTime;
                    }
                    else
                    {
                        // On the first side hit the timer is mirrored to the time already spent,
                        // and t then counts back toward 0 so the runner returns to its lane.
                        // splineSwap is cleared so the lane is not committed, and
                        // isChangeLineCollision stops the hit animation playing again.
                        if (!collisions.isChangeLineCollision)
                        {
                            splineSwap = false;
                            collisions.isChangeLineCollision = true;
                            changingSplineTimeLeft = changingSplineTime - changingSplineTimeLeft;

                            _animation.PlayHit();
                        }

                        t = changingSplineTimeLeft / changingSplineTime;
                    }

                    if (!_character.IsDead && !WorldManager.Instance.BonusLevelEnabled)
                    {
                        float maxRotation = -45;
                        // sin(pi t) peaks at t = 0.5, so the tilt reaches -45 degrees mid-change
                        // and returns to 0 at both ends.
                        sinRotation = Mathf.Lerp(0, maxRotation, Mathf.Sin(Mathf.PI * t));
                    }

                    // Converts pos into the matching distance on the target spline.
                    cl = SplineMove.Instance.CheckRelativeDistance(pos, nextSpline);

                    Vector3 newSplinePos = SplineMove.Instance.CheckPosition(cl, nextSpline);

                    // Reshapes progress with sin(pi t / 2): t = 0.5 gives about 0.707 and t = 1
                    // gives 1.
                    t = Mathf.Sin(Mathf.PI * t * 0.5f);

                    newPos = Vector3.Lerp(positionOnSpline, newSplinePos, t);
                }
                else if(changing == splineChangeDirection.right) {

                    if(!collisions.isSideHit && !collisions.isChangeLineCollision) {                        
                        splineSwap = true;

                        t = 1 - changingSplineTimeLeft / changingSplineTime;
                    }
                    else
                    {
                        if (!collisions.isChangeLineCollision)
                        {
                            splineSwap = false;
                            collisions.isChangeLineCollision = true;
                            changingSplineTimeLeft = changingSplineTime - changingSplineTimeLeft;

                            _animation.PlayHit();
                        }

                        t = changingSplineTimeLeft / changingSplineTime;

                    }

					if (!_character.IsDead && !WorldManager.Instance.BonusLevelEnabled)
					{
						//Hero rotate on movements
						float maxRotation = 45;
						sinRotation = Mathf.Lerp(0, maxRotation, Mathf.Sin(Mathf.PI * t));
					}
                    
                    //Distance travalead on New Spline
					cl = SplineMove.Instance.CheckRelativeDistance(pos, nextSpline);

					//Position of the same Distance on New Spline
					Vector3 newSplinePos = SplineMove.Instance.CheckPosition(cl, nextSpline);

                    //Progress in Changing Spline
                    //Sinus - for Softly position Changing (Beginning Slowly and the End - Slowly)
                    t = Mathf.Sin(Mathf.PI * t * 0.5f);

                    //Position on a New Linear Spline between both Spline
                    newPos = Vector3.Lerp(positionOnSpline, newSplinePos, t);
                }

                // During the change the camera aims at the distance on the target spline.
                cameraLookAtPos = cl;

                if(!collisions.IsOffTrack && !_splineMove.IsOnVirtualSpline) {                 
                    // Blends toward the target spline's rotation using the eased progress.
                    Quaternion newRotation = SplineMove.Instance.GetRotation(pos, nextSpline);                    
                    characterRotation = Quaternion.Slerp(rigidbody.rotation, newRotation, t);
                }

                if(_splineMove.IsOnVirtualSpline)
                {
                    // Lane shift in multiples of splineDistance along transform.right. With
                    // reference 1, virtualSplineNum 0, moving right and eased t 0.5, it is 0.5 *
                    // splineDistance.
                    sideMoveVector = positionOnSpline + transform.right * splineDistance * (virtualSplineNum + 1 - _splineMove.virtualReferenceSpline + (int)changing * t);
                }
                else 
                {
                    sideMoveVector = newPos;
                }

                if (isJumping)
                {
                    // In the air the lane-change slerp is replaced by a yaw tilt on top of the
                    // track rotation.
                    characterRotation = trackRotation * Quaternion.Euler(0, sinRotation, 0);
                }
            }
            else
            {
                // GoLeft or GoRight has already switched currentSpline, so this is the target
                // lane's point.
                sideMoveVector = SplineMove.Instance.GetPosition(pos, _splineMove.currentSpline);             
                positionOnNode = WorldManager.Instance.currentNode.Position + sideMoveVector + transform.rotation * new Vector3(0, verticalPosition, 0);

                rigidbody.MoveRotation(Quaternion.RotateTowards(transform.rotation, trackRotation, Time.fixedDeltaTime * speed * 90));

                // While the correction node is still current, each step moves nextPositionOnNode
                // fixedDeltaTime * speed * 1.5 toward the lane, which is 0.12 at speed 4 and a
                // 0.02 step. Once within that distance, or after the node has changed, it snaps.
                if (Time.fixedDeltaTime * speed * 1.5f < (sideMoveVector - nextPositionOnNode).magnitude && CorrectionNode == WorldManager.Instance.currentNode)
                {
                    nextPositionOnNode = Vector3.Lerp(nextPositionOnNode, nextPositionOnNode + (sideMoveVector - nextPositionOnNode).normalized, Time.fixedDeltaTime * speed * 1.5f);
                }
                else
                {
                    nextPositionOnNode = sideMoveVector;
                }

                // Correction ends once within 0.0025, and the next step runs the end branch below.
                if ((nextPositionOnNode - sideMoveVector).magnitude < 0.0025f)
                {
                    changingSplineTimeLeft = 0;
                }
            }
        }
        else {

            sinusEnabled = true;
            collisions.SideCollisionEnabled = false;
            collisions.isChangeLineCollision = false;

            //If We Changing Spline we set New Spline Number
            if(splineSwap) {
                
                if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
                {
                    _animation.SetAnimationSpeed(0.1f);
                }

                if (!_splineMove.IsOnVirtualSpline)
                {
                    // Converts distance to the new spline before currentSpline changes, so pos
                    // keeps matching the runner's place along the track.
                    pos = SplineMove.Instance.CheckRelativeDistance(pos, nextSpline);
                    cameraLookAtPos = pos;

                    if (!collisions.IsOffTrack)
                    {                        
                        transform.rotation = SplineMove.Instance.GetRotation(pos, nextSpline);
                    }
                    
                }

                splineSwap = false;
                if(changing == splineChangeDirection.left) {
                    // Virtual lane counters move with the committed direction.
                    virtualSplineNum--;
                    _splineMove.currentSpline = nextSpline;
                }
                else if(changing == splineChangeDirection.right) {
                    virtualSplineNum++;
                    _splineMove.currentSpline = nextSpline;
                }
                SetSplineOffset(0);
            }

            // Ending a track correction puts the runner back on track and stops the lane-change
            // particles.
            if (TrackCorrectionEnabled)
            {
                collisions.IsOffTrack = false;
                TrackCorrectionEnabled = false;
                _character.ChangeLineParticleLeft.Stop();
                _character.ChangeLineParticleRight.Stop();
            }

            // Moves the character model back to the origin of its parent if anything moved it.
            if (CharacterManager.Instance.chosenCharacter.transform.localPosition != Vector3.zero)
            {
                CharacterManager.Instance.chosenCharacter.transform.localPosition = Vector3.zero;
            }         

			sideMoveVector = SplineMove.Instance.GetPosition(pos);
            // On a virtual spline the shift comes from the virtual lane number instead of a real
            // spline.
            if (_splineMove.IsOnVirtualSpline)
            {
                sideMoveVector = positionOnSpline + transform.right * splineDistance * (virtualSplineNum + 1 - _splineMove.virtualReferenceSpline);
            }

            // Replays a queued input. Each move that starts clears NextAction, so a later check in
            // this list does not fire as well.
            if (NextAction == Action.MoveLeft)
                GoLeft();

            if (NextAction == Action.MoveRight)
                GoRight();

            if (NextAction == Action.Roll)
                Down();

            if (NextAction == Action.Jump)
                Jump();
        }        
    }

    /// <summary>
    /// Ends the jump state and replays a queued jump if the runner is alive.
    /// </summary>
    private void OnJumpEnd()
    {
        isJumping = false;
        jetPackUsed = false;
        if(!_character.IsDead && NextAction == Action.Jump)
        {
            NextAction = Action.None;
            Jump();
        }
    }

    /// <summary>
    /// Slides the model box forward along its local z by sin(pi * ratio) over one second, peaking
    /// at 1 unit at half time, then resets it.
    /// </summary>
    IEnumerator JumpOffset()
    {
        float time = 1f;
        while(time > 0)
        {
            time -= Time.deltaTime;
            float ratio = 1 - time;
            CharacterModelBox.transform.localPosition = new Vector3(0, 0, Mathf.Sin(Mathf.PI * ratio));
            yield return 0;
        }
        CharacterModelBox.transform.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// A jump is allowed on ground, or once in the air in the DoubleJump skill state. During a lane
    /// change, or when rolling on a bonus level, it is queued instead. gravityDamping is derived so
    /// force always reaches zero after jumpTime * forceMultiplier. A double jump at force 25 gets
    /// gravity -62.5 and still peaks after 0.4 seconds. With multiplier 2 the force is 100 and the
    /// gravity -125, so it peaks after 0.8 seconds.
    /// </summary>
    public void Jump(int forceMultiplier = 1)
    {
        if (!isJumping || (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.DoubleJump && !isDoubleJump))
        {
            if (changingSplineTimeLeft <= 0)
            {
                if(isJumping)
                {
                    isDoubleJump = true;
                }
                if (GameManager.IsBonusLevel && isRolling)
                {
                    NextAction = Action.Jump;
                }
                else
                {
                    //If we Changing spline we Change Vertical Position To "Curve" SplineChange and Spline Vertical Position
                    if (changingSplineTimeLeft > 0)
                    {
                        JetPackIndex--;
                    }

                    // Mirrors the vertical countdown so UpdateFly eases from the current point if
                    // a level move was already under way.
                    changingVerticalSplpineTimeLeft = changingSplineTime - changingVerticalSplpineTimeLeft;
                    NextAction = Action.None;
                    //Initial Speed for Jumping

                    if (isDoubleJump)
                    {
                        verticalForce = jumpForce * forceMultiplier * 0.5f;
                    }
                    else
                    {
                        verticalForce = jumpForce * forceMultiplier;
                    }

                    gravityDamping = -verticalForce / (jumpTime * forceMultiplier);

                    //Animation
                    if (!GameManager.IsBonusLevel)
                    {
                        Audio.Instance.PlayJump(1.0f);
                        if (GameManager.Instance.State == GameManager.EGameState.Run)
                        {
                            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Jump, true, 1);
                        }

                        if (!WorldManager.Instance.DisableAnimations && !_animation.IsOnAlternateSurface)
                        {
                            _animation.PlayJump();
                            if (forceMultiplier > 1)
                            {
                                IsDistanceMeasure = true;
                                Invoke("JumpAnimation", 0.4f);
                            }                            
                        }

                        jumpStart = true;
                    }

                    //States
                    isGrounded = false;
                    isJumping = true;
                    isRolling = false;
                    IsJumpPressed = true;
                }
            }
            else
            {
                NextAction = Action.Jump;
            }
        }
        else
        {
            NextAction = Action.Jump;
        }
    }

    /// <summary>
    /// Starts a roll, or a jetpack descent in jetpack mode, for a live runner. During a lane change
    /// or an ongoing roll it is queued instead. In the air it also makes UpdateJump fall
    /// JumpToRollPower times faster. The collider is halved unless animations are disabled and
    /// there is no jetpack.
    /// </summary>
    public void Down()
    {
        if (!_character.IsDead)
        {
            if (changingSplineTimeLeft <= 0 && !isRolling)
            {
                if (GameManager.IsBonusLevel && isJumping)
                {
                    NextAction = Action.Roll;
                }
                else
                {
                    if (changingSplineTimeLeft > 0)
                    {
                        JetPackIndex = JetPackIndex + 1;
                    }

                    changingVerticalSplpineTimeLeft = changingSplineTime - changingVerticalSplpineTimeLeft;
                    if (isHeightBinded)
                    {
                        isJumping = false;
                    }

                    NextAction = Action.None;

                    if (!GameManager.IsBonusLevel)
                    {
                        if (!WorldManager.Instance.DisableAnimations)
                            _animation.PlayRoll();

                        if (!WorldManager.Instance.DisableAnimations || isJetPack)
                            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Roll, true, 1);

                        // World height above 0.3 counts as rolling from the air for scoring.
                        if (transform.position.y > 0.3f)
                            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.RollFromAir, true, 1);

                        if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
                        {
                            _animation.SetAnimationSpeed(1.0f);
                        }
                    }

                    if (!WorldManager.Instance.DisableAnimations || isJetPack)
                        ColliderHeight(true);
                   
                    isRolling = true;

                    jetPackTimer = 0;
                    jetPackUsed = false;                    
                }
            }
            else
            {
                NextAction = Action.Roll;
            }
        }
    }

    /// <summary>
    /// Called from the animation's roll end. It starts a queued roll, or otherwise restores the
    /// full collider.
    /// </summary>
    void OnRollEnd()
    {
        if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
        {
            _animation.SetAnimationSpeed(0.1f);
        }

        if (!_character.IsDead && NextAction == Action.Roll)
        {
            NextAction = Action.None;
            Down();
        }
        else
        {
            ColliderHeight(false);
        }
        isRolling = false;
    }

	/// <summary>
	/// Off track on a left turn, this starts track correction to a lane picked by DangerZoneLevel.
	/// Otherwise it starts a normal change one lane left, which is cancelled at lane 0, or leaves
	/// the virtual spline for lane 0 at an exit trigger. During any change or uncommitted swap the
	/// input is queued.
	/// </summary>
	public void GoLeft()
	{
		if (!_character.IsDead && !collisions.IsSplineBlocked)
		{
			if (changingSplineTimeLeft <= 0 && !splineSwap)
			{
                if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
                {
                    _animation.SetAnimationSpeed(1.0f);
                }

				changingSplineTimeLeft = changingSplineTime;

				if (collisions.IsOffTrack && !collisions.RightTurn)
				{
					TrackCorrectionEnabled = true;

					// In every listed case nextSpline becomes DangerZoneLevel. When that equals
					// the current lane, nextSpline keeps its previous value.
					if (_splineMove.currentSpline == 0)
					{
						if (collisions.DangerZoneLevel == 1)
						{
							nextSpline = 1;
						}
						else if (collisions.DangerZoneLevel == 2)
						{
							nextSpline = 2;
						}
					}
					
					if (_splineMove.currentSpline == 1)
					{
						if (collisions.DangerZoneLevel == 0)
						{
							nextSpline = 0;
						}
						else if (collisions.DangerZoneLevel == 2)
						{
							nextSpline = 2;
						}
					}

					if (_splineMove.currentSpline == 2)
					{
						if (collisions.DangerZoneLevel == 0)
						{
							nextSpline = 0;
						}
						else if (collisions.DangerZoneLevel == 1)
						{
							nextSpline = 1;
						}
					}

					// Remaps pos to the new spline before currentSpline changes, so the distance
					// stays consistent.
					if (_splineMove.currentSpline != nextSpline)
					{
						if (Mathf.Abs(_splineMove.currentSpline - nextSpline) == 2)
						{
							if (_splineMove.currentSpline == 0)
							{
								pos = SplineMove.Instance.CheckRelativeDistance(pos, 1);
							}
						}
						else
						{
							pos = SplineMove.Instance.CheckRelativeDistance(pos, nextSpline);
						}

						_splineMove.currentSpline = nextSpline;
					}

					CorrectionNode = WorldManager.Instance.currentNode;
				}
				else
				{
					NextAction = Action.None;

					if (!GameManager.IsBonusLevel)
					{
						if (!WorldManager.Instance.DisableAnimations && !isJumping)
							_animation.PlayLeft();

						if (transform.position.y > 0.3f)
							ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.AirChangeLine, true, 1);
					}

					// Clamped to 0..2. From lane 1 the target is 0, and from lane 0 the clamp
					// gives 0 and the check below cancels the change.
					nextSpline = Mathf.Clamp(_splineMove.currentSpline - 1, 0, 2);
					CameraLookAtSpline = nextSpline;
					changing = splineChangeDirection.left;

					if (!isJumping)
					{
						isSideJumpVertical = true;
					}
					else
					{
						isSideJumpVertical = false;
					}


					if (_splineMove.currentSpline == nextSpline)
					{
						changingSplineTimeLeft = 0;
					}

					// At the leftmost virtual lane inside an exit trigger, a left move leaves the
					// virtual spline for lane 0 through track correction.
					if (CanChangeWay && virtualSplineNum == -1)
					{
						_splineMove.IsOnVirtualSpline = false;
						_splineMove.currentSpline = 0;
						CanChangeWay = false;

						IsWayChanged = true;
						TrackCorrectionEnabled = true;

						CorrectionNode = WorldManager.Instance.currentNode;

						changingSplineTimeLeft = changingSplineTime;
					}
				}
			}
			else
			{
				NextAction = Action.MoveLeft;
			}
		}
	}

	/// <summary>
	/// Mirror of GoLeft for the right side. It starts track correction when off track on a right
	/// turn, otherwise changes one lane right (cancelled at lane 2), or leaves the virtual spline
	/// for lane 2 at an exit trigger.
	/// </summary>
	public void GoRight()
	{
		if (!_character.IsDead && !collisions.IsSplineBlocked)
		{
			if (changingSplineTimeLeft <= 0 && !splineSwap)
			{
                if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
                {
                    _animation.SetAnimationSpeed(1.0f);
                }

				changingSplineTimeLeft = changingSplineTime;

				if (collisions.IsOffTrack && collisions.RightTurn)
				{
					TrackCorrectionEnabled = true;

					// In every listed case nextSpline becomes 2 - DangerZoneLevel. When that
					// equals the current lane, nextSpline keeps its previous value.
					if (_splineMove.currentSpline == 0)
					{
						if (collisions.DangerZoneLevel == 0)
						{
							nextSpline = 2;
						}
						else if (collisions.DangerZoneLevel == 1)
						{
							nextSpline = 1;
						}
					}

					if (_splineMove.currentSpline == 1)
					{
						if (collisions.DangerZoneLevel == 0)
						{
							nextSpline = 2;
						}
						else if (collisions.DangerZoneLevel == 2)
						{
							nextSpline = 0;
						}
					}

					if (_splineMove.currentSpline == 2)
					{
						if (collisions.DangerZoneLevel == 1)
						{
							nextSpline = 1;
						}
						else if (collisions.DangerZoneLevel == 2)
						{
							nextSpline = 0;
						}
					}

					if (_splineMove.currentSpline != nextSpline)
					{
						if (Mathf.Abs(_splineMove.currentSpline - nextSpline) == 2)
						{
							if (_splineMove.currentSpline == 2)
							{
								pos = SplineMove.Instance.CheckRelativeDistance(pos, 1);
							}
						}
						else
						{
							pos = SplineMove.Instance.CheckRelativeDistance(pos, nextSpline);
						}

						_splineMove.currentSpline = nextSpline;
					}


					CorrectionNode = WorldManager.Instance.currentNode;
				}
				else
				{
					NextAction = Action.None;
					
					if (!GameManager.IsBonusLevel)
					{
						if (!WorldManager.Instance.DisableAnimations && !isJumping)
							_animation.PlayRight();

						if (transform.position.y > 0.3f)
							ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.AirChangeLine, true, 1);
					}

					changingSplineTimeLeft = changingSplineTime;

					nextSpline = Mathf.Clamp(_splineMove.currentSpline + 1, 0, 2);
					CameraLookAtSpline = nextSpline;
					changing = splineChangeDirection.right;

					if (!isJumping)
					{
						isSideJumpVertical = true;
					}
					else
					{
						isSideJumpVertical = false;
					}


					if (_splineMove.currentSpline == nextSpline)
					{
						changingSplineTimeLeft = 0;
					}


					// At virtual lane 1 inside an exit trigger, a right move leaves the virtual
					// spline for lane 2.
					if (CanChangeWay && virtualSplineNum == 1)
					{
						_splineMove.IsOnVirtualSpline = false;
						_splineMove.currentSpline = 2;
						CanChangeWay = false;

						IsWayChanged = true;
						TrackCorrectionEnabled = true;

						CorrectionNode = WorldManager.Instance.currentNode;

						changingSplineTimeLeft = changingSplineTime;
					}
				}
			}
			else
			{
				NextAction = Action.MoveRight;
			}
		}
	}

    /// <summary>
    /// Enters flight mode. It clears jump, roll, lane-change and off-track state, tilts the model,
    /// hides the shadow, starts at height 0.6 with a half collider, and stores the current speed in
    /// _CurrentSpeed before forcing speed to 12.
    /// </summary>
    public void StartFly()
    {
        _animation.IsOnAlternateSurface = false;
        if (isJetPack)
        {
            jetPackUsed = false;
            jetPackTimer = 0;
            
        }

        Shadow.Display(false);
        TrackCorrectionEnabled = false;
        collisions.IsOffTrack = false;
        isJumping = false;
        isRolling = false;
        
        SetOrientation(true);
        Camera.main.GetComponent<SmoothFollow>().MoveHigher();
        _animation.PlayFly();
        _height = 0.6f;
        verticalPosition = 0.6f;
        virtualSplineNum = 0;     
        
        NextAction = Action.None;
        changingSplineTimeLeft = -1;
        splineSwap = false;

        ColliderHeight(true);

        _CurrentSpeed = speed;
        speed = 12f;
    }

    /// <summary>
    /// Returns to running. Without respawn, the runner drops from height 6: isJumping with zero
    /// force hands the fall to UpdateJump. Either way lanes reset, pos returns to 5 and IsReseting
    /// stays set until landing.
    /// </summary>
    public void StartRun(bool isRespawn)
    {
        _animation.IsOnAlternateSurface = false;
        SetOrientation(false);
        
        if (!isRespawn)
        {
            _animation.PlaySalto();

            Camera.main.transform.localRotation = cameraDefaultRotation;
            _height = 6f;
            verticalPosition = 6f;
            prevVerticalPosition = verticalPosition;
            verticalForce = 0;
            isGrounded = false;
            isJumping = true;
            ColliderHeight(false);

            NextAction = Action.None;
        }
        else
        {
            _animation.StopIdle();
            _animation.PlayRun();
        }
        
        Shadow.Display(true);
        virtualSplineNum = 0;
        changingSplineTimeLeft = -1;
        splineSwap = false;
        pos = 5;

        IsReseting = true;
    }

    public void Stop()
    {
        speed = 0;
    }

    /// <summary>
    /// Uses up one upgradeLevel_diamonds, saves, then respawns. Speed is stored first so
    /// RespawnSpeed can ramp back to it.
    /// </summary>
    public void Revive()
    {
        UserData.upgradeLevel_diamonds--;
        UserData.Save();

        CharacterManager.Instance.PlayRespawnEffect();
        _CurrentSpeed = speed;
        Camera.main.GetComponent<SmoothFollow>().type = SmoothFollow.ECameraType.Standard;
        Respawn();
        CharacterManager.Instance.RemoveImmortal();
        _animation.Revive();
        collisions.IsBlocked = false;
    }

    /// <summary>
    /// Starts the death sequence. Triggers are disabled until RespawnSpeed re-enables them, and
    /// QuickRestart is called by name after 3 seconds.
    /// </summary>
    public void Restart()
    {
		CharacterManager.Instance.PlayOnDie();

        Shadow.Display(false);
        NextAction = Action.None;
        _animation.PlayDeath();

        if (collisions.IsManHoleCollision)
        {
            StartCoroutine("RotateCharacter");
        }

        Triggers.SetActive(false);
        Invoke("QuickRestart", 3.0f);
    }

    public void QuickRestart()
    {
        NGuiHud.Instance.ShowDeathCOunter();
    }

    /// <summary>
    /// Clears off-track and blocked state and collisions, clears obstacles nearby, and starts the
    /// speed ramp before the runner is marked alive again.
    /// </summary>
    public void Respawn()
    {
        TrackCorrectionEnabled = false;
        collisions.IsOffTrack = false;
        collisions.IsSplineBlocked = false;

        //Collisions
        collisions.CleanCollisions();
        //Character for cammera position takes Highter (Mountains for example)
        Camera.main.GetComponent<SmoothFollow>().MoveHigher();

        StartCoroutine("RespawnSpeed");
        CleanWay();
        _character.IsDead = false;
    }

    void CleanWay()
    {
        // Collects colliders within 10 units on layer 25 and damages every one tagged Enemy.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 10.0f, 1 << 25);
        for(int i = 0; i < hitColliders.Length; i++)
        {
            if(hitColliders[i].tag == "Enemy")
            {
                EnemyBaseController enemy = hitColliders[i].gameObject.GetComponent<EnemyBaseController>();
                enemy.SetDamage(8, 12f, PlayerMove.Instance.rigidbody.velocity, Vector3.zero, true);
            }
        }
    }

    /// <summary>
    /// Takes the current speed as the target, stops, waits 0.7 seconds, then ramps linearly to the
    /// target over about one second, since Mathf.Lerp clamps the ratio. After the ramp it
    /// re-enables triggers and restores _CurrentSpeed so Update does not pull speed back.
    /// </summary>
    IEnumerator RespawnSpeed()
    {
        float targetSpeed = speed;
        _CurrentSpeed = 0;
        speed = 0.0f;

        yield return new WaitForSeconds(0.7f);
        float recoverTime = 1;
        while (recoverTime > 0)
        {            
            recoverTime -= Time.deltaTime;
            float ratio = 1 - recoverTime;
            speed = Mathf.Lerp(0, targetSpeed, ratio);
            yield return 0;
        }
		Triggers.SetActive(true);
        _CurrentSpeed = targetSpeed;
    }    

    /// <summary>
    /// Half height is 0.9 centred at 0.4, for rolls and flight. Full height is 1.7 centred at 0.85.
    /// The trigger set is scaled to match in y.
    /// </summary>
    void ColliderHeight(bool half)
    {
        if (half)
        {
            GetComponent<CapsuleCollider>().height = 0.9f;
            GetComponent<CapsuleCollider>().center = new Vector3(0, 0.4f, 0);
            Triggers.transform.localScale = new Vector3(1, 0.5f, 1);
        }           
        else
        {
            GetComponent<CapsuleCollider>().height = 1.7f;
            GetComponent<CapsuleCollider>().center = new Vector3(0, 0.85f, 0);
            Triggers.transform.localScale = new Vector3(1, 1, 1);
        }
    }

	public void SetColliders(bool enabled)
	{
		// Clearing collisions on disable stops contacts already recorded from staying set.
		Triggers.SetActive(enabled);
		if (!enabled)
		{
			collisions.CleanCollisions();
		}
	}

    void SetOrientation(bool bonus)
    {
        if (bonus)
        {
            offsetPosition = Vector3.zero;
            // Flight tilts the model box 45 degrees about its local x axis.
            CharacterModelBox.localRotation = Quaternion.AngleAxis(45, Vector3.right); 
        }
        else
        {
            offsetPosition = orginalPosition;
            CharacterModelBox.localRotation = orginalRotation;
        }
    }

    /// <summary>
    /// Puts the runner on the middle lane at pos with zero height. The rotation is used to place it
    /// and then set to identity. The shadow is moved 50 units ahead along world forward and the
    /// camera is reset.
    /// </summary>
    public void ResetPosition()
    {        
        _splineMove.currentSpline = 1;
        trackRotation = SplineMove.Instance.GetRotation(pos);
        transform.rotation = trackRotation;
        positionOnSpline = SplineMove.Instance.GetPosition(pos);
        verticalPosition = 0;
        verticalForce = 0;
        isRolling = false;
        transform.position = positionOnSpline + transform.rotation * new Vector3(0, verticalPosition, 0);
        transform.rotation = Quaternion.identity;
        _character.IsDead = false;

        Shadow.transform.position = transform.position + Vector3.forward * 50;
        Shadow.transform.rotation = Quaternion.identity;

        Camera.main.GetComponent<SmoothFollow>().ResetPosition();
    }
    
    private void OnTrippleRoadCross()
    {             
        _splineMove.virtualReferenceSpline = _splineMove.currentSpline;
        _splineMove.IsOnVirtualSpline = true;

        // Maps real lanes 0, 1 and 2 to virtual lanes -1, 0 and 1, so GoLeft at -1 and GoRight at
        // 1 reach the outer edges.
        virtualSplineNum = _splineMove.virtualReferenceSpline - 1;
    }

    /// <summary>
    /// Virtual-spline mode ends at each node end. After a way change the runner is put back on the
    /// middle lane.
    /// </summary>
    private void OnNodeChange() {
        if (_splineMove.IsOnVirtualSpline)
        {
            _splineMove.IsOnVirtualSpline = false;
        }

        if (IsWayChanged)
        {
            _splineMove.currentSpline = 1;            
        }

        IsWayChanged = false;      
    }

    private void OnExitTriggerEnter()
    {
        CanChangeWay = true;
    }
    
    private void OnExitTriggerExit()
    {
        CanChangeWay = false;
    }

    public void PlayRunAnimation()
    {
        _animation.StopIdle();
        _animation.PlayRun();
    }

    #region JETPACK
    /// <summary>
    /// Enabling starts a rise from the current height to the top level. JetPackIndex is set to
    /// Length - 2, so UpdateFly eases from initPos to the last height over changingSplineTime.
    /// Disabling returns height control to UpdateJump.
    /// </summary>
    public void UseJetPack(bool enable)
    {
        isHeightBinded = enable;

        if (enable)
        {
            int index = -1;
            for (int i = 0; i < JetPackHeights.Length - 1; i++)
            {
                if (JetPackHeights[i + 1] > verticalPosition)
                {
                    if (Mathf.Abs(JetPackHeights[i + 1] - verticalPosition) > Mathf.Abs(JetPackHeights[i] - verticalPosition))
                    {
                        index = i;
                    }
                    else
                    {
                        index = i + 1;
                    }
                }
            }

            index = JetPackHeights.Length - 2;
            isJumping = true;
            isRolling = false;
            isJetPackInit = true;
            initPos = verticalPosition;
            JetPackIndex = index;
            changingVerticalSplpineTimeLeft = changingSplineTime;
        }

        _character.SetJetPack(enable);
        _animation.SetJetpack(enable);
    }

    public void SetMaxBoost(bool enable)
    {
        SmoothFollow.Instance.SetMaxBoost(enable);
        // The boost target is read from the camera's SpeedLevel after SmoothFollow.SetMaxBoost,
        // times boostSpeedUp * 4. SpeedLevel 1 with boostSpeedUp 2 gives 8.
        _currentBoost = Camera.main.GetComponent<SmoothFollow>().SpeedLevel  * boostSpeedUp * 4;
    }

    public void SetBoost(float boostLevel)
    {
        _currentBoost = boostLevel;
    }

    #endregion

    void CalculateHeight()
    {
        
    }

    public Vector3 GetPositionOnMiddle()
    {
        // Point at the current distance on spline 1.
        return _splineMove.CheckPosition(pos, 1);
    }   
    /// <summary>
    /// Cancelling any pending BoosOff first means a new boost extends the effect to the new time
    /// instead of ending at the old one. BoosOff is called by name.
    /// </summary>
    public void Boost(float time)
    {
        CancelInvoke("BoosOff");
        SetMaxBoost(true);
        Invoke("BoosOff", time);
    }

    void BoosOff()
    {
        SetMaxBoost(false);
    }
}
