/*
 * Turns one chosen special skill on and off for the player character. Each call to Use passes the
 * new state to the handler for the chosen skill and then flips IsUsingSkill. For timed skills,
 * turning on also schedules another Use after the skill's duration, which switches the skill off
 * again. The handlers write the shared static CharacterState and drive the animator, the movement
 * component and the character manager.
 */
using UnityEngine;

public class CharacterSkills : MonoBehaviour {

    public enum ECharacterSkills {
        None,
        Immortal,
        BulletTime,
        DoubleJump,
        JetPack,
        CoinBurst,
    }

    public GameObject PlayerMagnet;
    public ParticleSystem JetWingsStartEffect;

    /// <summary>
    /// Static, so any code can read the active skill without a reference to this component; Start
    /// resets it to None, and every handler sets it back to None when switching off.
    /// </summary>
    public static ECharacterSkills CharacterState = ECharacterSkills.None;

    /// <summary>
    /// Use always toggles whichever skill is chosen at that moment, so changing it while a skill is
    /// on makes the next Use call the new skill's handler with false.
    /// </summary>
    private ECharacterSkills choosenSkill = ECharacterSkills.CoinBurst;
    public bool IsUsingSkill = false;

    public float TimeBulletTime = 1.0f;
    public float TimeCoinBurst = 3.0f;
    public float TimeImmortal = 5.0f;
    public float TimeJetPack = 5.0f;

    private MecanimController _animator;
    private PlayerMove _movement;

	void Start () {
        _animator = GetComponent<MecanimController>();
        _movement = GetComponent<PlayerMove>();
        CharacterState = ECharacterSkills.None;
	}
	
	void Update () {
	
	}

    /// <summary>
    /// Handlers receive !IsUsingSkill, the state being entered, because the flag flips only after
    /// the switch. Example with Immortal: when off, OnImmortal(true) runs and Use is scheduled 5 s
    /// later; then the flag becomes true and the glow resets. After 5 s, OnImmortal(false) runs and
    /// the flag returns to false. DoubleJump has no timer and stays on until Use is called again.
    /// </summary>
    public void Use() {
        switch (choosenSkill) {            
            case ECharacterSkills.BulletTime:
                OnBulletTime(!IsUsingSkill);
                if (!IsUsingSkill) {
                    Invoke("Use", TimeBulletTime);
                }
                break;
            case ECharacterSkills.CoinBurst:
                OnCoinBurst(!IsUsingSkill);
                if (!IsUsingSkill) {
                    Invoke("Use", TimeCoinBurst);
                }
                break;
            case ECharacterSkills.DoubleJump:
                OnDoubleJump(!IsUsingSkill);
                break;
            case ECharacterSkills.Immortal:
                OnImmortal(!IsUsingSkill);
                if (!IsUsingSkill) {
                    Invoke("Use", TimeImmortal);
                }
                break;
            case ECharacterSkills.JetPack:
                OnJetPack(!IsUsingSkill);
                if (!IsUsingSkill) {
                    Invoke("Use", TimeJetPack);
                }
                break;
        }

        // With None chosen no case matches, so only this flag toggles.
        IsUsingSkill = !IsUsingSkill;

        if (IsUsingSkill) {
            NGuiHud.Instance.SkillGlow.Reset();
        } else {
            // Switching off by hand before the timer expires cancels the pending Use, which would
            // otherwise turn the skill straight back on.
            CancelInvoke("Use");
        }
    }

    public void SetSkill(ECharacterSkills skill) {
        choosenSkill = skill;
    }

    void OnBulletTime(bool enable) {
        if (enable) {
            CharacterState = ECharacterSkills.BulletTime;
            // Changes only the animator speed, to a tenth of normal, not the global time scale.
            _animator.SetAnimationSpeed(0.1f);
        } else {            
            CharacterState = ECharacterSkills.None;
            _animator.SetAnimationSpeed(1.0f);
        }
    }

    /// <summary>
    /// Colliders go off when the burst starts and come back 1 s after it ends. Cancelling the
    /// pending SetCollidersOn on enable stops an earlier burst that ended less than 1 s ago from
    /// re-enabling colliders in the middle of this one.
    /// </summary>
    void OnCoinBurst(bool enable) {

        CharacterState = enable ? ECharacterSkills.CoinBurst : ECharacterSkills.None;

        _movement.SetMaxBoost(enable);        

        PlayerMagnet.SetActive(enable);
        CharacterManager.Instance.SetJetWings(enable);
        if (enable) {
            JetWingsStartEffect.Play();
            _movement.SetColliders(!enable);
            CancelInvoke("SetCollidersOn");
        } else {            
            Invoke("SetCollidersOn", 1.0f);
        }
    }

    void SetCollidersOn() {        
        _movement.SetColliders(true);
    }

    void OnDoubleJump(bool enable) {
        CharacterState = enable ? ECharacterSkills.DoubleJump : ECharacterSkills.None;
    }

    void OnImmortal(bool enable) {
        CharacterState = enable ? ECharacterSkills.Immortal : ECharacterSkills.None;

        if (enable) {
            // Immortality is granted through the power-up path but removed through a dedicated
            // call.
            CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.Immortality);
        } else {
            CharacterManager.Instance.RemoveImmortal();
        }
    }

    void OnJetPack(bool enable) {
        CharacterState = enable ? ECharacterSkills.JetPack : ECharacterSkills.None;
        
        _movement.UseJetPack(enable);
    }
}
