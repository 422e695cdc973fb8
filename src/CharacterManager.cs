/*
 * Keeps the player's run state and reacts to gameplay and world events: hearts, power-up timers,
 * weapon choice, the character model and its attached tools. Update counts down the magnet,
 * point-multiplier and immortality timers and undoes each effect when its timer reaches zero,
 * while LateUpdate adds score on a fixed interval as long as the game is running and the player is
 * alive. SetCharacter builds the chosen model under Model and finds its bones and weapon
 * containers by name suffix; most later calls depend on what it found and on chosenCharacter.name,
 * such as weapon switching, tool and trail attachment and menu cameras. Damage goes through
 * UpdateLife, then OnDeath, and ends in either Respawn (while immortal) or Finish (which sets
 * IsDead). The World On Events methods are called at the first and later segments of each world
 * type and switch CharacterController input flags and the SmoothFollow camera target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// An empty AddComponentMenu path keeps this component out of Unity's Add Component menu.
/// </summary>
[AddComponentMenu("")]

public class CharacterManager : SingletonBehaviour<CharacterManager>
{
    /// <summary>
    /// Current hearts. UpdateLife keeps this between 0 and MaxLife, OnRunStart refills it to
    /// MaxLife, and Revive sets it directly.
    /// </summary>
    public int Life = 5;
    /// <summary>
    /// OnRunStart recomputes this from BaseMaxLife, MaxLifePerLevel and the saved energy upgrade
    /// level, so the value set in the inspector only lasts until the first run starts.
    /// </summary>
    public int MaxLife = 5;
    public int BaseMaxLife = 2;
    public int MaxLifePerLevel = 1;
    /// <summary>
    /// Reads the table row chosen by ChosenWeapon, so it changes as soon as ChosenWeapon changes.
    /// </summary>
    public int Damage { get { return _weaponStats[ChosenWeapon].Damage; } }
    /// <summary>
    /// Number of immortality power-ups the player can still use. OnRunStart loads it from
    /// UserData.upgradeLevel_immortal, and each use takes one away and saves the new value back to
    /// that same field.
    /// </summary>
    public int ImmortalityNumber = 100;
    public float BaseMultiplierTime = 5f;
    public float BaseMultiplierPerLevel = 1.5f;
    public int WeaponScoreMultiplier { get { return _weaponStats[ChosenWeapon].ScoreMulitplier; } }
    /// <summary>
    /// OnRunStart sets this to BaseMultiplierTime + BaseMultiplierPerLevel * level. It is the
    /// length of the double-points window and also the length of the shield from ActivateShield.
    /// </summary>
    public float MultiplierTime = 10f;
    public float ImmortalTime = 10f;

    /// <summary>
    /// One row per weapon, indexed by ChosenWeapon. There are twelve rows, so valid indices run
    /// from 0 to 11. The same index also picks the weapon child under the hand containers and the
    /// child under ShootParticlesParent.
    /// </summary>
    WeaponStats[] _weaponStats = new WeaponStats[] { 
        new WeaponStats(){Speed = 1, MaxAmmo = 1, ReloadTime = 1, Damage = 1, CritChance = 0.05f, ScoreMulitplier = 1},
        new WeaponStats(){Speed = 2, MaxAmmo = 2, ReloadTime = 1, Damage = 1, CritChance = 0.1f, ScoreMulitplier = 1},
        new WeaponStats(){Speed = 2, MaxAmmo = 2, ReloadTime = 1, Damage = 2, CritChance = 0.15f, ScoreMulitplier = 1},
        new WeaponStats(){Speed = 2, MaxAmmo = 2, ReloadTime = 2, Damage = 2, CritChance = 0.2f, ScoreMulitplier = 1},
        new WeaponStats(){Speed = 2, MaxAmmo = 2, ReloadTime = 2, Damage = 3, CritChance = 0.2f, ScoreMulitplier = 1},
        new WeaponStats(){Speed = 3, MaxAmmo = 2, ReloadTime = 2, Damage = 3, CritChance = 0.25f, ScoreMulitplier = 1},
        new WeaponStats(){Speed = 3, MaxAmmo = 2, ReloadTime = 3, Damage = 4, CritChance = 0.25f, ScoreMulitplier = 1},
        new WeaponStats(){Speed = 3, MaxAmmo = 3, ReloadTime = 3, Damage = 4, CritChance = 0.25f, ScoreMulitplier = 1},
        new WeaponStats(){Speed = 3, MaxAmmo = 3, ReloadTime = 3, Damage = 4, CritChance = 0.3f, ScoreMulitplier = 1},
        new WeaponStats(){Speed = 4, MaxAmmo = 4, ReloadTime = 3, Damage = 3, CritChance = 0.35f, ScoreMulitplier = 1},
        new WeaponStats(){Speed = 4, MaxAmmo = 4, ReloadTime = 3, Damage = 4, CritChance = 0.4f, ScoreMulitplier = 1},
        new WeaponStats(){Speed = 4, MaxAmmo = 4, ReloadTime = 4, Damage = 4, CritChance = 0.5f, ScoreMulitplier = 1}
    };

    /// <summary>
    /// The full stats row for the current weapon. SwitchWeapon pushes the row for the new index to
    /// AttackSystem itself.
    /// </summary>
    public WeaponStats WeaponStats { get { return _weaponStats[ChosenWeapon]; } }

    public PlayerAttack AttackSystem;

    public GameObject[] characters;
    public GameObject Ufo;
    public GameObject SpaceUfo;
    public GameObject Model;

    public Transform UfoTrail;
    public Transform SpaceUfoTrail;
    public CameraTargets Cameras;

    public GameObject chosenCharacter;



    public GameObject Magnet;

    /// <summary>
    /// Seconds of magnet left. Update counts it down and hides Magnet when it reaches zero or
    /// below, and AddPowerUp only starts a new magnet when this is zero or below.
    /// </summary>
    public float MagnetTimer = 0.0f;

    public Transform JetPackParent;
    public Transform JetPackTool;
    public ParticleSystem[] jetPackParticle;

    public Transform JetWingsTool;
    public ParticleSystem[] JetWingsParticle;

    public Transform MotorTool;

    public ParticleSystem SmashParticle;


    public GameObject ShootParticlesParent;
    public GameObject WeaponShootEffect;

    /// <summary>
    /// The tool that HideTool and ShowTool act on. It stays null until SetJetPack, SetJetWings or
    /// SetTools assigns it, so until then ShowTool and HideTool do nothing.
    /// </summary>
    private Transform chosenTool;
    private Vector3 chosenToolPosition;
    private Quaternion chosenToolRotation;

    public int activeCharacter = 0;

    public Upgrades CharacterUpgrades;

    /// <summary>
    /// Seconds of double points left. When Update brings it to zero or below, it puts
    /// PointMultiplier back to 1.
    /// </summary>
    private float _MultiplierTimer = 0;

    public float _ImmortalTimer;

    PlayerMove CharacterMovment;


    private MecanimController _animatorController;

    //fire effects
    public GameObject TrailLeft;
    public GameObject TrailRigt;
    public ParticleSystem FireLeft;
    public ParticleSystem FireRight;

    public ParticleSystem Dust;

    public GameObject CollectEffectPrefab;
    /// <summary>
    /// Built in Awake as a cache of three CollectEffectPrefab instances that OnCollect reuses.
    /// </summary>
    private ObjectCache CollectEffectsPool;


    public ParticleSystem Energy;
    public ParticleSystem LifeUp;

    public ParticleSystem DieEffect;
    public ParticleSystem ImmportalParticles;

    public ParticleSystem ChangeLineParticleLeft;
    public ParticleSystem ChangeLineParticleRight;

    public ParticleSystem LandingParticles;
    public ParticleSystem HitParticles;

    public ParticleSystem JetWingsParticles;

    public ParticleSystem SwipeDownParticles;

    public ParticleSystem JumpParticles;
    public ParticleSystem CharacterSpawnParticles;

    public GameObject SacredGroundEffectPrefab;

    /// <summary>
    /// Set and cleared by SetImmortal and RemoveImmortal. OnDeath reads it to choose between
    /// Respawn and Finish.
    /// </summary>
    public bool IsImmortal = false;
    public bool canDestroyObstacles = false;

    /// <summary>
    /// Set only by Finish. Once true, it stops LateUpdate scoring and turns OnDeath and
    /// ReloadMainWeapon into no-ops.
    /// </summary>
    public bool IsDead = false;

    public CharacterSkills _skills;

    public CharacterSkills.ECharacterSkills ChosenSkill;

    public UfoController UfoEvent;

    public Transform MaleVikingWeaponsLeft;
    public Transform MaleVikingWeaponsRight;

    /// <summary>
    /// Index of the current weapon. It must hold the old index while SwitchWeapon runs, because
    /// SwitchWeapon uses it to deactivate the weapon that was showing.
    /// </summary>
    public int ChosenWeapon;

    public Transform FemaleVikingWeaponsLeft;
    public Transform FemaleVikingWeaponsRight;

    #region Unity methods

    /// <summary>
    /// _skills must be fetched before SetSkill runs, because SetSkill calls into it straight away.
    /// </summary>
    void Awake()
    {
        _skills = GetComponent<CharacterSkills>();

        _animatorController = GetComponent<MecanimController>();

        CollectEffectsPool = new ObjectCache(CollectEffectPrefab, 3);

        SetSkill(ChosenSkill);

    }

    /// <summary>
    /// Takes an instance from the pool and moves it to the prefab's parent and local position.
    /// Calling Stop and then Play restarts the effect from the beginning, even if this instance was
    /// still playing.
    /// </summary>
    public void OnCollect()
    {
        ParticleSystem effectSys = CollectEffectsPool.GetFirstElement().GetComponent<ParticleSystem>();
        effectSys.gameObject.SetActive(true);
        effectSys.transform.parent = CollectEffectPrefab.transform.parent;
        effectSys.transform.localPosition = CollectEffectPrefab.transform.localPosition;

        effectSys.Stop();
        effectSys.Play();

    }

    // Use this for initialization
    void Start()
    {
        // The PlayerMove singleton is cached here. Methods such as ShowTool, MoveDown and Respawn
        // use CharacterMovment, so they depend on Start having run.
        CharacterMovment = PlayerMove.Instance;

        SetImmortalEffects(false);

        // Starts in menu mode with all input off. This reads chosenCharacter.name, so
        // chosenCharacter must already be set when Start runs.
        OnMenu(true);

        NGuiHud.Instance.SetHearts(this.Life);
    }

    /// <summary>
    /// Countdown until the next NGuiHud.AddPoints call in LateUpdate, refilled to AddPointTime
    /// after each call.
    /// </summary>
    public float _addPointTimer;
    public float AddPointTime = 0.1f;

    void Update()
    {
        // Each power-up timer below works the same way: it counts down only while positive and
        // undoes its effect on the frame it crosses zero.
        if (MagnetTimer > 0)
        {
            MagnetTimer -= Time.deltaTime;
            if (MagnetTimer <= 0)
            {
                Magnet.SetActive(false);
            }
        }

        // Restores the plain multiplier label without the +2 that the DoublePoints power-up adds.
        if (_MultiplierTimer > 0)
        {
            _MultiplierTimer -= Time.deltaTime;
            if (_MultiplierTimer <= 0)
            {
                GameManager.Instance.PointMultiplier = 1;
                NGuiHud.Instance.MultiplierLabel.text = "x" + NGuiHud.AchievementsMultiplier;
            }
        }

        // RemoveImmortal sets the timer to exactly 0, so this branch does not run again until
        // SetImmortal refills the timer.
        if (_ImmortalTimer > 0)
        {
            _ImmortalTimer -= Time.deltaTime;
            if (_ImmortalTimer <= 0)
            {
                RemoveImmortal();
            }
        }
    }

    void LateUpdate()
    {

        // Scoring stops while the player is dead and in any game state other than Run.
        if (IsDead || GameManager.Instance.State != GameManager.EGameState.Run) return;

        // On the frame that adds a point the timer is refilled but not counted down. With
        // AddPointTime 0.1 and 0.03-second frames, the timer goes 0.1, 0.07, 0.04, 0.01, -0.02,
        // and the fifth frame adds the point, so one point lands every 0.15 seconds.
        if (_addPointTimer > 0)
        {
            _addPointTimer -= Time.deltaTime;
            return;
        }

        NGuiHud.AddPoints();

        _addPointTimer = AddPointTime;
    }


    #endregion

    /// <summary>
    /// Rebuilds the player model from MenuCharacters.chosenPrefab when one is set, and finds its
    /// grenade origin, weapon containers and shoot particles by the suffix of each object's name.
    /// When no prefab is set, it keeps whatever model is already under Model.
    /// </summary>
    public void SetCharacter()
    {
        if (MenuCharacters.chosenPrefab != null)
        {
            // DestroyImmediate removes the child at once, so childCount goes down each time
            // through the loop. A deferred Destroy would leave childCount unchanged until later,
            // and this loop would never end.
            while (Model.transform.childCount > 0)
                GameObject.DestroyImmediate(Model.transform.GetChild(0).gameObject);

            chosenCharacter = Instantiate(MenuCharacters.chosenPrefab) as GameObject;
            // Instantiate adds a clone suffix to the name. Putting the prefab name back lets the
            // later checks for "Male" match.
            chosenCharacter.name = MenuCharacters.chosenPrefab.name;
            chosenCharacter.transform.parent = Model.transform;
            chosenCharacter.transform.localPosition = Vector3.zero;
            chosenCharacter.transform.localRotation = Quaternion.identity;
            chosenCharacter.transform.localScale = new Vector3(1f, 1f, 1f);
            chosenCharacter.GetComponentInChildren<SkinnedMeshRenderer>().gameObject.layer = LayerMask.NameToLayer("Character");

            // GetComponentsInChildren includes the root and goes through every descendant. Only
            // the first match is used as the grenade origin.
            var grenadeOrigins = chosenCharacter.GetComponentsInChildren<Transform>()
                .Where(t => t.gameObject.name.EndsWith("Grenade")).Select(j => j.gameObject).ToArray();

            if (grenadeOrigins.Length > 0)
            {
                AttackSystem.GrenadeOrigin = grenadeOrigins[0].transform;
            }

            grenadeOrigins = chosenCharacter.GetComponentsInChildren<Transform>()
                .Where(t => t.gameObject.name.EndsWith("WeaponHandler")).Select(j => j.gameObject).ToArray();

            // For "Male" only the first WeaponHandler's "weapons" child is used, as the right
            // hand. For any other name the first handler is taken as the right hand and the second
            // as the left.
            if (grenadeOrigins.Length > 0)
            {
                if (chosenCharacter.name == "Male")
                {
                    MaleVikingWeaponsRight = grenadeOrigins[0].transform.FindChild("weapons");
                }
                else
                {
                    FemaleVikingWeaponsRight = grenadeOrigins[0].transform.FindChild("weapons");
                    FemaleVikingWeaponsLeft = grenadeOrigins[1].transform.FindChild("weapons");
                }
            }


            // Every weapon is hidden first, so that SwitchWeapon below leaves exactly the chosen
            // one active in each hand.
            if (chosenCharacter.name == "Male")
            {
                foreach (Transform t in MaleVikingWeaponsRight)
                {
                    t.gameObject.SetActive(false);
                }


                // For the male model, an index that is too large is reset to 0. For example, with
                // 10 weapon children a saved ChosenWeapon of 11 becomes 0.
                if (ChosenWeapon >= MaleVikingWeaponsRight.childCount)
                {
                    ChosenWeapon = 0;
                }

                SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuMale);

            }
            else
            {
                foreach (Transform t in FemaleVikingWeaponsRight)
                {
                    t.gameObject.SetActive(false);
                }
                foreach (Transform t in FemaleVikingWeaponsLeft)
                {
                    t.gameObject.SetActive(false);
                }

                SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuFemale);
            }

            // ShootParticlesParent must be set before SwitchWeapon runs, because SwitchWeapon
            // reads a child of it by index.
            grenadeOrigins = chosenCharacter.GetComponentsInChildren<Transform>()
                .Where(t => t.gameObject.name.EndsWith("ShootParticles")).Select(j => j.gameObject).ToArray();

            if (grenadeOrigins.Length > 0)
            {
                ShootParticlesParent = grenadeOrigins[0];
                WeaponShootEffect = ShootParticlesParent.transform.GetChild(ChosenWeapon).gameObject;
            }

            // The animator is told about the new model first. Then the weapon is applied, and then
            // AttackSystem is given the new character.
            GetComponent<MecanimController>().OnCharacterSwitch();

            SwitchWeapon(ChosenWeapon);

            AttackSystem.UpdateCharacterInfo(chosenCharacter);

            CharacterSpawnParticles.Play();
        }
        else
        {
            // With no prefab chosen, the first existing child of Model becomes the character, and
            // the weapon and bone lookups above are skipped.
            chosenCharacter = Model.transform.GetChild(0).gameObject;
        }

        // Every MeshRenderer under the character, weapons included, is moved onto the "Swiatlo"
        // layer.
        var renderers = chosenCharacter.GetComponentsInChildren<MeshRenderer>();

        foreach (var r in renderers)
        {
            r.gameObject.layer = LayerMask.NameToLayer("Swiatlo");
        }

    }

    /// <summary>
    /// ShowCharacter and HideCharacter toggle only the renderer of the characters entry at id, not
    /// the whole GameObject.
    /// </summary>
    void ShowCharacter(int id)
    {
        characters[id].renderer.enabled = true;

    }

    void HideCharacter(int id)
    {
        characters[id].renderer.enabled = false;

    }

    /// <summary>
    /// Steps one weapon forward without going past the last child. SwitchWeapon is called before
    /// ChosenWeapon is updated, because it hides the weapon at the old index.
    /// </summary>
    public void OnNextWeapon()
    {

        if (chosenCharacter.name == "Male")
        {
            // With 5 weapons and ChosenWeapon 3, the new index is 4. Pressing again gives Clamp(5,
            // 0, 4) = 4, so SwitchWeapon hides weapon 4 and shows it again, and it stays visible.
            var newWeapon = Mathf.Clamp(ChosenWeapon + 1, 0, MaleVikingWeaponsRight.childCount - 1);
            SwitchWeapon(newWeapon);
            ChosenWeapon = newWeapon;
        }
        else
        {
            var newWeapon = Mathf.Clamp(ChosenWeapon + 1, 0, FemaleVikingWeaponsRight.childCount - 1);
            SwitchWeapon(newWeapon);
            ChosenWeapon = newWeapon;
        }

    }

    /// <summary>
    /// Steps back one weapon, stopping at 0. As in OnNextWeapon, ChosenWeapon is changed only after
    /// SwitchWeapon has used it as the old index.
    /// </summary>
    public void OnPrevWeapon()
    {
        if (chosenCharacter.name == "Male")
        {
            var newWeapon = ChosenWeapon > 0 ? ChosenWeapon - 1 : 0;
            SwitchWeapon(newWeapon);
            ChosenWeapon = newWeapon;
        }
        else
        {
            var newWeapon = ChosenWeapon > 0 ? ChosenWeapon - 1 : 0;
            SwitchWeapon(newWeapon);
            ChosenWeapon = newWeapon;
        }



    }


    /// <summary>
    /// Shows the weapon at index in place of the one at ChosenWeapon, in one hand for the male
    /// model and in both hands otherwise. It does not change ChosenWeapon, so callers set that
    /// afterwards.
    /// </summary>
    public void SwitchWeapon(int index)
    {
        if (chosenCharacter.name == "Male")
        {
            // If index equals ChosenWeapon, this hides the weapon and the next lines show it
            // again, so the end state is still one visible weapon.
            MaleVikingWeaponsRight.GetChild(ChosenWeapon).gameObject.SetActive(false);
            var newItem = MaleVikingWeaponsRight.GetChild(index).gameObject;
            newItem.SetActive(true);

        }
        else
        {
            FemaleVikingWeaponsRight.GetChild(ChosenWeapon).gameObject.SetActive(false);
            var newItem = FemaleVikingWeaponsRight.GetChild(index).gameObject;
            newItem.SetActive(true);


            FemaleVikingWeaponsLeft.GetChild(ChosenWeapon).gameObject.SetActive(false);
            newItem = FemaleVikingWeaponsLeft.GetChild(index).gameObject;
            newItem.SetActive(true);

        }

        // AttackSystem receives the table row for the new index, and the shoot effect follows the
        // same index.
        AttackSystem.SetMainWeaponStats(_weaponStats[index]);
        WeaponShootEffect = ShootParticlesParent.transform.GetChild(index).gameObject;
    }

    /// <summary>
    /// A non-removing call adds one heart up to MaxLife; a removing call takes one away down to 0
    /// and also plays the HUD hit feedback. For example, Life 1 with remove true gives 0, OnDeath
    /// runs and the method returns false. Life 3 at MaxLife 3 with remove false stays at 3 and
    /// returns true.
    /// </summary>
    public bool UpdateLife(bool remove, Transform heart = null)
    {
        if (remove == false)
        {
            Life = Mathf.Min(Life + 1, this.MaxLife);
            NGuiHud.Instance.SetHearts(Life);

        }
        else
        {

            Life = Mathf.Max(Life - 1, 0);
            NGuiHud.Instance.SetHearts(Life);

            NGuiHud.Instance.OnHit();

        }
        // The return value is true while at least one heart is left.
        var noLifeLeft = Life == 0 ? true : false;

        if (noLifeLeft)
        {
            OnDeath();
        }

        return !noLifeLeft;

    }

    /// <summary>
    /// The IsDead guard makes repeat calls after Finish do nothing, but the Respawn branch does not
    /// set IsDead.
    /// </summary>
    public void OnDeath()
    {

        if (IsDead) return;

        Audio.Instance.AHitSound.Play();

        // An immortal player respawns instead of ending the run, and Respawn removes the
        // immortality that saved them.
        if (IsImmortal)
        {
            Respawn();
        }
        else
        {
            Finish();
        }

    }

    #region Methods

    #region Movment methods

    /// <summary>
    /// The coroutine is started by name so that StopPlayerUp can stop it. StopCoroutine with a
    /// string only stops coroutines that were started with a string.
    /// </summary>
    public void MovePlayerUp()
    {
        StartCoroutine("PlayerUp");
    }
    /// <summary>
    /// Lifts the player 20 units per second, one step per frame, until StopPlayerUp is called.
    /// </summary>
    IEnumerator PlayerUp()
    {
        while (true)
        {
            this.transform.position += Vector3.up * 20f * Time.deltaTime;
            yield return 0;
        }

    }

    public void StopPlayerUp()
    {
        StopCoroutine("PlayerUp");
    }

    #endregion
    #region Popwer up methods

    /// <summary>
    /// Applies a collected power-up. Each case starts the HUD timer only when its own timer is not
    /// already running.
    /// </summary>
    public void AddPowerUp(CollectableManager.PowerUpType powerUp)
    {

        switch (powerUp)
        {
            case CollectableManager.PowerUpType.BonusLevel:
                {

                    if (this.MagnetTimer <= 0)
                    {

                        NGuiHud.Instance.SetPowerUpTimer(powerUp, GameManager.Instance.BonusLevelTime);
                    }

                    break;
                }
            case CollectableManager.PowerUpType.Magnet:
                {

                    // A magnet picked up while one is active changes nothing; the running magnet
                    // is not extended.
                    if (this.MagnetTimer <= 0)
                    {

                        NGuiHud.Instance.SetPowerUpTimer(powerUp, GameManager.Instance.BonusLevelTime);
                        this.MagnetTimer = GameManager.Instance.BonusLevelTime;
                        this.Magnet.SetActive(true);
                    }
                }
                break;
            case CollectableManager.PowerUpType.DoublePoints:
                {

                    // Collecting this again while it runs resets _MultiplierTimer to the full
                    // MultiplierTime, but the HUD timer is not restarted.
                    if (this._MultiplierTimer <= 0)
                    {

                        NGuiHud.Instance.SetPowerUpTimer(powerUp, this.MultiplierTime);

                    }
                    this._MultiplierTimer = this.MultiplierTime;
                    GameManager.Instance.PointMultiplier = 2;

                    NGuiHud.Instance.MultiplierLabel.text = "x" + (NGuiHud.AchievementsMultiplier + 2);

                    break;
                }
            case CollectableManager.PowerUpType.Immortality:
                {
                    // Each use takes one from the stock and saves the new count at once. With no
                    // stock left, the pickup does nothing at all, not even the sound.
                    if (this.ImmortalityNumber > 0)
                    {
                        Audio.Instance.DoubleTap.Play();

                        if (this._ImmortalTimer <= 0)
                        {
                            NGuiHud.Instance.SetPowerUpTimer(powerUp, this.ImmortalTime);
                        }

                        this.ImmortalityNumber--;
                        UserData.upgradeLevel_immortal = this.ImmortalityNumber;
                        UserData.Save();

                        SetImmortal();
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Refills _ImmortalTimer even if immortality is already running, so another pickup restarts
    /// the full ImmortalTime.
    /// </summary>
    public void SetImmortal()
    {
        SetImmortalEffects(true);

        this._ImmortalTimer = this.ImmortalTime; //update time


        IsImmortal = true;

    }

    /// <summary>
    /// Called by Update when the timer runs out, and by Respawn after an immortal death.
    /// </summary>
    public void RemoveImmortal()
    {
        IsImmortal = false;

        SetImmortalEffects(false);


        this._ImmortalTimer = 0;

    }

    void SetImmortalEffects(bool enable)
    {
    }

    #endregion

    public void PlayRespawnEffect()
    {
    }

    public void StartUfo()
    {

    }

    public bool IsUfoPlaying()
    {
        bool result = false;

        return result;
    }

    /// <summary>
    /// Moves Model back under the Ufo's parent with no rotation, then hides the Ufo and stops its
    /// landing sound.
    /// </summary>
    public void ResetModel()
    {
        Model.transform.parent = Ufo.transform.parent;


        // With animations on, the model sits at the origin of that parent. Otherwise it is raised
        // 0.2 with a jet pack or 0.4 without one.
        if (WorldManager.Instance.DisableAnimations == false)
        {
            Model.transform.localPosition = Vector3.zero;
        }
        else
        {
            if (SingletonBehaviour<PlayerMove>.instance.isJetPack)
            {
                Model.transform.localPosition = new Vector3(0.0f, 0.2f, 0.0f);
            }else
            {
                Model.transform.localPosition = new Vector3(0.0f, 0.4f, 0.0f);
            }
        }



        Model.transform.localRotation = Quaternion.identity;

        Ufo.SetActive(false);


        Audio.Instance.UfoLandingSound.Stop();


    }

    public void HideTool()
    {
        if (chosenTool != null)
            chosenTool.gameObject.SetActive(false);
    }

    /// <summary>
    /// SetTools may swap chosenTool, and the stored position and rotation are then applied to the
    /// tool it chose.
    /// </summary>
    public void ShowTool()
    {

        if (chosenTool != null)
        {
            chosenTool.gameObject.SetActive(true);
            SetTools();
            chosenTool.localPosition = chosenToolPosition;
            chosenTool.localRotation = chosenToolRotation;
        }
    }

    /// <summary>
    /// Chooses the jet pack when PlayerMove reports a jet pack, otherwise the motor when animations
    /// are disabled, and otherwise hides both while leaving chosenTool as it was.
    /// </summary>
    private void SetTools()
    {

        if (CharacterMovment.isJetPack)
        {
            JetPackTool.gameObject.SetActive(true);
            MotorTool.gameObject.SetActive(false);

            //set parent
            JetPackTool.parent = chosenCharacter.GetComponentsInChildren<Transform>()
            .Where(t => t.gameObject.name.EndsWith("Spine2")).Select(j => j.transform).ToArray()[0];

            // The jet pack is attached to the first bone whose name ends in "Spine2".
            chosenTool = JetPackTool;
        }
        else
         if (WorldManager.Instance.DisableAnimations == true)
        {
            JetPackTool.gameObject.SetActive(false);
            MotorTool.gameObject.SetActive(true);

            // The motor is attached to the character root rather than to a bone.
            MotorTool.parent = chosenCharacter.transform;

            chosenTool = MotorTool;
        }
        else
        {
            JetPackTool.gameObject.SetActive(false);
            MotorTool.gameObject.SetActive(false);
        }




    }

    /// <summary>
    /// The jet pack is attached to the current character's Spine2 bone on every call, because
    /// SetCharacter can replace the model. It becomes chosenTool even when it is being disabled.
    /// </summary>
    public void SetJetPack(bool enable)
    {
        JetPackTool.gameObject.SetActive(enable);

        //set parent
        JetPackTool.parent = chosenCharacter.GetComponentsInChildren<Transform>()
            .Where(t => t.gameObject.name.EndsWith("Spine2")).Select(j => j.transform).ToArray()[0];

        chosenTool = JetPackTool;

        foreach (var p in jetPackParticle)
        {
            p.gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// Does the same as SetJetPack for the jet wings: it attaches them to the Spine2 bone, makes
    /// them the chosen tool and turns their particles on or off.
    /// </summary>
    public void SetJetWings(bool enable)
    {
        JetWingsTool.gameObject.SetActive(enable);

        //set parent
        JetWingsTool.parent = chosenCharacter.GetComponentsInChildren<Transform>()
            .Where(t => t.gameObject.name.EndsWith("Spine2")).Select(j => j.transform).ToArray()[0];

        chosenTool = JetWingsTool;

        foreach (var p in JetWingsParticle)
        {
            p.gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// The death sound always plays. The blood effect plays only when UserData.IsBlood is set.
    /// </summary>
    public void PlayOnDie()
    {

        Audio.Instance.DeathAudio.Play();

        if (UserData.IsBlood)
        {
            DieEffect.Play();
        }
    }

    void SpawneDeathParticle()
    {
    }

    #region On events

    /// <summary>
    /// Recomputes run stats from the saved upgrade levels. With BaseMaxLife 2, MaxLifePerLevel 1
    /// and energy level 3, MaxLife and Life become 5. With multiplier level 2, MultiplierTime
    /// becomes 5 + 1.5 * 2 = 8 seconds.
    /// </summary>
    public void OnRunStart()
    {
        this.MaxLife = this.BaseMaxLife + MaxLifePerLevel * UserData.upgradeLevel_energy;
        this.MultiplierTime = this.BaseMultiplierTime + BaseMultiplierPerLevel * UserData.upgradeLevel_multiplier;
        this.ImmortalityNumber = UserData.upgradeLevel_immortal;
        Life = MaxLife;

        // The foot trails are attached to the ankle bones of the current model, so this has to run
        // after SetCharacter. If a bone is not found, that trail keeps its old parent.
        var trails = chosenCharacter.GetComponentsInChildren<Transform>()
            .Where(t => t.gameObject.name.EndsWith("LLegAnkle")).Select(j => j.gameObject).ToArray();

        if (trails.Length > 0)
        {
            TrailLeft.transform.parent = trails[0].transform;
            TrailLeft.transform.localPosition = Vector3.zero;
        }

        trails = chosenCharacter.GetComponentsInChildren<Transform>()
        .Where(t => t.gameObject.name.EndsWith("RLegAnkle")).Select(j => j.gameObject).ToArray();

        if (trails.Length > 0)
        {
            TrailRigt.transform.parent = trails[0].transform;
            TrailRigt.transform.localPosition = Vector3.zero;
        }
    }

    #endregion

    #region Respawn

    /// <summary>
    /// Plays the respawn particles, hands the respawn itself to PlayerMove, and then ends
    /// immortality.
    /// </summary>
    public void Respawn()
    {
        this.ImmportalParticles.gameObject.SetActive(true);

        PlayRespawnEffect();
        this.ImmportalParticles.Play();

        this.CharacterMovment.Respawn();


        RemoveImmortal();
    }

    /// <summary>
    /// Hearts are set to 2 plus the energy level, without reading MaxLife. For example, energy
    /// level 3 gives 5.
    /// </summary>
    public void Revive()
    {
        this.CharacterMovment.Revive();

        this.CharacterSpawnParticles.Play();

        Life = 2 + UserData.upgradeLevel_energy;

        NGuiHud.Instance.SetHearts(Life);
    }

    #endregion

    #region End methods

    /// <summary>
    /// IsDead is set here, and that is what stops scoring and any further OnDeath handling.
    /// </summary>
    public void Finish()
    {
        this.CharacterMovment.Restart();

        IsDead = true;

        Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.Deadth);
    }


    #endregion

    #region Skills

    /// <summary>
    /// These methods call _skills.Use both to start a skill and, while IsUsingSkill is true, to
    /// stop it. OnSkillUse only starts a skill and SkillOf only stops one.
    /// </summary>
    public void OnSkillUse()
    {
        if (!_skills.IsUsingSkill)
        {
            _skills.Use();
        }
    }

    public void SkillOf()
    {
        if (_skills.IsUsingSkill)
        {
            _skills.Use();
        }
    }

    /// <summary>
    /// Any running skill is stopped before the skill is swapped, so the old one does not keep
    /// running after the change.
    /// </summary>
    public void SetSkill(CharacterSkills.ECharacterSkills skill)
    {
        if (_skills.IsUsingSkill)
        {
            _skills.Use();
        }
        _skills.SetSkill(skill);
        ChosenSkill = skill;
    }

    #endregion

    #region World On Events

    /// <summary>
    /// Gets triggered when start is triggered on a standard world
    /// </summary>
    public void OnStandardWorld(bool firstSegment)
    {
        // Input and the standard camera are set only on the first segment. The tutorial starts
        // only if it has not been finished before.
        if (firstSegment)
        {
            CharacterController.Instance.HMoveEnabled = true;
            CharacterController.Instance.VMoveEnabled = true;
            CharacterController.Instance.AccelerometrEnabled = false;
            CharacterController.Instance.SkillEnabled = true;

            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);

            if (!TutorialController.IsDone)
            {
                TutorialController.Instance.StartTutorial();
            }
        }

    }


    /// <summary>
    /// On the first segment the world is reversed and skills are stopped and turned off. On later
    /// segments movement is locked, the UFO camera is set, the UFO tutorial is shown once, and the
    /// UFO event starts.
    /// </summary>
    public void OnUfoWorld(bool firstSegment)
    {
        if (firstSegment)
        {
            WorldManager.Instance.SetReverWorld(true);

            if (_skills.IsUsingSkill)
            {
                _skills.Use();
            }

            CharacterController.Instance.AccelerometrEnabled = false;
            CharacterController.Instance.SkillEnabled = false;
        }
        else
        {
            CharacterController.Instance.HMoveEnabled = false;
            CharacterController.Instance.VMoveEnabled = false;

            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Ufo);

            // Setting the flag to 1 after showing the tutorial makes sure it appears only once.
            if (UserData.UfoTutorialDone == 0)
            {
                NGuiHud.Instance.OnUfoTutorial();

                UserData.UfoTutorialDone = 1;
            }

            UfoEvent.StartUfo();
        }
    }

    /// <summary>
    /// Only the last segment restores movement, skills, the standard camera and the normal world
    /// direction, and ends the UFO event.
    /// </summary>
    public void OnUfoWorldEnd(bool lastSegment)
    {
        if (lastSegment)
        {
            UfoEvent.OnUfoEnd();

            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);

            CharacterController.Instance.HMoveEnabled = true;
            CharacterController.Instance.VMoveEnabled = true;
            CharacterController.Instance.SkillEnabled = true;

            WorldManager.Instance.SetReverWorld(false);
        }
    }

    /// <summary>
    /// Only the last segment of a shooting field restores movement, skills and the standard camera,
    /// and tells TargetDetector the section is over.
    /// </summary>
    public void OnShootingFieldEnd(bool lastSegment)
    {
        if (lastSegment)
        {
            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);

            CharacterController.Instance.HMoveEnabled = true;
            CharacterController.Instance.VMoveEnabled = true;
            CharacterController.Instance.SkillEnabled = true;

            TargetDetector.Instance.OnDetecorEnd();
        }
    }

    /// <summary>
    /// Gets triggered when end is triggered on a balance world
    /// </summary>
    public void OnBalanceWorldEnd(bool lastSegment)
    {
        // The last segment does nothing here. Earlier segments turn movement and skills back on
        // and turn the accelerometer off.
        if (lastSegment)
        {
        }
        else
        {
            CharacterController.Instance.HMoveEnabled = true;
            CharacterController.Instance.VMoveEnabled = true;
            CharacterController.Instance.AccelerometrEnabled = false;
            CharacterController.Instance.SkillEnabled = true;
        }
    }

    /// <summary>
    /// On the first segment skills are stopped and turned off. On later segments only vertical
    /// movement is allowed, the accelerometer is off and the camera moves to the side view.
    /// </summary>
    public void OnPlatformWorld(bool firstSegment)
    {
        if (firstSegment)
        {


            CharacterController.Instance.SkillEnabled = false;


            if (_skills.IsUsingSkill)
            {
                _skills.Use();
            }
        }
        else
        {
            CharacterController.Instance.HMoveEnabled = false;
            CharacterController.Instance.VMoveEnabled = true;
            CharacterController.Instance.AccelerometrEnabled = false;

            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Side);

        }
    }

    /// <summary>
    /// Gets triggered when end is triggered on a platform world
    /// </summary>
    public void OnPlatformWorldEnd(bool lastSegment)
    {
        if (lastSegment)
        {
            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
        }
    }

    /// <summary>
    /// On the first segment skills are stopped and the balance tutorial is shown once. On later
    /// segments the player steers with the accelerometer only, with both move directions off.
    /// </summary>
    public void OnBalanceWorld(bool firstSegment)
    {
        if (firstSegment)
        {
            CharacterController.Instance.SkillEnabled = false;


            if (_skills.IsUsingSkill)
            {
                _skills.Use();
            }


            if (UserData.BalanceTutorialDone == 0)
            {
                NGuiHud.Instance.OnBalanceTutorial();

                UserData.BalanceTutorialDone = 1;
            }
        }
        else
        {
            CharacterController.Instance.HMoveEnabled = false;
            CharacterController.Instance.VMoveEnabled = false;

            CharacterController.Instance.AccelerometrEnabled = true;

            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
        }
    }

    /// <summary>
    /// Input, camera and skills are changed only on the first segment, where the shoulder camera is
    /// set and the shooting tutorial is shown once.
    /// </summary>
    public void OnShootingWorld(bool firstSegment)
    {
        if (firstSegment)
        {

            CharacterController.Instance.HMoveEnabled = false;

            CharacterController.Instance.VMoveEnabled = false;
            CharacterController.Instance.AccelerometrEnabled = false;


            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Shoulder);

            CharacterController.Instance.SkillEnabled = false;


            if (_skills.IsUsingSkill)
            {
                _skills.Use();
            }

            if (UserData.ShootingTutorialDone == 0)
            {
                NGuiHud.Instance.OnShootingTutorial();

                UserData.ShootingTutorialDone = 1;
            }
        }
        else
        {

        }
    }

    /// <summary>
    /// On the first segment the game music stops, the berserker boost is undone, the boss battle
    /// starts, and the boss music comes in one second after the entrance sound.
    /// </summary>
    public void OnBossBattleWorld(bool firstSegment)
    {
        if (firstSegment)
        {
            Audio.Instance.GameMusic.Stop();


            DisableBerserkerBoost();

            GameManager.Instance.StartBossBattle();


            Audio.Instance.BosEnterAudio.Play();
            Audio.Instance.BossBattleMusic.PlayDelayed(1f);
        }
        else
        {
        }
    }

    /// <summary>
    /// EndBossBattle runs on the segments that are not the last one, and the last segment does
    /// nothing.
    /// </summary>
    public void OnBossBattleWorldEnd(bool lastSegment)
    {
        if (lastSegment)
        {
        }
        else
        {
            GameManager.Instance.EndBossBattle();
        }
    }

    /// <summary>
    /// Menu mode turns off all input and picks the menu camera from the character's name. Leaving
    /// the menu turns on movement and skills, keeps the accelerometer off, and sets the standard
    /// camera.
    /// </summary>
    public void OnMenu(bool enable)
    {
        if (enable)
        {
            CharacterController.Instance.HMoveEnabled = false;
            CharacterController.Instance.VMoveEnabled = false;
            CharacterController.Instance.AccelerometrEnabled = false;
            CharacterController.Instance.SkillEnabled = false;

            if (chosenCharacter.name == "Male")
            {
                SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuMale);
            }
            else
            {
                SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuFemale);
            }
        }
        else
        {
            CharacterController.Instance.HMoveEnabled = true;
            CharacterController.Instance.VMoveEnabled = true;
            CharacterController.Instance.AccelerometrEnabled = false;
            CharacterController.Instance.SkillEnabled = true;

            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
        }

    }

    #endregion

    #endregion

    #region Actions


    /// <summary>
    /// Colliders are switched off when enable is true. TurnOffShield then runs two seconds later
    /// whatever enable was, and switches them back on.
    /// </summary>
    public void SetShield(bool enable)
    {
        CharacterMovment.SetColliders(!enable);
        Invoke("TurnOffShield", 2f);
    }

    public void TurnOffShield()
    {
        CharacterMovment.SetColliders(true);
    }


    /// <summary>
    /// Replaces the model's whole local rotation with a turn about the X axis, so any earlier
    /// rotation is lost.
    /// </summary>
    public void SetModelRotationX(float angle)
    {
        this.Model.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.right);
    }

    #endregion

    public void MoveUp()
    {
        this.CharacterMovment.Jump(1);
    }

    /// <summary>
    /// During an air freeze, going down becomes a smash with an achievement and an attack zone.
    /// Otherwise it is a spin with no attack zone. In both cases the air-freeze timer is reset
    /// before PlayerMove drops the player.
    /// </summary>
    public void MoveDown()
    {
        if (CharacterMovment.AirFreeze)
        {
            Audio.Instance.PlayJump(0.8f);

            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.DoubleJump, true, 1);

            _animatorController.SetAttackZone(true);

            AttackSystem.Smash(true);
        }
        else
        {
            Audio.Instance.SpinAudio.Play();

            _animatorController.SetAttackZone(false);
        }



        CharacterMovment.ResetAirFreezeTimer();
        CharacterMovment.Down();
    }

    /// <summary>
    /// The attack zone is turned on only when the detector reports a destructible target on the
    /// side being moved to. MoveRight works the same way for the right side.
    /// </summary>
    public void MoveLeft()
    {
        _animatorController.SetAttackZone(AttackSystem.DestructableDetector.IsLeftTarget);
        Audio.Instance.SideSpinAudio.Play();
        CharacterMovment.GoLeft();
    }

    public void MoveRight()
    {

        _animatorController.SetAttackZone(AttackSystem.DestructableDetector.IsRightTarget);

        Audio.Instance.SideSpinAudio.Play();
        CharacterMovment.GoRight();
    }

    public void ThrowAxe()
    {

        AttackSystem.ThrowAxe();
    }

    /// <summary>
    /// Only logs the tap and plays the throw animation when the player has grenades. The grenade
    /// count is not changed here.
    /// </summary>
    public void UseSpecialWeapon()
    {

        if (UserData.GrenadesCount > 0)
        {
            AdsController.FlurryLogEvent("Game Grenade Used Tap");
            _animatorController.PlayThrow();

        }
    }


    public void UseRockets()
    {

        AttackSystem.ThrowRockets();

    }


    /// <summary>
    /// Cancelling the pending DisableShield first means a second activation restarts the immunity
    /// window instead of being cut short by the earlier timer. The window lasts MultiplierTime
    /// seconds.
    /// </summary>
    public void ActivateShield()
    {
        CancelInvoke("DisableShield");

        AttackSystem.SetImmune(true);

        Invoke("DisableShield", this.MultiplierTime);
    }

    void DisableShield()
    {
        AttackSystem.SetImmune(false);
    }

    /// <summary>
    /// Adds one grenade up to AttackSystem.MaxGranadeCount and updates the HUD. For example, 2 with
    /// a maximum of 3 becomes 3, and 3 stays 3. AddRockets does the same for rockets.
    /// </summary>
    public void AddGrenade()
    {

        UserData.GrenadesCount = Mathf.Min(UserData.GrenadesCount + 1, this.AttackSystem.MaxGranadeCount);

        NGuiHud.Instance.GrenadesCount = UserData.GrenadesCount;
    }

    void DisableDoubleDamage()
    {
        AttackSystem.SetDoubleDamage(false);
    }

    public void AddRockets()
    {
        UserData.RocketsCount = Mathf.Min(UserData.RocketsCount + 1, this.AttackSystem.MaxRocketsCount);

        NGuiHud.Instance.RocketsCount = UserData.RocketsCount;
    }

    /// <summary>
    /// Turns off the energy field and sets both the model and AttackSystem back to unit scale.
    /// </summary>
    void DisableBerserkerBoost()
    {
        this.AttackSystem.SetEnergyField(false);
        Model.transform.localScale = new Vector3(1f, 1f, 1f);
        AttackSystem.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Fills grenades to the maximum and returns true only if the count was below it. The tap is
    /// logged either way. RefillRockets works the same way for rockets.
    /// </summary>
    public bool RefillGrenades()
    {
        AdsController.FlurryLogEvent("Menu Refill Grenades Tap");

        if (UserData.GrenadesCount < AttackSystem.MaxGranadeCount)
        {
            UserData.GrenadesCount = AttackSystem.MaxGranadeCount;
            return true;
        }
        return false;
    }

    public bool RefillRockets()
    {
        AdsController.FlurryLogEvent("Menu Refill Rockets Tap");

        if (UserData.RocketsCount < AttackSystem.MaxRocketsCount)
        {
            UserData.RocketsCount = AttackSystem.MaxRocketsCount;
            return true;
        }
        return false;
    }


    /// <summary>
    /// Reloading is skipped once the player is dead.
    /// </summary>
    public void ReloadMainWeapon()
    {
        if (!IsDead)
            AttackSystem.ReloadWeapon();
    }
}
