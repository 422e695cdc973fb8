/*
 * Drives the character's Animator through named bool, float and int parameters. Update runs in one
 * of two modes. While idle, it schedules a random idle variant a few seconds after the main idle
 * state is reached. After StopIdle, it clears one-shot bools once the animator is in, or moving
 * into, the matching state, so each Play call fires its animation once. It also pins the character
 * model's local transform and raises OnRollEnd when a roll finishes.
 */
using UnityEngine;

public class MecanimController : MonoBehaviour {

    public delegate void AnimationEventDelegate();

    private int _hashTagStateJump = Animator.StringToHash("Jump");
    private int _hashTagStateHit = Animator.StringToHash("Hit");
    private int _hashTagStateRoll = Animator.StringToHash("Roll");

    public RuntimeAnimatorController Controller;

    private Animator _animator;
    private AnimatorStateInfo _state;
    private AnimatorStateInfo _nextState;
    private AnimatorStateInfo _prevState;

    public float jumpType;

    public float speedFactor = 0.05f;

    public bool IsOnAlternateSurface = false;

    private bool _isIdle;
    private bool _waitingForIdleAnimation;

    public event AnimationEventDelegate OnRollEnd;

    private bool _isAnimatorRoll;
    /// <summary>
    /// Every write also pushes the value to the animator's "Roll" parameter, so the field and the
    /// animator stay in step.
    /// </summary>
    private bool IsAnimatorRoll {
        get {
            return _isAnimatorRoll;
        }
        set {
            _animator.SetBool("Roll", value);
            _isAnimatorRoll = value;
        }
    }

    private bool _isRollFinished;

    public bool IsAttackZone = false;

    private bool _doDoubleJump = false;

	public bool IsThrowing = false;

    void Start() {
        _animator = GetComponentInChildren<Animator>();

        _isIdle = true;
    } 

    public void SetAnimationSpeed(float speed) {
        _animator.speed = speed;
    }

	void Update () {
        // Fetched again when the cached Animator is null, which covers Update running before
        // Start.
        if (_animator == null) {
            _animator = GetComponentInChildren<Animator>();
        }

        if (_isIdle) {
            UpdateMenuAnimator();
        } else {
            UpdateGameAnimator();
        }
	}

    void StartIdleAnimation() {
        // Picks one of three idle variants; UpdateMenuAnimator sets the parameter back to -1 once
        // the animator returns to main idle.
        int chose = WorldManager.Random.Next() % 3;
        _animator.SetInteger("IdleAnimation", chose);
    }

    public void OnCharacterSwitch() {
        CancelInvoke("StartIdleAnimation");
        _waitingForIdleAnimation = false;
    }
    
    void ShakeCamera() {
        SmoothFollow camera = Camera.main.GetComponent<SmoothFollow>();
        if (camera != null) {
            camera.ShakeCamera(SmoothFollow.EShakeType.Deadth);
        }
    }

    float currentSpeed;

    void UpdateMenuAnimator() {
        
        if (!_animator.IsInTransition(0)) {
            _state = _animator.GetCurrentAnimatorStateInfo(0);
            if (_state.IsTag("MainIdle") && !_waitingForIdleAnimation) {
                // The delay is a whole number of seconds from 2 to 7. The waiting flag stops a
                // second schedule while the first is pending.
                int time = 2 + WorldManager.Random.Next() % 6;
                Invoke("StartIdleAnimation", time);
                _waitingForIdleAnimation = true;
            }
        } else {
            _nextState = _animator.GetNextAnimatorStateInfo(0);
            if (_nextState.IsTag("MainIdle")) {
                _animator.SetInteger("IdleAnimation", -1);
            }
            // Any transition clears the flag, so a new variant is scheduled after the next return
            // to main idle.
            _waitingForIdleAnimation = false;
        }
    }

