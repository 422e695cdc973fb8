using System;
using UnityEngine;

/// <summary>
/// Class for activating and moving an object in level
/// </summary>
public class MovingObstacle : MonoBehaviour {
    /// <summary>
    /// Object that is to be moved toward player (object is deactivated initially)
    /// </summary>
    [SerializeField]
    private Transform _object;   
                    
    /// <summary>
    /// End point to which the object will travel when activated
    /// </summary>
    [SerializeField]
    private Transform EndPoint;  
    Vector3 StartPoint = Vector3.zero;  
    
    public float speed=10f; // Default = 10     
    private SmoothFollow _camera;                

    public bool IsStatic = false;         // if true, object is just activated and does not have to reach destination
    public double spawnProbability=0.5;   
    public float resetTime = 3;           

    private float endPointDistance;      
   
    // execution variable
    private float objectVelocity;
    private float objectTimeToGoal;
    private Vector3 initialPosition;     // initial position of objImpaled
    private bool IsInit=true;
    public bool IsEnabled=false;
    public bool IsFinish=false;
    public bool IsHit=false;
    private bool IsAwake=false;
     
    private float myProbability;
    private float objectToCameraDistance;
    private float cameraTimeToGoal;
    private float playerStartSpeed;

   
    public Animation charAnimation;
    public string animationName = "idle";
    public float normalizedSpeed = 0.5f;
 
    Collider _colider;
    Renderer _renderer;

    void Awake() {
        // Animation tweak
        if(charAnimation!=null) {
            charAnimation[animationName].normalizedSpeed = normalizedSpeed;
        }

        _colider = _object.GetComponentInChildren<Collider>();
        _renderer = _object.GetComponentInChildren<Renderer>();

        _object.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start () {
        StartMethod();

        initialPosition = _object.localPosition;        // backup of initial obj position

        IsInit = true;
    }

    void StartMethod() {
        // generate random value for activation        
        myProbability = (float)WorldManager.Random.NextDouble();

        if (myProbability <= spawnProbability) {
            IsAwake = true;         // Activate / awake the object
        } else {
            IsAwake = false;
        }

        if (IsAwake == true) {
            StartPoint = _object.localPosition;
            _camera = Camera.main.GetComponent<SmoothFollow>();

            // prediction calculation
            endPointDistance = (StartPoint - EndPoint.localPosition).magnitude;
            objectVelocity = speed;
            objectTimeToGoal = endPointDistance / objectVelocity;
            objectTimeToGoal = Mathf.Abs(objectTimeToGoal);   //absolute value of the object Time to Goal

            foreach (Collider collider in gameObject.GetComponentsInChildren<Collider>()) {
                collider.enabled = true;
            }

            // Randomlize animation frame for each object
            if (charAnimation != null) {
                charAnimation[animationName].time = (float)WorldManager.Random.NextDouble() * charAnimation[animationName].length;
            }

            if(IsStatic == false) {
                _object.gameObject.SetActive(true);
            }
        } else {
            _object.gameObject.SetActive(false);
        }
    }

    void PlayIdle() {
        charAnimation.CrossFade("idle");
    }

    // Update is called once per frame
    void Update () {
        // if disabled, initialize the object position to the initial value
        if (IsInit == false) {
            Reset();
        }

        // if not activated yet and the character passes the object, activate the object
        if (IsEnabled == false && IsAwake == true) {

            // position refresh
            objectToCameraDistance = (EndPoint.position - PlayerMove.Instance.movableTargetOnSpline).magnitude; // predicted distance to goal
            if (PlayerMove.Instance.speed <= 0) {
                cameraTimeToGoal = float.MaxValue;
            } else {
                cameraTimeToGoal = objectToCameraDistance / (PlayerMove.Instance.speed);    // predicted camera time to reach the goal
            }

            // Compare the predicted time to goal of the object and camera, activate in order to reach goat at the same time (if the object is faster than the camera, object remain deactivated)
            if (cameraTimeToGoal < objectTimeToGoal) {
                playerStartSpeed = PlayerMove.Instance.speed;

                IsEnabled = true;

                if(IsStatic) {
                    _object.gameObject.SetActive(true);

                    charAnimation.Play("start");
                    float duration = charAnimation["start"].length*charAnimation["start"].speed*0.9f;
                    Invoke("PlayIdle", duration);
                }
            }
        } else if (IsFinish == false && IsAwake == true) {
            if (IsHit == true) {    // if character hits the object about to be activated
                IsFinish = true;
                Invoke("Reset", resetTime);
                return;
            } else {
                if (!IsStatic) {
                    if (PlayerMove.Instance.speed > playerStartSpeed) {
                        objectVelocity = objectVelocity + (PlayerMove.Instance.speed - playerStartSpeed);
                        playerStartSpeed = PlayerMove.Instance.speed;
                    }

                    // position refresh
                    objectToCameraDistance = (EndPoint.position - PlayerMove.Instance.movableTargetOnSpline).magnitude;  // predicted distance to goal
                    if (PlayerMove.Instance.speed <= 0) {
                        cameraTimeToGoal = float.MaxValue;
                    } else {
                        cameraTimeToGoal = objectToCameraDistance / (PlayerMove.Instance.speed);    // camera time to reach the goal
                    }

                    // object position refresh
                    endPointDistance = EndPoint.localPosition.z - _object.localPosition.z;
                    objectTimeToGoal = endPointDistance / objectVelocity;
                    if (PlayerMove.Instance.speed > 0) {
                        objectVelocity = endPointDistance * PlayerMove.Instance.speed / objectToCameraDistance;
                    }

                    _object.position += (EndPoint.position - _object.position).normalized * objectVelocity * Time.deltaTime;

                    if (_object.localPosition.z >= EndPoint.localPosition.z-0.1f) {
                        IsFinish = true;
                    }
                }
            }
        }
    }

    void OnDisable() {
        IsInit = false;
        IsAwake = false;
        foreach (Collider collider in gameObject.GetComponentsInChildren<Collider>()) {
            collider.enabled = false;
        }

        _object.gameObject.SetActive(false);
    }

    void Reset() {
        IsFinish = false;
        IsEnabled = false;

        _object.localPosition = initialPosition;

        StartMethod();

        IsInit = true;

        _colider.enabled = true;
        _renderer.enabled = true;
    }
}
