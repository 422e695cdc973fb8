/*
 * Runs the player's combat: a hitscan main weapon with limited ammo, a per-shot lock and a reload
 * coroutine, pooled grenade and rocket throws, and melee contact handling. SetMainWeaponStats sets
 * ammo, reload time, shot interval, damage and crit chance, so it should run before ThrowAxe is
 * used. Until then the shot interval and damage are zero. Trigger contacts choose their damage
 * from the animator's attack phase and from flags set by Smash, SetImmune, SetDoubleDamage and
 * SetEnergyField. Contacts that are not resolved fall through to DamagePlayer. Short locks cleared
 * by Invoke space out shots and rocket volleys.
 */
using System.Collections;
using UnityEngine;

public class PlayerAttack : MonoBehaviour {
	/// <summary>
	/// OnTriggerEnter compares these values as ints with AnimatorState.AnimationAttackPhase:
	/// Standard 0, Smash 1, SideLeft 2, SideRight 3.
	/// </summary>
	public enum EAttackType {
		Standard,
		Smash,
        SideLeft,
        SideRight
	};

    // Animator reference
    public AnimatorEvents AnimatorState;

    // Detector component
    public TargetDetector DestructableDetector;
    private SphereCollider DetectorCollider;

    // Particle components
    public ParticleSystem SpinParticle;
    public ParticleSystem PerfectSpinParticle;
    public ParticleSystem DamageParticle;
    public GameObject Shield;
    public ParticleSystem ShieldHitParticle;
    public ParticleSystem DoubleDamageParticle;
    public ParticleSystem BulletsParticle;
    public ParticleSystem ArrowParticle;

    /// <summary>
    /// Grenade pool, looked up by the name "Grenade" in Awake.
    /// </summary>
    private ObjectCache cashe;
    private ObjectCache _rocketCache;

    /// <summary>
    /// True while the Reload coroutine runs, so ReloadWeapon cannot start a second one.
    /// </summary>
    private bool _reloadingLock = false;

    public Transform GrenadeOrigin;
	public float ThrowingAxeSpeed = 10;
	public int MaxAxeCount = 10;
	/// <summary>
	/// Current rounds; Awake fills it to MaxAxeCount and SetMainWeaponStats refills it to the new
	/// maximum.
	/// </summary>
	public int AxeCount=0;
	public float AxeRecoverTime=2;
	public float GranadeRecoverTime=2;
    float _axeRecoverTimer = 0;

    /// <summary>
    /// Grows by 5 per upgrade level: level 0 gives 5, level 2 gives 15. RecoverGranade stops
    /// rescheduling at this cap.
    /// </summary>
    public int MaxGranadeCount {
        get { return (1 + UserData.upgradeLevel_grenades)*5; }
    }

    public int MaxRocketsCount {
        get { return (1 + UserData.upgradeLevel_rockets)*5; }
    }

    /// <summary>
    /// Index 0 holds the left weapon and index 1 the right; _slashEffect uses the same indices.
    /// </summary>
    private GameObject[] _chosenWeapon = new GameObject[2];

    private GameObject[] _slashEffect = new GameObject[2];

	/// <summary>
	/// Set by Smash, SetImmune, SetEnergyField and SetDoubleDamage, and read on each trigger
	/// contact; _damageMultiplier is only ever 1 or 2.
	/// </summary>
	bool _smashActive = false;
	bool _isImmune=false;
	bool _isEnergyField=false;
	int _damageMultiplier=1;

	#region Main Weapon Upgrade variable
	/// <summary>
	/// _weaponLocked is set after each shot and cleared by UnlockWeapon. _rocketsLocked is held for
	/// 2 seconds after a rocket volley.
	/// </summary>
	bool _weaponLocked=false;
	bool _rocketsLocked=false;
	
	public float MainWeapon_ReloadTime_Base = 1.0f;
	public int MainWeapon_Ammo_Base = 10;
	public float MainWeapon_Speed_Base = 1.0f;
	public int MainWeapon_Damage_Base = 1;
	
	WeaponStats _weaponStats = null;
	float _ammoReloadTime = 0.0f;
	float _attackSpeed = 0.0f;
	int _damage = 0;
	float _criticalChance = 0.0f;
	#endregion

