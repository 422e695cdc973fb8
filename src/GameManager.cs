/*
 * Runs one play session. It tracks menu versus run state and, while the player lives, raises the
 * player's speed and the monster-level weights every frame. It also counts down the bonus level.
 * Entering or leaving the bonus level and respawning share one sequence: fade out, WaitForPrepare
 * calls PrepareLevel to reset world and player, fade in, then WaitForRun calls RunLevel to
 * re-enable collisions. OnDestroy copies the run's coins, score, distance and kills into UserData
 * and the summary screen, then zeroes the HUD counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// BoostFactor is indexed by UserData.difficultyLevel and gives the speed gained per second; with
/// three entries the level must be 0 to 2.
/// </summary>
[System.Serializable]
public class SpeedUp {
    public float[] BoostFactor = { 0.1f, 0.2f, 0.5f };
    public float CurrentSpeed;
}

public class GameManager : SingletonBehaviour<GameManager> {
    public enum EGameState {
        MainMenu,
        Run
    }

    /// <summary>
    /// Static so other code can check it without an instance; Awake resets it for each new scene.
    /// </summary>
    public static bool IsBonusLevel = false;

    public int PointMultiplier = 1;
    public int PointsForCoin = 100;

    public GameObject BossCharacter;

    private PlayerMove _playerMovment;
    private CharacterManager _playerManager;
    private WorldManager _world;

    public GameObject ShineParticlePrefab;

    public EGameState State;

    public SpeedUp PlayerSpeedUp;

    public int MaxSpeed = 17;
    public bool IsMaxSpeed = false;

    public float BonusLevelTimePerLevel = 1.5f;
    public float BonusLevelBaseTime = 6.0f;
    /// <summary>
    /// Recomputed in Awake from the upgrade level: at level 2 it is 6 + 1.5 × 2 = 9 seconds.
    /// </summary>
    public float BonusLevelTime = 10.0f;

    private float _bonusLevelTimer;

    public float TotalRaceTime = 0.0f;

    private float NormalFarClipPlane;
    private float prevNormalSpeed;

    /// <summary>
    /// The first array holds raw weights per monster level. The second holds their running sums
    /// divided by the total, so its last entry is 1. Awake reassigns both, so inspector values are
    /// discarded.
    /// </summary>
    public float[] MonsterLevelProbability = new float[] { 1.0f, 0.0f, 0.0f, 0.0f, 0.0f };
    public float[] MonsterNormalizedProbability = new float[] { 1.0f, 0.0f, 0.0f, 0.0f, 0.0f };

    private Camera MenuCamera;
    private Camera HudCamera;

    public bool Tutorial = false;

    public bool DebugSpawn;

    void Awake() {
        TutorialController.IsDone = !Tutorial;

        IsBonusLevel = false;
        BonusLevelTime = BonusLevelBaseTime + BonusLevelTimePerLevel * UserData.upgradeLevel_bonusLevel;

        MenuCamera = GameObject.FindGameObjectWithTag("MenuCamera").GetComponent<Camera>();
        HudCamera = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<Camera>();

        EnableMenu(true);
        
        MonsterLevelProbability = new float[] { 1.0f, 0.0f, 0.0f, 0.0f, 0.0f };
        MonsterNormalizedProbability = new float[] { 1.0f, 0.0f, 0.0f, 0.0f, 0.0f };
    }

	void Start () {
        UserData.firstTime = false;

        _playerMovment = PlayerMove.Instance;
        _playerManager = CharacterManager.Instance;
        _world = WorldManager.Instance;

        // Saved so PrepareLevel can restore it after the bonus level sets the far clip plane to
        // 140.
        NormalFarClipPlane = Camera.main.farClipPlane;

        prevNormalSpeed = PlayerMove.Instance.speed;
        
	}
	
	void Update () {
        // Difficulty and speed advance only during a run and only while the player is alive, so
        // race time pauses while dead.
        if (State == EGameState.Run && !_playerManager.IsDead) {
            UpdateDifficulty();
            UpdateSpeed();
        }        

        // The > 0 guard makes CloseBonusLevel fire once, on the frame the timer crosses zero.
        if (IsBonusLevel && _bonusLevelTimer > 0) {
            _bonusLevelTimer -= Time.deltaTime;
            if (_bonusLevelTimer <= 0) {
                _world.CloseBonusLevel();
            }
        }
	}

    void OnDestroy() {
        // Coins are added to the saved total before the HUD counter is zeroed below.
        UserData.Coins += NGuiHud.Coins;

        UserData.raceCoins = NGuiHud.Coins;
        UserData.racePoints = NGuiHud.Score;
        
        UserData.coinLevel = Mathf.Max(UserData.coinLevel, NGuiHud.CoinLevel);
        // Experience is whole distance plus 10 per kill: 1200.7 m and 5 kills give 1250.
        UserData.raceExperience = (int)_playerMovment.TotalDistance + (_totalKills * 10);

        SummaryScreenMgr.RaceCoinLevel = NGuiHud.CoinLevel;
        NGuiHud.Score = 0;
        NGuiHud.Coins = 0;
        NGuiHud.CoinLevel = 0;

        // Save runs after every UserData field is written; the summary screen fields set
        // afterwards are static values, not part of UserData.
        UserData.Save();

        SummaryScreenMgr.Distance = (int)_playerMovment.TotalDistance;
        SummaryScreenMgr.RaceTime = TotalRaceTime;
        SummaryScreenMgr.dataToSave = true;
        SummaryScreenMgr.Kills = _totalKills;
        SummaryScreenMgr.Passed = _totalEnemies - _totalKills;
        
        
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Coins", UserData.raceCoins.ToString());
        param.Add("Score", UserData.racePoints.ToString());
        param.Add("Time", TotalRaceTime.ToString());
        param.Add("Kills", _totalKills.ToString());
        
        AdsController.FlurryEndTimedEvent("Menu Play Time", param);
    }

    /// <summary>
    /// Below 17 the full boost applies and at or above 17 half of it. Example: difficulty 1 adds
    /// 0.2 per second, then 0.1. Passing MaxSpeed clamps the speed and sets IsMaxSpeed, which stops
    /// all further changes. The half rate matters only when MaxSpeed is set above 17.
    /// </summary>
    void UpdateSpeed() {
        if (!IsMaxSpeed) {
            if (_playerMovment.speed < 17.0f) {
                _playerMovment.speed += PlayerSpeedUp.BoostFactor[UserData.difficultyLevel] * Time.deltaTime;
            } else {
                _playerMovment.speed += PlayerSpeedUp.BoostFactor[UserData.difficultyLevel] * Time.deltaTime * 0.5f;
            }
            if (_playerMovment.speed > MaxSpeed) {
                _playerMovment.speed = MaxSpeed;
                IsMaxSpeed = true;
            }
            _playerMovment._animation.SpeedUp();
        }
    }

    public float totalProb;

    void UpdateDifficulty() {
        TotalRaceTime += Time.deltaTime;

        // mod counts whole 30-second blocks of race time; higher monster levels start one block
        // after the previous level.
        mod = (int)(TotalRaceTime / 30.0f);

        MonsterLevelProbability[1] = Mathf.Min(mod * 0.1f, 1.0f);
        MonsterLevelProbability[2] = Mathf.Min((mod > 1 ? mod - 1 : 0) * 0.2f, 1.0f);
        MonsterLevelProbability[3] = Mathf.Min((mod > 2 ? mod - 2 : 0) * 0.1f, 1.0f);
        MonsterLevelProbability[4] = Mathf.Min((mod > 3 ? mod - 3 : 0) * 0.1f, 1.0f);

        // Index 0 stays at weight 1 here, so the total is at least 1 and the division below cannot
        // be by zero.
        totalProb = 0;
        foreach (float prob in MonsterLevelProbability) {
            totalProb += prob;
        }
        
        float p = 0;
        // Worked example at 95 s (mod 3): weights 1, 0.3, 0.4, 0.1, 0, total 1.8. Cumulative
        // values are about 0.556, 0.722, 0.944, 1.0, 1.0.
        for (int i=0; i<MonsterNormalizedProbability.Length; i++) {
            MonsterNormalizedProbability[i] = p + MonsterLevelProbability[i] / totalProb;
            p = MonsterNormalizedProbability[i];
        }
    }

    public void OnBonusLevelEnter() {
        // Ignored while the player is dead, so a death and a bonus entry cannot overlap.
        if (_playerManager.IsDead) {
            return;
        }

        _playerMovment.ControllEnabled = false;
        PlayerMove.Instance.enabled = false;
        PlayerMove.Instance.SetColliders(false);
        CharacterManager.Instance.MovePlayerUp();

        CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0.1f);
        // The 0.6 s wait equals the 0.5 and 0.1 passed to the fade, so PrepareLevel runs once the
        // screen is black.
        StartCoroutine(WaitForPrepare(0.6f, true, 1.0f, Color.black));
    }

    public void EnableMenu(bool enable) {
        MenuCamera.gameObject.SetActive(enable);
        HudCamera.gameObject.SetActive(!enable);
    }

    /// <summary>
    /// Unlike entry, this leaves PlayerMove enabled; the camera follow switched off here is
    /// re-enabled in PrepareLevel.
    /// </summary>
    public void OnBonusLevelExit() {

        _playerMovment.ControllEnabled = false;
        Camera.main.GetComponent<SmoothFollow>().enabled = false;

        CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0.1f);
        StartCoroutine(WaitForPrepare(0.6f, false, 1.0f, Color.black));
    }

    /// <summary>
    /// Uses a shorter white fade and waits 0.35 s, again matching the fade's 0.25 and 0.1.
    /// </summary>
    public void Respawn() {        
        PlayerMove.Instance.enabled = false;

        CameraFade.StartAlphaFade(Color.white, false, 0.25f, 0.1f);
        StartCoroutine(WaitForPrepare(0.35f, false, 0.25f, Color.white));
    }

    void PrepareLevel(bool bonusLevel, float fadeTime, Color color) {
        CharacterManager.Instance.StopPlayerUp();

        // Captures whether a bonus level was active before the overwrite, so OnNormalLevel can
        // tell a bonus exit from a respawn.
        bool changeLevel = IsBonusLevel;

        IsBonusLevel = bonusLevel;

        Camera.main.GetComponent<SmoothFollow>().enabled = true;
        if (IsBonusLevel) {
            _bonusLevelTimer = BonusLevelTime;
            Camera.main.farClipPlane = 140;

            WorldManager.Instance.OnBonusLevel();
            CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.BonusLevel);
            CharacterManager.Instance.HideTool();
        } else {
            Camera.main.farClipPlane = NormalFarClipPlane;
            WorldManager.Instance.OnNormalLevel(changeLevel);
            
            _playerMovment.Stop();

            CharacterManager.Instance.ShowTool();
        }

        // Dead-player handling: the model is reset and the HUD score and coins are set to -10 and
        // -1 before the Add calls run.
        if (_playerManager.IsDead) {
            _playerManager.IsDead = false;
            CharacterManager.Instance.ResetModel();

            NGuiHud.Score = -10;
            NGuiHud.AddPoints();
            NGuiHud.Coins = -1;
            NGuiHud.AddCoin(1);
        }

        // Character collision stays off from here until RunLevel, fadeTime + 0.1 s later, giving a
        // window without hits after each switch.
        CharacterCollision.Instance.IsCollisionEnabled = false;
        PlayerMove.Instance.collisions.CleanCollisions();
        PlayerMove.Instance.enabled = true;
        _playerMovment.ControllEnabled = true;

        CameraFade.StartAlphaFade(color, true, fadeTime, 0.1f);
        StartCoroutine(WaitForRun(fadeTime + 0.1f));
    }

    void RunLevel() {
        CharacterCollision.Instance.IsCollisionEnabled = true;
        // In the bonus level the player colliders stay off, as set on entry.
        if (!IsBonusLevel) {
            _playerMovment.SetColliders(true);
        }

        CameraFade.Die();
    }

    IEnumerator WaitForPrepare(float seconds, bool bonusLevel, float fadeTime, Color color) {
        yield return new WaitForSeconds(seconds);
        PrepareLevel(bonusLevel,fadeTime, color);
    }

    IEnumerator WaitForRun(float seconds) {
        yield return new WaitForSeconds(seconds);
        RunLevel();
    }

    /// <summary>
    /// Reports the final score before loading scene 0 and asks the menu to show the summary.
    /// </summary>
    public static void LoadMenu() {
		NextPeerController.Instance.PlayerExitsTournament((uint) NGuiHud.Score);
		
        MenuManager.ShowSummary = true;
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Switches cameras from menu to HUD and applies the game curvature once the run state is set.
    /// </summary>
    public void StartRun() {
        CharacterManager.Instance.OnRunStart();
        State = EGameState.Run;        
        Camera.main.GetComponent<SmoothFollow>().SetStartCamera();
        EnableMenu(false);
        PlayerMove.Instance.PlayRunAnimation();

        CurvatureManager.Instance.SetGameCurve();
    }

    public void StartBossBattle() {
        // The boss is placed 50 units ahead of the current node's related node, then turned 180°
        // about world up to face back along the path.
        BossCharacter.transform.position = WorldManager.Instance.currentNode.RelatedNode.transform.position + WorldManager.Instance.currentNode.RelatedNode.transform.forward * 50.0f;
        BossCharacter.transform.rotation = WorldManager.Instance.currentNode.RelatedNode.transform.rotation;
        BossCharacter.transform.Rotate(Vector3.up, 180.0f, Space.World);
        BossCharacter.SetActive(true);

        IsBossBattle = true;
    }

    public void EndBossBattle() {
        BossCharacter.SetActive(false);
        WorldManager.Instance.EndlessWorld = false;
        IsBossBattle = false;
    }

    private int _totalEnemies = 0;
    private int _totalKills = 0;

    /// <summary>
    /// Every call counts an enemy and only marines calls count a kill; OnDestroy reports the
    /// difference as Passed.
    /// </summary>
    public void AddPoint(bool marines) {
        if (marines) {
            _totalKills++;
        }

        _totalEnemies++;

        int passed = _totalEnemies - _totalKills;

        int diff = _totalKills - passed;
        float f = Mathf.Clamp(diff / 40.0f, -0.5f, 0.5f) + 0.5f;
    }

    private bool _damageZone = false;

    private void UnlockDamageZone() {
        _damageZone = false;
    }

    /// <summary>
    /// Public copy of the current 30-second block count from UpdateDifficulty.
    /// </summary>
    public int mod;
    public bool IsBossBattle;
}