    void UpdateGameAnimator() {
        if (!_animator.IsInTransition(0)) {

            _state = _animator.GetCurrentAnimatorStateInfo(0);
            // Jump, Hit and Roll bools are cleared once their state is current, so the state plays
            // once instead of looping back in.
            if (_state.IsTag("Jump")) {
                _animator.SetBool("Jump", false);
            } else if (_state.IsTag("Hit")) {
                _animator.SetBool("Hit", false);                
            } else if (_state.IsTag("Roll")) {
                IsAnimatorRoll = false;
            } 

            // The model's local position is reset to zero in every state except Run.
            if (!_state.IsTag("Run")) {
                CharacterManager.Instance.chosenCharacter.transform.localPosition = Vector3.zero;
            }            
        } else {
            _nextState = _animator.GetNextAnimatorStateInfo(0);
            // These bools are cleared as soon as the transition into their state begins. JetPack
            // hands over to JetPackState, which stays true until SetJetpack(false).
            if (_nextState.IsName("Base Layer.Death")) {
                _animator.SetBool("Death", false);
            } else if (_nextState.IsName("Base Layer.JetPack")) {
                _animator.SetBool("JetPack", false);
                _animator.SetBool("JetPackState", true);
            } else if (_nextState.IsName("Base Layer.AttackLeft") ) {
                _animator.SetBool("Left", false);
            } else if (_nextState.IsName("Base Layer.AttackRight")) {
                _animator.SetBool("Right", false);
            } else if (_nextState.IsName("Base Layer.Run")) {
                _animator.SetBool("Run", false);
            } 

            // IsThrowing is true during a transition into Throw and cleared on the next transition
            // elsewhere; PlayThrow ignores requests while it is set.
            if (_nextState.IsName("Base Layer.Throw") ) {
                _animator.SetBool("Throw", false);
	            IsThrowing = true;
            } else if (IsThrowing) {
	            IsThrowing = false;
            }

            // SetJump flags a double jump when already in Jump. The stable-state branch has
            // cleared Jump by then, so Jump is set again here once the next transition starts.
            if (_doDoubleJump) {
                _doDoubleJump = false;
                _animator.SetBool("Jump", true);
            }

            // PlayRoll clears _isRollFinished, so OnRollEnd fires once, on the first transition
            // into a non-Roll state after the Roll bool is off.
            if (!_nextState.IsTag("Roll") && !_isRollFinished && !IsAnimatorRoll) {                
                OnRollEnd();
                _isRollFinished = true;
            }

            CharacterManager.Instance.chosenCharacter.transform.localPosition = Vector3.zero;
            CharacterManager.Instance.chosenCharacter.transform.localRotation = Quaternion.identity;
        }
    }

    void ClearParams() {
        IsAnimatorRoll = false;
        _animator.SetBool("Left", false);
        _animator.SetBool("Right", false);
        _animator.SetBool("Death", false);
        _animator.SetBool("Fly", false);
    }

    #region Public
    public void StopIdle() {
        _animator = GetComponentInChildren<Animator>();
        _animator.SetBool("Idle", false);

        _isIdle = false;

        CancelInvoke("StartIdleAnimation");
    }

    public void SetAttackZone(bool enable) {
        IsAttackZone = enable;
        _animator.SetBool("AttackZone", enable);
    }

    public void SpeedUp() {
        // Animator speed is normalised to MaxSpeed: 8.5 with a MaxSpeed of 17 gives 0.5.
        currentSpeed = PlayerMove.Instance.speed / GameManager.Instance.MaxSpeed;
        _animator.SetFloat("Speed", currentSpeed);    
    }

    void SetJump() {
        ClearParams();
        _animator.SetFloat("JumpType", jumpType);
        _animator.SetBool("Jump", true);

        // Checks whether Jump is already the current state, which marks this call as a second
        // jump.
        if (!_animator.IsInTransition(0)) {
            _state = _animator.GetCurrentAnimatorStateInfo(0);
            if (_state.IsTag("Jump")) {
                _doDoubleJump = true;
            }
        }        
    }

    public void PlayJump() {
        float chose = (float)WorldManager.Random.NextDouble();

        // Splits the draw into three nearly equal bands for JumpType 0, 0.5 and 1.
        if (chose > 0.666f) {
            jumpType = 0;
        } else if (chose > 0.333f) {
            jumpType = 0.5f;
        } else {
            jumpType = 1;
        }

        SetJump();
    }    

    public void PlaySalto() {
        jumpType = 1;
        SetJump();
    }

    public void PlayRoll() {
        ClearParams();
        _isRollFinished = false;        
        
        // RollType is always 0; setting IsAnimatorRoll also re-arms the roll-end check in
        // UpdateGameAnimator.
        _animator.SetInteger("RollType", 0);
        IsAnimatorRoll = true;
    }

    public void StopRoll() {

    }

    public void PlayLeft() {
        ClearParams();
        _animator.SetBool("Left", true);
    }

    public void PlayRight() {
        ClearParams();
        _animator.SetBool("Right", true);
    }

    public void PlayRun() {
        ClearParams();        
    }
	
	public void PlayThrow() {
		if (!IsThrowing) {
            _animator.SetBool("Throw", true);			
		}
	}
    
    public void Revive() {
        // Speed restarts at 0; the Run bool is cleared once the transition into Run begins.
        currentSpeed = 0;
        _animator.SetFloat("Speed", currentSpeed);
        _animator.SetBool("Run", true);
    }

    public void PlayHit() {
        _animator.SetBool("Hit", true);
    }

    public void PlayDeath() {
        // Clears other actions directly instead of through ClearParams; Death is cleared again
        // when its transition begins.
        _animator.SetBool("Roll", false);
        _animator.SetBool("Jump", false);
        _animator.SetBool("Run", false);
        _animator.SetBool("Death", true);
        _animator.SetBool("Hit", false);
    }

    public void PlayFly() {
        _animator.SetBool("Fly", true);        
    }
    
    public void SetJetpack(bool enable) {
        // Turning off clears only JetPackState, since JetPack is already cleared when its
        // transition starts.
        ClearParams();
        if (enable) {
            _animator.SetBool("JetPack", true);
        } else {
            _animator.SetBool("JetPackState", false);
        }
    }
    #endregion
}