    private void Awake() {
        DetectorCollider = GetComponent<SphereCollider>();
        cashe = ObjectManager.Instance.FindCashe("Grenade");
        _rocketCache = ObjectManager.Instance.FindCashe("Rocket");

        AxeCount = MaxAxeCount;
        NGuiHud.Instance.SetAxeAmmo(AxeCount);
        NGuiHud.Instance.RocketsDisplayEnabled = true;
    }

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
    }

	/// <summary>
	/// Scales the base values by the stat levels; a higher ReloadTime stat shortens both the reload
	/// and the shot interval. Example with bases of 1: ReloadTime 3 gives a reload of (5-3)*1 = 2
	/// seconds and shots (5-3)*1*0.5 = 1 second apart. With MaxAmmo 2 and base ammo 10 the clip is
	/// 20 rounds, filled at once.
	/// </summary>
	public void SetMainWeaponStats(WeaponStats stats) {
		_weaponStats=stats;
		MaxAxeCount=MainWeapon_Ammo_Base*_weaponStats.MaxAmmo;
		AxeCount=MaxAxeCount;
		
		_ammoReloadTime=(5-_weaponStats.ReloadTime)*MainWeapon_ReloadTime_Base;
		_damage=MainWeapon_Damage_Base*_weaponStats.Damage;
		_attackSpeed=(5-_weaponStats.ReloadTime)*MainWeapon_Speed_Base*0.5f;
		_criticalChance=_weaponStats.CritChance;
	}

    /// <summary>
    /// FindChild searches only direct children named slash_glow. If a weapon has none, its slot
    /// keeps the glow stored earlier.
    /// </summary>
    public void SetChosenWeapon(GameObject left, GameObject right) {
        _chosenWeapon[0] = left;
        _chosenWeapon[1] = right;

        Transform _trans = _chosenWeapon[0].transform.FindChild("slash_glow");
        if (_trans != null) {
            _slashEffect[0] = _trans.gameObject;
        }

        _trans = _chosenWeapon[1].transform.FindChild("slash_glow");
        if (_trans != null) {
            _slashEffect[1] = _trans.gameObject;
        }
    }

    /// <summary>
    /// Each call subscribes again, so the attack glows turn on with the start-attack event and off
    /// with the end-attack event.
    /// </summary>
    public void UpdateCharacterInfo(GameObject character) {
        AnimatorState = character.GetComponent<AnimatorEvents>();
        AnimatorState.StartAttackEvent += OnStartAttack;
        AnimatorState.EndAttackEvent += OnEndAttack;
    }

    public void OnStartAttack() {
        if (_slashEffect[0] != null) {
            _slashEffect[0].SetActive(true);
        }
        if (_slashEffect[1] != null) {
            _slashEffect[1].SetActive(true);
        }
    }

    public void OnEndAttack() {
        if (_slashEffect[0] != null) {
            _slashEffect[0].SetActive(false);
        }
        if (_slashEffect[1] != null) {
            _slashEffect[1].SetActive(false);
        }
    }

	/// <summary>
	/// Fires three pooled rockets at x = -2, 0 and 2, 4 units up, at the player's z. Each carries
	/// the player's current speed and lives 3 seconds. One charge is spent per volley, and the HUD
	/// button stays hidden until UnlockRockets runs 2 seconds later.
	/// </summary>
	public void ThrowRockets() {
        if (UserData.RocketsCount > 0 && !_rocketsLocked) {
            AdsController.FlurryLogEvent("Game Rocket Used Tap");
			for(int i=-1; i<2; i++) {
                GameObject rocket = _rocketCache.GetElement();
				rocket.transform.position = new Vector3(2*i, 4, transform.position.z);
				rocket.transform.rotation = transform.rotation;
                rocket.SetActive(true);

                RocketBehaviour script = rocket.GetComponent<RocketBehaviour>();
                script.originVelocity = PlayerMove.Instance.speed;
                script.SetLifeTime(3f);
			}
			
            UserData.RocketsCount--;
			NGuiHud.Instance.RocketsDisplayEnabled = false;

			_rocketsLocked = true;
			Invoke("UnlockRockets", 2.0f);
			
	        NGuiHud.Instance.RocketsCount = UserData.RocketsCount;

            NGuiHud.Instance.ShowAirStrikeInfo();

            Audio.Instance.RocketStartAduio.Stop();
	        Audio.Instance.RocketStartAduio.Play();

            SmoothFollow.Instance.ShakeCamera(SmoothFollow.EShakeType.AirStrike);

            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.ImmortalityUse, true, 1);
		}
	}
	
	void UnlockRockets() {
		_rocketsLocked = false;
		NGuiHud.Instance.RocketsDisplayEnabled = true;
	}

	/// <summary>
	/// Launches one pooled grenade from GrenadeOrigin along the player's forward at player speed
	/// plus ThrowingAxeSpeed, pitched 10 degrees upward.
	/// </summary>
	public void ThrowGranade() {
        if (UserData.GrenadesCount > 0) {
            GameObject grndCloneParent = cashe.GetElement();
            ThrowingGrenadeController script = grndCloneParent.GetComponent<ThrowingGrenadeController>();
            grndCloneParent.transform.position = GrenadeOrigin.position;
            grndCloneParent.transform.rotation = GrenadeOrigin.rotation;
            grndCloneParent.rigidbody.velocity=Quaternion.AngleAxis(-10, transform.right)*((PlayerMove.Instance.speed + ThrowingAxeSpeed) * transform.forward);
            grndCloneParent.SetActive(true);

            // Lifetime is 80 divided by the launch speed, so the grenade covers about 80 units.
            // For example, speed 30 plus 10 gives 2 seconds.
            script.SetLifeTime(80f / (PlayerMove.Instance.speed + ThrowingAxeSpeed));

            UserData.GrenadesCount--;
            NGuiHud.Instance.GrenadesCount = UserData.GrenadesCount;

            Audio.Instance.AxeThrowAudio.Play();

            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.ImmortalityUse, true, 1);
        }
	}	
	
	/// <summary>
	/// Fires one ray up to 30 units forward against layer 25 only. A round is spent, effects play
	/// and the weapon locks whether or not the ray hits. The touch timer and force bar reset
	/// whenever the weapon is unlocked, even with no ammo.
	/// </summary>
	public void ThrowAxe() {
		if(!_weaponLocked) {
			if(AxeCount>0) {
				float randomVal = (float)WorldManager.Random.NextDouble();

                // CRIT
                int damageMult = (randomVal<_criticalChance) ? 2 : 1;

				RaycastHit hit;
				bool isHit = Physics.Raycast(transform.position, transform.forward, out hit, 30, (1<<25));
                if (isHit) {
                    // Objects on layer 25 are expected to carry EnemyBaseController on their root.
                    EnemyBaseController _enemy = hit.collider.transform.root.GetComponent<EnemyBaseController>();
					                    
					_enemy.SetDamage(_damage*damageMult, 2*_damage*damageMult, PlayerMove.Instance.rigidbody.velocity, Vector3.zero, true);

					// Rewinds the normal hit sound so a repeated hit plays from the start.
					Audio.Instance.AxeHitAudio.time=0;

                    // The blood setting picks a red or a green splash by cache name.
                    if (UserData.IsBlood == true) {
                        GameObject _particleHit = ParticleManager.Spawn("SmallBloodHit", hit.point, Quaternion.identity);
                        _particleHit.particleSystem.Play();
                    } else {
                        GameObject _particleHit = ParticleManager.Spawn("SmallBloodHit_Green", hit.point, Quaternion.identity);
                        _particleHit.particleSystem.Play();
                    }
					
                    if(damageMult==1) {
                        Audio.Instance.AxeHitAudio.Play();
                    } else {
					    Audio.Instance.AxePowerHitAudio.Play();
                    }
				}
				
				AxeCount--;
                NGuiHud.Instance.SetAmmoRatio((float)AxeCount / MaxAxeCount);

				CharacterManager.Instance.WeaponShootEffect.SetActive(true);
                Audio.Instance.PlayShoot(0.4f);
				// Cancelling first keeps the flash visible until 0.2 seconds after the latest
				// shot, rather than after an earlier shot.
				CancelInvoke("HideShootEfect");
				Invoke("HideShootEfect", 0.2f);

				BulletsParticle.Play();
				
				_weaponLocked = true;
				Invoke("UnlockWeapon", _attackSpeed);
			
				// The last round starts a reload automatically.
				if(AxeCount==0) {
					ReloadWeapon();
				}
			}
			
			CharacterController.Instance.touchTime = 0.0f;
			NGuiHud.Instance.SetAxeForce(0);
		}
	}
	
	/// <summary>
	/// Runs only when no reload is active and ammo is below maximum. A partly used clip is emptied
	/// and then refilled in full.
	/// </summary>
	public void ReloadWeapon() {
		if(!_reloadingLock && AxeCount<MaxAxeCount) {
			StartCoroutine("Reload");
		}
	}
	
	void UnlockWeapon() {
		_weaponLocked=false;
	}
	
	/// <summary>
	/// Ammo reads zero until _ammoReloadTime has elapsed, and the HUD ratio advances each frame.
	/// With a 2 second reload, after 0.5 seconds the ratio is 1 - 1.5/2 = 0.25.
	/// </summary>
	IEnumerator Reload() {
		_reloadingLock=true;
		NGuiHud.Instance.ShowReloadingInfo(_ammoReloadTime);
		AxeCount=0;

		float reloadTime=_ammoReloadTime;
		Audio.Instance.ReloadingAudio.Play();
		while(reloadTime>0) {
			reloadTime-=Time.deltaTime;
			
			float ratio=1.0f-reloadTime/_ammoReloadTime;
			NGuiHud.Instance.SetAmmoRatio(ratio);
			yield return 0;
		}
		
		Audio.Instance.ReloadingAudio.Stop();
		Audio.Instance.ReloadDoneAudio.Play();
		
		AxeCount=MaxAxeCount;
		_reloadingLock=false;
	}
	
	void HideShootEfect() {
		CharacterManager.Instance.WeaponShootEffect.SetActive(false);
	}
	
	/// <summary>
	/// Adds one grenade before checking the cap, then reschedules itself every GranadeRecoverTime
	/// until MaxGranadeCount is reached.
	/// </summary>
	void RecoverGranade() {
        UserData.GrenadesCount++;
		NGuiHud.Instance.GrenadesCount = UserData.GrenadesCount;
		
        if (UserData.GrenadesCount < MaxGranadeCount) {
            Invoke("RecoverGranade", GranadeRecoverTime);
		}
	}

	/// <summary>
	/// Same pattern as RecoverGranade for main-weapon rounds, with the HUD ratio updated on every
	/// step.
	/// </summary>
	void RecoverAxe() {
		AxeCount++;
		if(AxeCount<MaxAxeCount) {
			Invoke("RecoverAxe", AxeRecoverTime);
		}	
		NGuiHud.Instance.SetAmmoRatio((float)AxeCount/MaxAxeCount);
	}
		
	void StartAttack()
	{
	}		
	
	/// <summary>
	/// Dead players ignore contacts. Enemy contacts are checked in order: Smash phase, then
	/// SideLeft phase, then an active smash, then the energy field. In any other state _enemy stays
	/// null and the player is hit.
	/// </summary>
	public void OnTriggerEnter(Collider other) {
		if(CharacterManager.Instance.IsDead) {
			return;
		}		
		
		if (other.tag=="Enemy") {
			EnemyBaseController _enemy=null;
            if (AnimatorState.AnimationAttackPhase == (int)(PlayerAttack.EAttackType.Smash)) {
				_enemy = other.GetComponent<EnemyBaseController>();

                Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.Damage);

                if (AnimatorState.AnimationAttackType != 1) {
                    PerfectSpinParticle.Play();
                }

                // Smash-phase hits deal 4 and 12, scaled by the multiplier; with double damage
                // that is 8 and 24.
                _enemy.SetDamage(4 * _damageMultiplier, 12 * _damageMultiplier, PlayerMove.Instance.rigidbody.velocity, Vector3.zero, true);
                Audio.Instance.PerfectHitAudio.time = 0;
                Audio.Instance.PerfectHitAudio.Play();
            } else if (AnimatorState.AnimationAttackPhase == (int)(PlayerAttack.EAttackType.SideLeft)) {
                _enemy = other.GetComponent<EnemyBaseController>();
				_enemy.SetDamage(2*_damageMultiplier, 8*_damageMultiplier, PlayerMove.Instance.rigidbody.velocity, Vector3.zero, true);
				Audio.Instance.NormalHitAudio.time = 0;
                Audio.Instance.NormalHitAudio.Play();
				
                if (AnimatorState.AnimationAttackType != 1) {
					SpinParticle.Play();
				}
            } else if (_smashActive == true) {
				_enemy = other.GetComponent<EnemyBaseController>();
				_enemy.SetDamage(2*_damageMultiplier, 4*_damageMultiplier, PlayerMove.Instance.rigidbody.velocity, Vector3.zero, true);
			} else if (_isEnergyField == true) {
                _enemy = other.GetComponent<EnemyBaseController>();
                _enemy.SetDamage(6, 4 * _damageMultiplier, PlayerMove.Instance.rigidbody.velocity, Vector3.zero, true);
                Audio.Instance.SkeletonPowerHit.Play();
            }

			// Without the energy field, a damaging melee hit (phase 1 or 2, or an active smash)
			// hurts the player only if the enemy survives it. Any other enemy contact always hurts
			// the player.
			if(!_isEnergyField) {
                if ((AnimatorState.AnimationAttackPhase > 0 && AnimatorState.AnimationAttackPhase < 3)  ||  _smashActive) {
					if(_enemy.HitPoints>0) {
						DamagePlayer();
                    }
				} else {
					DamagePlayer();
				}
			}
		} else if (other.tag == "Bullet") {
            if (_isEnergyField == true) {
				// The energy field pushes the bullet along the player's forward with an impulse of
				// speed times 10. For example, speed 20 gives 200.
				other.rigidbody.AddForce(PlayerMove.Instance.transform.forward*PlayerMove.Instance.speed*10, ForceMode.Impulse);
			} else {
				DamagePlayer();
			}
        } else if (other.tag == "Boss") {
			if(_isEnergyField) {
				// Inside the energy field a boss is killed outright instead of hurting the player.
				other.GetComponent<BossController>().Kill();
			} else {
				DamagePlayer();
            }
        }
	}

    /// <summary>
    /// While immune, the hit only plays the shield particle. Otherwise it goes to
    /// CharacterManager.UpdateLife with blood, camera shake, a pause and a crash sound.
    /// </summary>
    void DamagePlayer() {
		if(!_isImmune) {
            CharacterManager.Instance.UpdateLife(true);

            if (UserData.IsBlood == true) {
                DamageParticle.Play();
            }

            HitFreeze();

			Audio.Instance.CrashAudio.Play();
		} else {
            ShieldHitParticle.Play();
		}
	}
	
	/// <summary>
	/// Shakes the camera, then asks TimeController to sleep the game for 0.25.
	/// </summary>
	public void HitFreeze() {
		Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.Hit);
        TimeController.Instance.SleepGame(0.25f);
    }
	
	/// <summary>
	/// Enabling adds a 0.06 pause. While the smash is active, contacts deal 2 and 4, scaled by the
	/// multiplier, and hurt the player only if the enemy survives.
	/// </summary>
	public void Smash(bool enable) {
		if(enable) {
            TimeController.Instance.SleepGame(0.06f);
			_smashActive = true;
		} else {
			_smashActive = false;
        }
	}
	
	public void SetImmune(bool enable) {
		_isImmune=enable;
		Shield.SetActive(_isImmune);
	}
	
	/// <summary>
	/// Only melee contact damage uses this multiplier; ThrowAxe damage comes from weapon stats and
	/// crits.
	/// </summary>
	public void SetDoubleDamage(bool enable) {
		_damageMultiplier = (enable==true) ? 2 : 1;
		DoubleDamageParticle.gameObject.SetActive(enable);
	}	
	
	/// <summary>
	/// While enabled, enemy contacts deal a fixed 6 plus 4 times the multiplier, bullets are pushed
	/// away, bosses die, and none of these hurt the player.
	/// </summary>
	public void SetEnergyField(bool enable) {
		_isEnergyField=enable;
	}
}
