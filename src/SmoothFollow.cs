/*
 * Drives a follow camera that eases its local position toward a chosen target transform and slerps
 * its rotation toward the target's rotation. A speed level, changed through SpeedLevel, pushes the
 * camera further back along -Z and scales a particle effect and the player's boost. At the top
 * level it also starts or stops an endless rotation wobble. Height, distance and speed-up offsets
 * are eased with a cosine curve driven by countdown timers that other calls arm and LateUpdate
 * consumes. Shake coroutines, started by name, dip the main camera's field of view using
 * parameters that ShakeCamera writes into shared fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
public class SmoothFollow : SingletonBehaviour<SmoothFollow>
{
	public enum ECameraType
	{
		Standard,
		LowerCamera,
		SonicFollow,
		SonicEnd,
		Death,
		MenuCamera,
		SideCamera,
		ShoulderCamera,
		UfoCamera,
		HeightStandard
	}

	public enum ECameraTarget
	{
		Standard,
		Side,
		Shoulder,
		Ufo,
		Lower,
		MenuMale,
		MenuFemale,
		MenuHero,
		HeightStandard
	}

	public enum EShakeType
	{
		Deadth,
		Damage,
		Hit,
		AirStrike
	}

	/// <summary>
	/// LateUpdate runs the follow logic only for Standard, SonicFollow, SonicEnd and Death; other
	/// types leave the transform alone.
	/// </summary>
	public ECameraType type;

	private CameraTargets _targets;

	[SerializeField]
	private Transform target;

	[SerializeField]
	private Vector3 targetLookAtOffset = new Vector3(0, 0, 0);

	[SerializeField]
	private Vector3 bumperRayOffset = new Vector3(0, 0, 0);

	/// <summary>
	/// While positive, LateUpdate eases height toward targetHeight, currentDistnace toward distance
	/// and BonusRotation toward identity; MoveLower, MoveHigher and SetCameraType arm it.
	/// </summary>
	float _heightChangeTimer = 0;

	public float targetHeight = 0;

	public float _velocity = 0;

	private float currentVelocity = 0;

	public float BonusHeightChangeTime = 0;

	private float currentDistnace = 0;

	private PlayerMove _player;

	public ParticleSystem SpeedEffect;

	public int _speedLevel = 0;

	/// <summary>
	/// Countdown, restarted by the SpeedLevel setter, over which currentSpeedUpDistance is eased to
	/// its new value.
	/// </summary>
	private float _speedLevelTimer = 0;

	/// <summary>
	/// Start value of the speed-up ease, captured from currentSpeedUpDistance whenever the level
	/// changes so a new ease begins where the camera is.
	/// </summary>
	private float speedUpDistance = 0;

	/// <summary>
	/// Extra pull-back along local -Z added to the camera's goal position; 0 until a speed level is
	/// set.
	/// </summary>
	private float currentSpeedUpDistance;

	public ECameraTarget cameraTarget;

	/// <summary>
	/// Update compares this with cameraTarget so SetCameraTarget runs once per change; since it
	/// starts at Standard, an initial Standard leaves the serialized target in place.
	/// </summary>
	private ECameraTarget _previousTarget = ECameraTarget.Standard;

	public bool IsShaking;

	public float HitCameraShakeDistance = 0.6f;

	public float DeadthCameraShakeDistance = 0.6f;

	public float DamageCameraShakeDistance = 0.2f;

	[SerializeField]
	private float distance = 3.0f;

	[SerializeField]
	private float height = 1.0f;

	[SerializeField]
	private float fallDownDistance = 3.5f;

	[SerializeField]
	private float fallDownHeight = 0.13f;

	[SerializeField]
	private float damping = 5.0f;

	[SerializeField]
	private float rotationDamping = 2.0f;

	public float HeightChangeSpeed = 10.0f;

	public float heightChangeTime = 3;

	public Vector3 OffsetRotation = Vector3.zero;

	private Vector3 _prevPosition = Vector3.zero;

	public Quaternion startRotation = Quaternion.identity;

	public Quaternion BonusRotation = Quaternion.identity;

	public Quaternion CurrentRotation = Quaternion.identity;

	public float bonusDistance = 8.3f;

	public float bonusHeight = 7.5f;

	public Vector3 CameraGroundPosition = Vector3.zero;

	public int EffectSpeedPerLevel = 10;

	public int EmmisionRatePerLevel = 10;

	private float _effectStartSpeed = 30;

	private float _effectStartEmmisionRate = 40;

	private Vector3 wantedPosition = Vector3.zero;

	public Vector3 tpPosition = Vector3.zero;

	public Quaternion tpRotation = Quaternion.identity;

	Vector3 lookAtPosition = Vector3.zero;

	public int _maxSpeedLevel = 3;

	public float SpeedLevelTime = 1;

	public float speedUpInterval = 2.0f;

	private Vector3 cameraVelocity = Vector3.zero;

	private float decreasePercentage = 0.5f;

	private float shakeSpeed = 55f;

	private float numberOfShakes = 3f;

	private Vector3 ShakeVector = Vector3.zero;

	private float fovDistance = 0.3f;

	/// <summary>
	/// Baseline field of view that CameraShake animates from and restores at the end.
	/// </summary>
	private const float orginalFov = 70;

	public float ConstShakeSpeed = 55f;

	public float ConstShakeDistance = 0.8f;

	/// <summary>
	/// Reads the CharacterManager and PlayerMove singletons, so both must be ready before this
	/// Awake; SpeedEffect must be assigned.
	/// </summary>
	private void Awake()
	{
		currentDistnace = distance;
		SpeedEffect.gameObject.SetActive(false);

		_targets = CharacterManager.Instance.Cameras;

		_player = PlayerMove.Instance;
	}

	void Start()
	{
		startRotation = Quaternion.Euler(OffsetRotation);

		// currentSpeedUpDistance is still 0 here, so the camera starts at the target's local
		// position with the offset rotation applied.
		this.transform.localPosition = target.localPosition - Vector3.forward * currentSpeedUpDistance;
		this.transform.localRotation = target.localRotation * startRotation * BonusRotation;

		_prevPosition = this.transform.position;

		// The particle system's starting speed and rate are cached so each speed level adds to
		// them instead of compounding.
		_effectStartSpeed = SpeedEffect.startSpeed;

		_effectStartEmmisionRate = SpeedEffect.emissionRate;

		tpPosition = target.localPosition;
	}

	public int SpeedLevel
	{
		get
		{
			return _speedLevel;
		}
		// Example: with _maxSpeedLevel 3, assigning 5 clamps to 3, plays dust, starts the constant
		// shake, sets boost 6 and adds 3 × EffectSpeedPerLevel to the effect speed.
		set
		{
			speedUpDistance = currentSpeedUpDistance;
			_speedLevelTimer = SpeedLevelTime;
			_speedLevel = Mathf.Clamp(value, 0, _maxSpeedLevel);

			if (_speedLevel == _maxSpeedLevel)
			{
				CharacterManager.Instance.Dust.Play();
				ConstantShake(true);
			}
			else
			{
				CharacterManager.Instance.Dust.Stop();
				ConstantShake(false);
			}

			_player.SetBoost(_speedLevel * 2);
			SpeedEffect.startSpeed = _effectStartSpeed + (_speedLevel * EffectSpeedPerLevel);
			SpeedEffect.emissionRate = _effectStartEmmisionRate + (_speedLevel * EmmisionRatePerLevel);
		}
	}

	/// <summary>
	/// Maps each ECameraTarget value to the matching transform on the cached CameraTargets.
	/// </summary>
	public void SetCameraTarget(ECameraTarget camTarget)
	{
		switch (camTarget)
		{
			case ECameraTarget.Standard:
				target = _targets.StandardCamera;
				break;
			case ECameraTarget.Shoulder:
				target = _targets.ShoulderCamera;
				break;
			case ECameraTarget.Side:
				target = _targets.SideCamera;
				break;
				
			case ECameraTarget.Lower:
				target = _targets.LowerCamera;
				break;

			case ECameraTarget.Ufo:
				target = _targets.UfoCamera;
				break;
				case ECameraTarget.MenuMale:
				target = _targets.MenuMaleCamera;
				break;
				case ECameraTarget.MenuFemale:
				target = _targets.MenuFemaleCamera;
				break;
				case ECameraTarget.HeightStandard:
				target = _targets.HeightStandardCamera;
				break;
				case ECameraTarget.MenuHero:
				target = _targets.MenuHeroCamera;
				break;
		}
	}

	/// <summary>
	/// Assigning the max level starts dust and the constant shake in the setter; the next two calls
	/// stop them again, so only the boost and effect scaling remain.
	/// </summary>
	public void SetMaxBoost(bool enable)
	{
		SpeedLevel = (enable) ? _maxSpeedLevel : 0;
		ConstantShake(false);
		CharacterManager.Instance.Dust.Stop();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.O))
		{
			SpeedLevel = _speedLevel + 1;
		}

		if (Input.GetKeyDown(KeyCode.I))
		{
			SpeedLevel = _speedLevel - 1;
		}

		if (_previousTarget != cameraTarget)
		{
			SetCameraTarget(cameraTarget);
			_previousTarget = cameraTarget;
		}
	}

	// Update is called once per frame
	public void LateUpdate()
	{
		// LateUpdate also runs in the editor, so camera movement happens only in play mode.
		if (Application.isPlaying)
		{
			if (type == ECameraType.Standard || type == ECameraType.SonicFollow || type == ECameraType.SonicEnd || type == ECameraType.Death) {
				if (_heightChangeTimer > 0) {
					_heightChangeTimer -= Time.deltaTime;

					// Cosine ease: ratio 0, 0.5 and 1 map to 0, 0.5 and 1, slow at both ends. Each
					// frame lerps from the already moved value, so the approach is faster than the
					// curve alone; e.g. heightChangeTime 3 with 1.5 s left gives factor 0.5.
					float ratio = 1 - (_heightChangeTimer / heightChangeTime);
					float SmoothdedRatio = ((-Mathf.Cos(Mathf.PI * ratio)) + 1) / 2;
					height = Mathf.Lerp(height, targetHeight, SmoothdedRatio);
					currentDistnace = Mathf.Lerp(currentDistnace, distance, SmoothdedRatio);
					BonusRotation = Quaternion.Lerp(BonusRotation, Quaternion.identity, SmoothdedRatio);
				}

				if (_speedLevelTimer > 0) {
					_speedLevelTimer -= Time.deltaTime;
					float ratio = 1 - (_speedLevelTimer / SpeedLevelTime);
					float SmoothdedRatio = ((-Mathf.Cos(Mathf.PI * ratio)) + 1) / 2;
					// Eases from the captured start toward speedUpInterval × level; e.g. interval
					// 2 at level 3 moves the pull-back toward 6.
					currentSpeedUpDistance = Mathf.Lerp(speedUpDistance, speedUpInterval * SpeedLevel, SmoothdedRatio);

					if (_speedLevelTimer <= 0) {
						speedUpDistance = currentSpeedUpDistance;
					}
				}


				if (!WorldManager.Instance.BonusLevelEnabled) {
					wantedPosition = target.TransformPoint(0, height, -(currentDistnace + currentSpeedUpDistance));
				} else {
					wantedPosition = target.TransformPoint(0, fallDownHeight, -fallDownDistance);
				}
				wantedPosition = _player.worldPositionOnSpline + (target.position - _player.worldPositionOnSpline);
				// SmoothDamp with a 0.3 s smoothing time moves from last frame's tpPosition toward
				// the target's local position pulled back by currentSpeedUpDistance;
				// cameraVelocity carries the damping velocity between frames.
				wantedPosition = Vector3.SmoothDamp(tpPosition, target.localPosition - Vector3.forward * (currentSpeedUpDistance), ref cameraVelocity, 0.3f);

				tpPosition = wantedPosition;
				// While paused, deltaTime is 0, and this guard avoids dividing by it.
				if (Time.deltaTime > 0)
					currentVelocity = ((tpPosition - _prevPosition).magnitude) / Time.deltaTime;
				_prevPosition = tpPosition;
				_velocity = (currentVelocity);
				// ShakeVector is added only to the applied position, so tpPosition, which the next
				// frame smooths from, stays free of shake.
				transform.localPosition = tpPosition + ShakeVector;
				transform.localRotation = Quaternion.Slerp(transform.localRotation, target.localRotation * startRotation * BonusRotation, Time.deltaTime * rotationDamping);
			}
			else if (type == ECameraType.Death) {
				transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.LookRotation((target.position - transform.position).normalized, target.up), Time.deltaTime * rotationDamping);
			}
			else if (type == ECameraType.MenuCamera) {
			}

			// Ground point behind the player's spline position along the shadow's forward, at
			// currentDistnace, refreshed every play frame whatever the type.
			CameraGroundPosition = (_player.worldPositionOnSpline - _player.Shadow.transform.forward * currentDistnace);
		}
	}

	/// <summary>
	/// Snaps the camera with no smoothing, 2 units below the target at distance behind it, or
	/// fallDownDistance behind it in a bonus level, and copies the shadow's world rotation. Menu
	/// cameras are left alone.
	/// </summary>
	public void ResetPosition()
	{
		if (type == ECameraType.MenuCamera)
			return;

		if (!WorldManager.Instance.BonusLevelEnabled)
		{
			wantedPosition = target.TransformPoint(0, -2, -distance);
		}
		else
		{
			wantedPosition = target.TransformPoint(0, 0, -fallDownDistance);
		}

		tpPosition = wantedPosition;
		currentVelocity = 0;
		_velocity = (currentVelocity);
		transform.localPosition = tpPosition + ShakeVector;
		transform.rotation = PlayerMove.Instance.Shadow.transform.rotation;
	}

	/// <summary>
	/// Writes the shared shake fields that the coroutine reads. AirStrike gives a small, fast dip
	/// of 5 % field of view over 8 cycles; the others dip 30 % over 2 or 3 cycles.
	/// </summary>
	public void ShakeCamera(EShakeType shakeType)
	{
		float increaseLevel = 0;
		switch (shakeType)
		{
			case EShakeType.Damage:
				increaseLevel = DamageCameraShakeDistance;
				decreasePercentage = 0.5f;
				fovDistance = 0.3f;
				shakeSpeed = 55;
				numberOfShakes = 3;
				break;
			case EShakeType.Deadth:
				increaseLevel = DeadthCameraShakeDistance;
				decreasePercentage = 0.5f;
				fovDistance = 0.3f;
				shakeSpeed = 55;
				numberOfShakes = 3;
				break;
			case EShakeType.Hit:
				increaseLevel = HitCameraShakeDistance;
				decreasePercentage = 0.5f;
				fovDistance = 0.3f;
				shakeSpeed = 55;
				numberOfShakes = 2;
				break;
			case EShakeType.AirStrike:
				increaseLevel = HitCameraShakeDistance*0.01f;
				decreasePercentage = 0.8f;
				fovDistance = 0.05f;
				shakeSpeed = 70;
				numberOfShakes = 8;
				break;
		}

		// Stopping by name first means a new shake replaces a running one rather than overlapping
		// it.
		StopCoroutine("CameraShake");
		StartCoroutine("CameraShake", increaseLevel);
	}

	/// <summary>
	/// Same cycle as CameraShake, but it uses the current field of view as its baseline and a local
	/// dip fraction that starts at 0.3.
	/// </summary>
	public IEnumerator FovShake(float shakeDistance)
	{
		float hitTime = Time.time;
		Vector3 originalPosition = transform.localPosition;
		float shakeCounter = numberOfShakes;
		IsShaking = true;
		float defaultFov = Camera.main.fieldOfView;
		float fovDistance = 0.3f;
		while (shakeCounter > 0)
		{
			float timer = (Time.time - hitTime) * shakeSpeed;
			Camera.main.fieldOfView = Mathf.Lerp(defaultFov, defaultFov * (1 - fovDistance), Mathf.Sin(timer * 0.5f));


			if (timer > 2 * Mathf.PI)
			{
				hitTime = Time.time;
				shakeDistance *= decreasePercentage;
				fovDistance *= decreasePercentage;
				shakeCounter--;
			}
			yield return 0;
		}

		Camera.main.fieldOfView = defaultFov;

		if (CharacterManager.Instance.IsDead)
			type = ECameraType.Death;

		ShakeVector = Vector3.zero;

		IsShaking = false;
	}

	/// <summary>
	/// One cycle is timer 0 to 2π. sin(timer/2) rises 0 to 1 and falls back, so the field of view
	/// dips once per cycle. At shakeSpeed 55 a cycle lasts about 0.114 s. With fovDistance 0.3 and
	/// decay 0.5 the low points are 49°, 59.5° and 64.75°. Afterwards the camera turns to Death if
	/// the character is dead.
	/// </summary>
	public IEnumerator CameraShake(float shakeDistance)
	{
		float hitTime = Time.time;
		Vector3 originalPosition = transform.localPosition;
		float shakeCounter = numberOfShakes;
		IsShaking = true;
		float defaultFov = orginalFov;
		while (shakeCounter > 0)
		{
			float timer = (Time.time - hitTime) * shakeSpeed;
			Camera.main.fieldOfView = Mathf.Lerp(defaultFov, defaultFov * (1 - fovDistance), Mathf.Sin(timer * 0.5f));
			if (timer > 2 * Mathf.PI)
			{
				hitTime = Time.time;
				shakeDistance *= decreasePercentage;
				// This scales the shared field, so its decayed value persists until ShakeCamera
				// sets it again.
				fovDistance *= decreasePercentage;
				shakeCounter--;
			}
			yield return 0;
		}

		Camera.main.fieldOfView = defaultFov;

		if (CharacterManager.Instance.IsDead)
			type = ECameraType.Death;

		ShakeVector = Vector3.zero;

		IsShaking = false;
	}

	/// <summary>
	/// Loops until stopped by name, each frame turning the camera about its own up axis by
	/// sin(timer)/3.5 degrees, at five times shakeSpeed.
	/// </summary>
	public IEnumerator CameraShakeConst(float shakeDistance)
	{
		float hitTime = Time.time;
		Quaternion orginalRotation = transform.localRotation;
		IsShaking = true;
		while (true)
		{
			float timer = (Time.time - hitTime) * shakeSpeed * 5;
			transform.RotateAround(transform.position, transform.rotation * Vector3.up, Mathf.Sin(timer) / 3.5f);
			if (timer > 2 * Mathf.PI)
			{
				hitTime = Time.time;
			}
			yield return 0;
		}
	}

	public void ConstantShake(bool enabled)
	{
		// Stopping first keeps at most one constant shake running.
		StopCoroutine("CameraShakeConst");
		if (enabled)
			StartCoroutine("CameraShakeConst", 0.2f);
	}

	/// <summary>
	/// Higher player speed shortens the ease; e.g. heightChangeTime 3 and PlayerSpeed 4 give 2 s,
	/// and a speed of 12 or more gives a timer of 0 or less, so no easing happens.
	/// </summary>
	public void MoveLower()
	{
		targetHeight = 2.5f;
		_heightChangeTimer = heightChangeTime - (PlayerMove.PlayerSpeed * 0.25f);
	}
	public void MoveHigher()
	{
		targetHeight = 4f;
		_heightChangeTimer = heightChangeTime - (PlayerMove.PlayerSpeed * .25f);

	}

	/// <summary>
	/// Only Standard, SonicFollow and SonicEnd change anything; other values leave type unchanged.
	/// SonicFollow keeps the current targetHeight and sets a timer of heightChangeTime × 3.5 minus
	/// player speed.
	/// </summary>
	public void SetCameraType(ECameraType newType)
	{
		switch (newType)
		{
			case ECameraType.Standard:
				targetHeight = 4;
				_heightChangeTimer = 2;
				type = newType;
				break;
			case ECameraType.SonicFollow:
				currentDistnace = distance;
				BonusHeightChangeTime = heightChangeTime * 3.5f - PlayerMove.PlayerSpeed;
				_heightChangeTimer = BonusHeightChangeTime;
				type = newType;
				break;
			case ECameraType.SonicEnd:
				targetHeight = 2.5f;
				_heightChangeTimer = 2f;
				type = newType;
				break;
		}
	}
	public void SetStartCamera()
	{
		SetCameraTarget(ECameraTarget.Standard);
	}

	/// <summary>
	/// For 1 s it turns only the camera's yaw toward the player. It then glides position and
	/// rotation with dampings that ramp up from 0, until the camera is within 1 degree and 2 units
	/// of its goal. At that point it enables the speed effect and switches to Standard. While the
	/// character is dead the position is not advanced.
	/// </summary>
	IEnumerator SmoothTranspose()
	{
		float timer = 6;
		wantedPosition = target.TransformPoint(0, height, -(currentDistnace + currentSpeedUpDistance));
		wantedPosition = _player.worldPositionOnSpline + (wantedPosition - target.transform.position);
		float startDistance = (wantedPosition - transform.position).magnitude;
		float distanceDiff = float.MaxValue;
		float rotationDiff = float.MaxValue;
		float fovDiff = float.MaxValue;

		float waitTime = 1;
		float waitTmer = waitTime;

		while (waitTmer > 0)
		{
			float ratio = 1 - (waitTmer / waitTime);
			float SmoothedRatio = ((-Mathf.Cos(Mathf.PI * ratio)) + 1) / 2;

			waitTmer -= Time.deltaTime;

			Vector3 lookForward = _player.transform.position - transform.position; lookForward.Normalize();

			transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, Quaternion.LookRotation(lookForward, Vector3.up).eulerAngles.y, transform.rotation.eulerAngles.z));
			tpPosition = transform.position;

			yield return 0;
		}

		StartCoroutine(FovChange());

		float newDamping = 0;
		float newRotationDamping = 0;
		while (rotationDiff > 1f || distanceDiff > 2)
		{
			newDamping = Mathf.Lerp(newDamping, damping, Time.deltaTime * 10);

			Vector3 goalPosition = target.TransformPoint(0, height, -(currentDistnace + currentSpeedUpDistance));
			goalPosition = _player.worldPositionOnSpline + (goalPosition - target.transform.position);
			wantedPosition = Vector3.Lerp(tpPosition, goalPosition, Time.deltaTime * newDamping);
			if (!CharacterManager.Instance.IsDead)
				tpPosition = wantedPosition;

			currentVelocity = ((tpPosition - _prevPosition).magnitude) / Time.deltaTime;
			_prevPosition = tpPosition;
			_velocity = (currentVelocity);

			transform.position = tpPosition;

			distanceDiff = (transform.position - goalPosition).magnitude;

			newRotationDamping = Mathf.Lerp(newRotationDamping, rotationDamping, Time.deltaTime * 5);
			transform.localRotation = Quaternion.Slerp(transform.localRotation, PlayerMove.Instance.Shadow.transform.localRotation * startRotation, Time.deltaTime * newRotationDamping);

			rotationDiff = Quaternion.Angle(transform.localRotation, PlayerMove.Instance.Shadow.transform.localRotation * startRotation);

			yield return 0;
		}

		SpeedEffect.gameObject.SetActive(true);
		type = ECameraType.Standard;
	}
	IEnumerator FovChange()
	{
		float waitTime = 0.5f;
		float waitTmer = waitTime;

		while (waitTmer > 0)
		{
			waitTmer -= Time.deltaTime;
			float ratio = 1 - (waitTmer / waitTime);
			float SmoothedRatio = ((-Mathf.Cos(Mathf.PI * ratio)) + 1) / 2;

			yield return 0;
		}
	}

}
