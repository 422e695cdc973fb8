/*
 * Spawns a pooled enemy, a rare collectable or a coin wave at this object's position when it is
 * enabled during play, and hands the object back through DisableEvent when it is disabled. Awake
 * fetches the pools from ObjectManager, OnEnable calls Set and OnDisable calls Reset, so each
 * enable and disable cycle yields at most one spawned object. The static SpawnType and SpawnPool
 * are shared by every spawn point. Outside play mode, Set and Reset instantiate and destroy
 * preview children instead.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
public class SpawnPoint : MonoBehaviour
{
    public enum ESpawnType
    {
        Enemies,
        Coins
    }

    public static int SpawnPool;
    public static ESpawnType SpawnType = ESpawnType.Enemies;

    private ObjectCache _coinWaveCache;
    /// <summary>
    /// Awake also fills index 5 with Zombie_Hulk and index 6 with Zombie_Skeleton; GameSet picks an
    /// index from a range tied to player speed.
    /// </summary>
    private ObjectCache[] _enemyCache = new ObjectCache[7]; //0 Zombie_Yaku, 1 Zombie_Girl, 2 Zombie_Survivor, 3 Zombie_War, 4 Zombie_Cop
    private GameObject _spawnedObject;
    public bool EDITOR_Set;
    public bool EDITOR_Reset;

    private bool _isInit;
    private bool _isAwake;
    /// <summary>
    /// Holds the disable method of whatever was last spawned, so GameReset can release it without
    /// knowing its type.
    /// </summary>
    public Action DisableEvent;

    public int enableCount;

    public string Name = string.Empty;

    public void Awake()
    {
        if (Application.isPlaying)
        {
            _enemyCache[0] = ObjectManager.Instance.FindCashe("Zombie_Yaku");
            _enemyCache[1] = ObjectManager.Instance.FindCashe("Zombie_Girl");
            _enemyCache[2] = ObjectManager.Instance.FindCashe("Zombie_Survivor");
            _enemyCache[3] = ObjectManager.Instance.FindCashe("Zombie_War");
            _enemyCache[4] = ObjectManager.Instance.FindCashe("Zombie_Cop");
            _enemyCache[5] = ObjectManager.Instance.FindCashe("Zombie_Hulk");
            _enemyCache[6] = ObjectManager.Instance.FindCashe("Zombie_Skeleton");

            _coinWaveCache = ObjectManager.Instance.FindCashe("CoinWave");
        }

        _isAwake = true;
    }

    private void Start()
    {
        _isInit = true;
    }

    #region SET

    public void Set()
    {
        if (GameManager.Instance.IsBossBattle)
            return;

        float rand = (float) WorldManager.Random.NextDouble();

        // NextDouble lies in [0, 1), so roughly half of the calls spawn nothing.
        if (rand > 0.5f)
            return;

        if (Application.isPlaying)
            GameSet();
        else
            EditorSet();
    }

    private void EditorSet()
    {
        // Uses the pool named by Name only for its prefab and creates a new child instance, which
        // EditorReset later destroys.
        _enemyCache[0] = ObjectManager.Instance.FindCashe(Name);

        GameObject go = Instantiate(_enemyCache[0].Prefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.SetActive(true);
    }

    private void GameSet()
    {
        if (!WorldManager.Instance.SpawnActive || !TutorialController.IsDone)
            return;

        float rand = (float) WorldManager.Random.NextDouble();

        if (SpawnType == ESpawnType.Coins)
        {
            // Each coin wave uses one unit of the shared SpawnPool; once it is zero or below, no
            // wave appears.
            if (SpawnPool > 0)
            {
                _spawnedObject = _coinWaveCache.GetElement();

                CollectableWaveController waveController = _spawnedObject.GetComponent<CollectableWaveController>();
                DisableEvent = waveController.Disable;

                waveController.UpdatePositions();
                SpawnPool--;
            }
            else
                return;
        }
        else
        {
            if (!GameManager.Instance.DebugSpawn)
            {
                // About 2.5% of enemy spawns become a collectable instead.
                if (WorldManager.Random.NextDouble() < 0.025f)
                {
                    _spawnedObject = CachedCollectable.GetCollectable();
                    DisableEvent = _spawnedObject.GetComponent<CachedCollectable>().Disable;
                }
                else
                {
                    int rnd = 0;

                    // Next() is never negative, so each modulo gives a valid index: above 20 picks
                    // 3..6, above 17 picks 3..5, above 13 picks 0..4, otherwise 0..2. At speed 18
                    // the result is War, Cop or Hulk.
                    if (PlayerMove.Instance.speed > 13f)
                    {
                        if (PlayerMove.Instance.speed > 20f)
                            rnd = 3 + WorldManager.Random.Next()%(_enemyCache.Length - 3);
                        else if (PlayerMove.Instance.speed > 17f)
                            rnd = 3 + WorldManager.Random.Next()%(_enemyCache.Length - 4);
                        else
                            rnd = WorldManager.Random.Next()%(_enemyCache.Length - 2);
                    }
                    else
                        rnd = WorldManager.Random.Next()%(_enemyCache.Length - 4);

                    _spawnedObject = _enemyCache[rnd].GetElement();
                    StairDismount stairs = _spawnedObject.GetComponent<StairDismount>();
                    stairs.OnSpawn();
                    DisableEvent = stairs.SpawnPointDisabled;
                }
            }
            else
                return;
        }

        // Reached only after a branch above assigned _spawnedObject, because every other path
        // returns first.
        _spawnedObject.transform.position = transform.position;
        _spawnedObject.transform.rotation = transform.rotation;
        _spawnedObject.SetActive(true);
    }

    #endregion

    #region RESET

    public void Reset()
    {
        if (Application.isPlaying)
            GameReset();
        else
            EditorReset();
    }

    private void EditorReset()
    {
        // DestroyImmediate removes the child at once, so childCount drops and index 0 always
        // refers to the next remaining child.
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

    private void GameReset()
    {
        // Releases the spawned object through its own disable method and then forgets it, so a
        // repeated Reset does nothing.
        if (_spawnedObject != null && DisableEvent != null)
            DisableEvent();
        _spawnedObject = null;
    }

    #endregion

    private void OnDisable()
    {
        if (Application.isPlaying)
        {
            // During play, enableCount counts enables minus disables.
            enableCount--;
            Reset();
        }
    }

    private void OnEnable()
    {
        // Edit mode only tags the object, and spawning runs only during play.
        if (!Application.isPlaying)
            tag = "SpawnPoint";

        if (Application.isPlaying)
        {
            enableCount++;
            Set();
        }
    }
}
