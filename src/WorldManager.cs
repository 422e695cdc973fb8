/*
 * Builds the runner's track procedurally as a tree of MapNode segments, taking segment objects
 * from per-prefab ObjectCache pools and placing each one so its entrance meets its parent's exit.
 * GenerateMap grows the tree one layer at a time from the EndSegments frontier until CreatedDepth
 * reaches GenerationDepth, with GetPrefab choosing each prototype from weighted worlds and
 * CreateNode positioning it. moveToNextNode advances currentNode along the branch the player's
 * spline is on, queues the node just left and every other branch into ToDelete, and sends world
 * start and end callbacks to the character. Update releases queued nodes to their pools once their
 * colliders leave the camera frustum, and each release pass also tops up generation. Awake must
 * run first to build the pools and the start node; ResetMap rebuilds everything for bonus and
 * normal levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

//Контроллер мира. Держит реккурентный список сегментов для процедурной генерации
[ExecuteInEditMode]
public class WorldManager : SingletonBehaviour<WorldManager>
{
    /// <summary>
    /// When true, start nodes, new segments and deletions use BonusSegment and BonusLevelPool
    /// instead of the normal pools, and ConnectionPosition uses BonusSegmentHeight.
    /// </summary>
    public bool BonusLevelEnabled = false;
    public bool SpawnActive = false;
    public PowerUps PowerUpManager;
    /// <summary>
    /// Gives each tower collectable roll a flat 0.5 chance instead of the per-difficulty
    /// TowerSpawnProbability, but only while PowerUpManager.IsTowerSpawn is true.
    /// </summary>
    public bool forceTowerSpawn;

    public bool DisableAnimations = false;

    /// <summary>
    /// Copied into PlayerMove.Instance.isJetPack once in Awake while playing; later changes here
    /// are not passed on.
    /// </summary>
    public bool IsJetpackEnabled = false;
    //world type
    public bool EndlessWorld = false;
    /// <summary>
    /// Switched through SetReverWorld or the debug toggles; each switch moves GenerationDepth by
    /// two, up for reverse and down for normal.
    /// </summary>
    public bool IsReverseWorld = false;

    /// <summary>
    /// Number of layers generated below the start node so far; GenerateMap adds one per layer and
    /// ResetMap sets it back to zero.
    /// </summary>
    private int CreatedDepth = 0;

    /// <summary>
    /// World units per prefab cell across; ConnectionPosition multiplies it by Field and by
    /// PrefabPrototype.Width.
    /// </summary>
    public float SegmentWidth = 5;
    /// <summary>
    /// Depth of one cell for normal segments; replaced by BonusSegmentHeight while the bonus level
    /// is on.
    /// </summary>
    public float SegmentHeight = 5;
    public float BonusSegmentHeight = 9.8f;

    public int BonusGenerationDepth = 5;
    /// <summary>
    /// Target layer count; moveToNextNode adds one per step, UpdateGenerationDepth shifts it by two
    /// and ResetMap sets it to 2 or BonusGenerationDepth.
    /// </summary>
    public int GenerationDepth = 3;
    public int ReversGenerationDepth = 5;
    /// <summary>
    /// Frontier of the tree: the newest layer, whose exits GenerateMap extends; DestroyRecursivly
    /// removes abandoned nodes from it so they get no children.
    /// </summary>
    private LinkedList<MapNode> EndSegments = new LinkedList<MapNode>();

    /// <summary>
    /// Nodes the player has left and branches not taken, held until Update sees them outside the
    /// camera view.
    /// </summary>
    private List<MapNode> ToDelete = new List<MapNode>();

    /// <summary>
    /// Scene object used as the very first start node instead of a pooled segment; it is
    /// deactivated rather than released when deleted.
    /// </summary>
    public GameObject MenuSegment;
    public PrefabPrototype MenuNode;
    private MapNode StartSegment;
    /// <summary>
    /// Normal segment prototypes; Awake writes each one's array index into Index, so SegmentsPool
    /// and every SegmentList refer to them by that number.
    /// </summary>
    public PrefabPrototype[] Segments;
    public PrefabPrototype BonusSegment;
    /// <summary>
    /// Worlds GetPrefab chooses between; Awake rewrites Exclude lists and normalises
    /// WorldProbability so the values add up to one.
    /// </summary>
    public SegmentWorld[] WorldsList;

    public int PoolSize = 2;
    /// <summary>
    /// One pool per entry of Segments, at the same index.
    /// </summary>
    private ObjectCache[] SegmentsPool;

    /// <summary>
    /// Segments index for start nodes after the first, and the seed for lastSegment so the first
    /// generated pick is compared against it.
    /// </summary>
    public int StartSegmentIndex = 6;
    private ObjectCache BonusLevelPool;

    /// <summary>
    /// World kinds carried on each MapNode; moveToNextNode compares them between nodes to decide
    /// when to call the character's start and end callbacks, and Default has no case in AwakeWorld
    /// or CleanWorld.
    /// </summary>
    public enum EWorldType
    {
        Default =0,
        Standard,
        ShootingField,
        UfoField,
        Platform,
        Balance,
        Menu,
        BossBattle
    }

    /// <summary>
    /// Node the player is on; in this class it is set by Awake, moveToNextNode and ResetMap.
    /// </summary>
    public MapNode currentNode
    {
        get;
        protected set;
    }

    /// <summary>
    /// World type the character was last told about, which can lag behind curentWorld because
    /// generation runs ahead of the player.
    /// </summary>
    public EWorldType currentWorldType
    {
        get;
        protected set;
    }

    /// <summary>
    /// Raised in moveToNextNode after the next node is picked and before the other branches are
    /// queued for deletion.
    /// </summary>
    public event WorldEventHandler OnNodeEnd;

    private void Awake()
    {
        // The class also runs in edit mode, so pooling and generation are skipped there.
        if (Application.isPlaying)
        {
            PlayerMove.Instance.isJetPack = IsJetpackEnabled;
            PowerUpManager.Normalize();
            // Pools are created before GetStartNode, which takes its segment from them.
            SegmentsPool = new ObjectCache[Segments.Length];
            for (int i = 0; i < Segments.Length; i++)
            {
                Segments[i].Index = i;
                // Every normal prototype gets DontRepeat, so GetPrefab's repeat check applies to
                // all of them.
                Segments[i].DontRepeat = true;
                SegmentsPool[i] = new ObjectCache(Segments[i].Prefab, PoolSize, null, false);
            }

            BonusLevelPool = new ObjectCache(BonusSegment.Prefab, 0, null, false);

            float sum = 0f;
            foreach (SegmentWorld world in WorldsList)
            {
                sum += world.WorldProbability;

                // An Exclude world lists the segments it must not use; the list is replaced by its
                // complement, e.g. with five Segments and SegmentList {1, 3} the result is {0, 2,
                // 4}.
                if (world.Exclude)
                {
                    bool found = false;
                    // One slot per index that is not listed.
                    int[] copyArray = new int[Segments.Length - world.SegmentList.Length];
                    int j = 0;
                    for (int i = 0; i < Segments.Length; i++)
                    {
                        found = false;
                        foreach (int worldArrayIndex in world.SegmentList)
                        {
                            if (i == worldArrayIndex)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found) { continue; }
                        copyArray[j] = i;
                        j++;
                    }
                    world.SegmentList = copyArray;
                }
            }

            // Divides by the total of all worlds, e.g. weights 2 and 6 become 0.25 and 0.75, so
            // GetPrefab can roll one number in [0,1) against running sums.
            foreach (SegmentWorld world in WorldsList)
            {
                world.WorldProbability = world.WorldProbability / sum;
            }

            // The start node becomes the only frontier node, and GenerateMap then builds
            // GenerationDepth layers from it.
            StartSegment = GetStartNode();
            EndSegments.AddFirst(StartSegment);
            currentNode = StartSegment;
            // Seeds the repeat check so the first generated segment is compared against the start
            // prototype.
            lastSegment = StartSegmentIndex;
            GenerateMap();
            SpawnActive = true;

            currentWorldType = EWorldType.Menu;
        }
    }

    /// <summary>
    /// Shared generator for every roll in this class.
    /// </summary>
    public static System.Random Random = new System.Random();

    private void Start()
    {
        _character = CharacterManager.Instance;
    }

    /// <summary>
    /// Inspector toggles read by Update; each acts once and sets itself back to false.
    /// </summary>
    public bool Debug_ResetMap = false;
    /// <summary>
    /// Makes GetPrefab pick only from the Debug_DefaultPrefabNum indices and makes moveToNextNode
    /// skip world tracking.
    /// </summary>
    public bool Debug_IsDefaultPrefabEnabled = false;
    public int[] Debug_DefaultPrefabNum;
    public bool Debug_ReversOn = false;
    public bool Debug_NormalOn = false;
    public bool IsInit = false;
    private float _bonusLevelAnimationTime;
    private CharacterManager _character;

    private int nodeIndex;
    /// <summary>
    /// Makes GetPrefab cycle only through the WorldsList indices in Debug_WorldNum.
    /// </summary>
    public bool Debug_IsDefaultWorldEnabled;
    public int[] Debug_WorldNum;
    /// <summary>
    /// Segments still to generate in curentWorld; GetPrefab picks a new world when it reaches zero.
    /// </summary>
    public int SegmentsInWorldLeft;
    /// <summary>
    /// World being generated, which runs ahead of the world the player is in.
    /// </summary>
    private SegmentWorld curentWorld;
    private bool _firstWorldSegment;
    private bool _lastWorldSegment;
    /// <summary>
    /// Reset on entering a new world and increased once per step.
    /// </summary>
    private int _worldSegmentsPassed;
    private int chosenSegment;

    private void Update()
    {
        // Debug toggles go through UpdateGenerationDepth so the depth shift matches the new
        // direction.
        if (Debug_ReversOn)
        {
            IsReverseWorld = true;
            UpdateGenerationDepth();
            Debug_ReversOn = false;
        }

        if (Debug_NormalOn)
        {
            IsReverseWorld = false;
            UpdateGenerationDepth();
            Debug_NormalOn = false;
        }
        if (Debug_ResetMap)
        {
            ResetMap();
            Debug_ResetMap = false;
        }

        if (BonusLevelEnabled)
        {
            // Keeps BonusLevelController.animationTime inside one period of
            // _bonusLevelAnimationTime by subtracting a period once it passes it.
            BonusLevelController.animationTime += Time.deltaTime;
            if (BonusLevelController.animationTime > _bonusLevelAnimationTime)
            {
                BonusLevelController.animationTime -= _bonusLevelAnimationTime;
            }
        }

        // A queued node counts as visible if any child collider whose object name starts with MKOL
        // touches the main camera frustum.
        if (ToDelete.Count > 0)
        {
            bool isOk = true;
            int deleted = 0;
            // Planes are recomputed each frame the list is non-empty, since the camera moves.
            cameraPlanes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
            foreach (MapNode n in ToDelete)
            {
                Collider[] colliders = n.RelatedNode.GetComponentsInChildren<Collider>().Where(x => x.gameObject.name.StartsWith("MKOL")).Select(x => x.collider).ToArray();
                if (colliders.Length > 0)
                {
                    n.isVisible = false;
                    bool visible = false;
                    foreach (var collider in colliders)
                    {
                        if (GeometryUtility.TestPlanesAABB(cameraPlanes, collider.bounds))
                        {
                            visible = true;
                            n.isVisible = true;
                        }
                    }

                    // One queued node fully out of view is enough to set isOk false and trigger
                    // DeleteOldNode.
                    if (!visible)
                    {
                        n.isVisible = false;
                        isOk = false;
                        deleted++;
                    }
                }
                else
                {
                    // Nodes without such a collider keep whatever isVisible value they already
                    // had.
                    Debug.LogError("No MeshCollider in MapNode");
                }
            }

            // DeleteOldNode releases every queued node now marked invisible, not only the one
            // found here.
            if (!isOk)
            {
                DeleteOldNode();
            }
        }
    }

    /// <summary>
    /// Acts only on a change, so the two-layer depth shift is not applied twice for the same
    /// direction.
    /// </summary>
    public void SetReverWorld(bool enable)
    {
        if (IsReverseWorld != enable)
        {
            IsReverseWorld = enable;
            UpdateGenerationDepth();
        }
    }

    /// <summary>
    /// Returns the first of the three power-up objects not active in the hierarchy, checked as
    /// collect-all, double points, then life, or null when all three are active; the chosen one is
    /// detached from its parent and its Collectable reset before it is returned.
    /// </summary>
    public GameObject GetPowerUp()
    {
        GameObject curPowerUp = null;
        if (!PowerUpManager.PrefabCollectAll.activeInHierarchy)
        {
            curPowerUp = PowerUpManager.PrefabCollectAll;
        }
        else if (!PowerUpManager.PrefabDoublePoints.activeInHierarchy)
        {
            curPowerUp = PowerUpManager.PrefabDoublePoints;
        }
        else if (!PowerUpManager.PrefabPowerUpLife.activeInHierarchy)
        {
            curPowerUp = PowerUpManager.PrefabPowerUpLife;
        }

        if (curPowerUp != null)
        {
            curPowerUp.transform.parent = null;
            curPowerUp.GetComponent<Collectable>().Reset();
        }

        return curPowerUp;
    }

    /// <summary>
    /// Releases each invisible queued node to where it came from: the bonus pool in the bonus
    /// level, otherwise the menu scene object is deactivated while isMenuSegment is set, otherwise
    /// the pool matching the prototype's Index.
    /// </summary>
    public void DeleteOldNode()
    {
        foreach (MapNode n in ToDelete)
        {
            if (!n.isVisible)
            {
                if (BonusLevelEnabled)
                {
                    BonusLevelPool.ReleaseElement(n.RelatedNode);
                }
                else if (!isMenuSegment)
                {
                    SegmentsPool[n.NodePrefab.Index].ReleaseElement(n.RelatedNode);
                }
                else
                {
                    MenuSegment.SetActive(false);
                    isMenuSegment = false;
                }
                // Removal is collected in _clearList and done after the loop, since a List cannot
                // be changed while a foreach walks it.
                _clearList.Add(n);
                // Each released node is also removed from SplineManager.
                SplineManager.I.Remove(n);
            }
        }

        foreach (var maknNode in _clearList)
        {
            ToDelete.Remove(maknNode);
        }
        _clearList.Clear();

        // Freed slots let the tree grow again up to GenerationDepth, which moveToNextNode raises
        // by one per step.
        if (CreatedDepth < GenerationDepth)
        {
            AddNextNode();
        }
    }

    private List<MapNode> _clearList = new List<MapNode>();
    /// <summary>
    /// Routes through OnNodeChange, which ignores its argument and calls GenerateMap.
    /// </summary>
    public void AddNextNode()
    {
        OnNodeChange(currentNode);
    }

    /// <summary>
    /// Camera frustum planes from the last visibility check in Update.
    /// </summary>
    public Plane[] cameraPlanes;
    /// <summary>
    /// True while the start node is the MenuSegment scene object; set in GetStartNode and cleared
    /// when a node is deleted through the menu branch.
    /// </summary>
    bool isMenuSegment =false;

    /// <summary>
    /// Steps the player onto a child of currentNode; navMeshNum is used as passed when there is one
    /// exit or no exit matches the current spline.
    /// </summary>
    public void moveToNextNode(int navMeshNum = 0)
    {
        // The tree must stay a fixed number of layers ahead of the player, so each step raises the
        // target by one.
        GenerationDepth++;

        // Exits are matched by position: GenerateMap adds children to NodeExits in the same order
        // as NodePrefab.Exits, so counter is also the child index.
        if (currentNode.NodeExits.Count > 1)
        {
            int counter = 0;
            foreach (ConnectionPoint connection in currentNode.NodePrefab.Exits)
            {
                if (connection.splineConnection == SplineMove.Instance.GetCurrentSpline())
                {
                    navMeshNum = counter;
                }
                counter++;
            }
        }
        MapNode nextNode = currentNode.NodeExits[navMeshNum];
        OnNodeEnd();
       
        // Every branch not taken, with all its descendants, goes to ToDelete and leaves the
        // frontier.
        foreach (MapNode forDel in currentNode.NodeExits)
        {
            if (nextNode != forDel)
            {
                DestroyRecursivly(forDel);
            }
        }
        // The node just left is queued too; it stays in the scene until Update sees it off camera.
        ToDelete.Add(currentNode);
        currentNode = nextNode;

        if (!Debug_IsDefaultPrefabEnabled)
        {
            _worldSegmentsPassed++;
            // Entering a new world: the old world gets its end call, the new one its start call
            // with _firstWorldSegment true, and the counters reset.
            if (currentWorldType != currentNode.WorldType)
            {
                _worldSegmentsPassed = 0;
                _lastWorldSegment = false;
                _firstWorldSegment = true;

                CleanWorld(currentWorldType);
                AwakeWorld(currentNode.WorldType);
                currentWorldType = currentNode.WorldType;
                CurrentWorldMinimumSegments = curentWorld.MinimumSegmentsInRow;
            }
            else if (currentNode.NodeExits[0].WorldType != currentWorldType)
            {
                // The first child is in another world, so this is the last segment here and the
                // world's end call is sent with _lastWorldSegment true.
                _lastWorldSegment = true;
                CleanWorld(currentWorldType);
            }
            else if (_firstWorldSegment)
            {
                // Second segment of a world: AwakeWorld is called again, now with
                // _firstWorldSegment false.
                _firstWorldSegment = false;
                AwakeWorld(currentNode.WorldType);
            }
        }
        else
        {
            // With debug prefabs world tracking is off; only the first step leaves Menu and
            // switches to Standard.
            if (currentWorldType == EWorldType.Menu)
            {
                currentWorldType = EWorldType.Standard;
                _character.OnStandardWorld(true);
            }
        }
    }

    private int CurrentWorldMinimumSegments = 1;

    private int _currentWorldIndex = -1;

    /// <summary>
    /// Index of the last world picked in GetPrefab; a weighted roll happens only when it is 0, so
    /// any other world is always followed by world 0.
    /// </summary>
    private int _prevWorldIndex = -1;

    /// <summary>
    /// Sends the end callback for currentWorldType with _lastWorldSegment; the Menu case turns the
    /// menu off instead.
    /// </summary>
    private void CleanWorld(EWorldType type)
    {
        switch (currentWorldType)
        {
            case EWorldType.UfoField:
                _character.OnUfoWorldEnd(_lastWorldSegment);
                break;
            case EWorldType.ShootingField:
                _character.OnShootingFieldEnd(_lastWorldSegment);
                break;
            case EWorldType.Balance:
                _character.OnBalanceWorldEnd(_lastWorldSegment);
                break;
            case EWorldType.Menu:
                _character.OnMenu(false);
                break;
            case EWorldType.Platform:
                _character.OnPlatformWorldEnd(_lastWorldSegment);
                break;
            case EWorldType.BossBattle:
                _character.OnBossBattleWorldEnd(_lastWorldSegment);
                break;

        }
    }

    /// <summary>
    /// Sends the start callback for the given type with _firstWorldSegment, so callers set that
    /// flag before calling.
    /// </summary>
    private void AwakeWorld(EWorldType type)
    {
        switch (type)
        {
            case EWorldType.Standard:
                _character.OnStandardWorld(_firstWorldSegment);
                break;
            case EWorldType.ShootingField:
                _character.OnShootingWorld(_firstWorldSegment);
                break;
            case EWorldType.UfoField:
                _character.OnUfoWorld(_firstWorldSegment);
                break;
            case EWorldType.Platform:
                _character.OnPlatformWorld(_firstWorldSegment);
                break;
            case EWorldType.Balance:
                _character.OnBalanceWorld(_firstWorldSegment);
                break;
            case EWorldType.BossBattle:
                _character.OnBossBattleWorld(_firstWorldSegment);
                break;
        }
    }

    /// <summary>
    /// Post-order walk: children are queued before their parent, and each node leaves EndSegments
    /// so GenerateMap never extends it.
    /// </summary>
    private void DestroyRecursivly(MapNode n)
    {
        foreach (MapNode node in n.NodeExits)
        {
            DestroyRecursivly(node);
        }
        EndSegments.Remove(n);
        ToDelete.Add(n);
    }

    public delegate void WorldEventHandler();

    public void OnNodeChange(MapNode CurrentNode)
    {
        GenerateMap();
    }

    /// <summary>
    /// Reverse mode adds two layers of look-ahead and normal mode removes two; a drop only stops
    /// new layers, GenerateMap never removes existing ones.
    /// </summary>
    public void UpdateGenerationDepth()
    {
        int depthMorphing = -2;
        if (IsReverseWorld)
        {
            depthMorphing = 2;
        }
        GenerationDepth += depthMorphing;
        GenerateMap();
    }

    /// <summary>
    /// Builds one layer per pass, giving each frontier node one child per prefab exit. E.g. with
    /// GenerationDepth 3, CreatedDepth 1 and a frontier of one node with two exits, the first pass
    /// makes two nodes and CreatedDepth becomes 2, and the second pass extends both.
    /// </summary>
    private void GenerateMap()
    {
        while (CreatedDepth < GenerationDepth)
        {
            LinkedList<MapNode> NewEnd = new LinkedList<MapNode>();
            MapNode CurrentNode = null;
            foreach (MapNode node in EndSegments)
            {
                // Parent's chosen index, so the no-world path in GetPrefab can avoid repeating it.
                int lastPrefab = node.OrderNumber;
                foreach (ConnectionPoint exit in node.NodePrefab.Exits)
                {
                    CurrentNode = CreateNode(GetPrefab(lastPrefab), node, exit);
                    // GetPrefab has just stored its pick in lastSegment, so OrderNumber records
                    // the chosen Segments index.
                    CurrentNode.OrderNumber = lastSegment;
                    // Nodes made before any world is chosen count as Standard.
                    CurrentNode.WorldType = curentWorld == null ? EWorldType.Standard : curentWorld.WorldType;

                    // Bonus segments always get the plain collectable setup with no power-up.
                    if (BonusLevelEnabled)
                    {
                        CurrentNode.RelatedNode.transform.FindChild("Collectable")
                            .GetComponent<CollectableManager>().SetCollectable(true, false,
                                CollectableManager.PowerUpType.None);
                    }
                    else
                    {
                        double roll = Random.NextDouble();
                        bool isTowerColectableSpawn = false;

                        // The tower flag is rolled separately from the power-up roll below.
                        if (PowerUpManager.IsTowerSpawn)
                        {
                            if (forceTowerSpawn)
                            {
                                if (Random.NextDouble() < 0.5f)
                                {
                                    isTowerColectableSpawn = true;
                                }
                            }
                            else if (Random.NextDouble() < PowerUpManager.TowerSpawnProbability[UserData.difficultyLevel])
                            {
                                isTowerColectableSpawn = true;
                            }
                        }

                        // A second roll picks the type by checking thresholds in order; e.g. with
                        // LifeSpawnProbability 0.1 and BonusLevelSpawnProbability 0.3, a roll of
                        // 0.2 gives BonusLevel, and a roll above every threshold leaves None.
                        if (roll < PowerUpManager.Probability)
                        {
                            roll = Random.NextDouble();
                            var spawnedPowerUp = CollectableManager.PowerUpType.None;
                            if (roll < PowerUpManager.LifeSpawnProbability)
                            {
                                spawnedPowerUp = CollectableManager.PowerUpType.Life;
                            }
                            else if (roll < PowerUpManager.BonusLevelSpawnProbability)
                            {
                                spawnedPowerUp = CollectableManager.PowerUpType.BonusLevel;
                            }
                            else if (roll < PowerUpManager.DoublePointsSpawnProbability)
                            {
                                spawnedPowerUp = CollectableManager.PowerUpType.DoublePoints;
                            }
                            else if (roll < PowerUpManager.CollectAllSpawnProbability)
                            {
                                spawnedPowerUp = CollectableManager.PowerUpType.CollectAll;
                            }
                            else if (roll < PowerUpManager.DailyChallangeProbability)
                            {
                                spawnedPowerUp = CollectableManager.PowerUpType.DailyChallenge;
                            }
                            else if (roll < PowerUpManager.MysteryBoxProbability)
                            {
                                spawnedPowerUp = CollectableManager.PowerUpType.MysteryBox;
                            }

                            CurrentNode.RelatedNode.transform.FindChild("Collectable")
                                .GetComponent<CollectableManager>()
                                .SetCollectable(false, isTowerColectableSpawn, spawnedPowerUp);
                        }
                        else
                        {
                            CurrentNode.RelatedNode.transform.FindChild("Collectable")
                                .GetComponent<CollectableManager>()
                                .SetCollectable(false, isTowerColectableSpawn, CollectableManager.PowerUpType.None);
                        }
                    }

                    NewEnd.AddLast(CurrentNode);
                    node.NodeExits.Add(CurrentNode);
                }
            }
            // One layer finished, whatever the number of nodes in it.
            CreatedDepth++;

            // While more layers remain in this call, the moving obstacles of the last node made in
            // this layer are switched off; the final layer keeps them.
            if (CreatedDepth < GenerationDepth)
            {
                MovingObstacle[] obsts = CurrentNode.RelatedNode.GetComponentsInChildren<MovingObstacle>();
                foreach (MovingObstacle ob in obsts)
                {
                    ob.gameObject.SetActive(false);
                }
            }
            EndSegments = NewEnd;
        }
    }

    /// <summary>
    /// Builds the root at the origin with identity rotation: the first call ever uses the
    /// MenuSegment scene object and MenuNode, later calls take a StartSegmentIndex segment from its
    /// pool, or a bonus segment in the bonus level.
    /// </summary>
    private MapNode GetStartNode()
    {

        MapNode Start = new MapNode();
        Start.Position = new Vector3(0,0,0);
        Start.NodePrefab = BonusLevelEnabled ? BonusSegment : Segments[StartSegmentIndex];
        if (BonusLevelEnabled)
        {
            Start.RelatedNode = BonusLevelPool.GetElement();
        }
        else
        {
            if (!IsInit)
            {
                Start.RelatedNode = MenuSegment;
                Start.NodePrefab = MenuNode;
                // The menu start happens only once; ResetMap later gets a pooled start.
                IsInit = true;
                isMenuSegment = true;
            }
            else
            {
                Start.RelatedNode = SegmentsPool[StartSegmentIndex].GetElement();
            }
        }
        
        Start.RelatedNode.transform.rotation = Quaternion.identity;
        Start.TotalRotation = Quaternion.identity;

        Start.RelatedNode.transform.position = new Vector3(0, 0, 0);
        Start.RelatedNode.name += "_" + Start.nodeIdentifier;
        Start.RelatedNode.SetActive(true);
        // The start segment has its moving obstacles switched off and no collectable.
        MovingObstacle[] obsts = Start.RelatedNode.GetComponentsInChildren<MovingObstacle>();
        foreach (MovingObstacle ob in obsts)
        {
            ob.gameObject.SetActive(false);
        }

        CollectableManager collectable = Start.RelatedNode.GetComponentInChildren<CollectableManager>();
        collectable.SetCollectable(false, false, CollectableManager.PowerUpType.None);

        return Start;
    }

    //Создание нового сегмента на основе предыдущего и смежной грани
    private MapNode CreateNode(PrefabPrototype Prototype, MapNode Previous, ConnectionPoint Exit)
    {
        // Rotation and VerticalRotation count quarter turns accumulated from the parent: East adds
        // 1, South 2, West 3; down adds 1 and up adds 3, which is one quarter turn the other way.
        // Rot and VertRot keep only this exit's turn.
        MapNode Result = new MapNode();
        Result.NodePrefab = Prototype;
        Result.Rotation = Previous.Rotation;

        int Rot = 0;
        int VertRot = 0;
        switch (Exit.Direction)
        {
            case WorldDirection.North:
                Rot = 0;
                break;
            case WorldDirection.East:
                Result.Rotation++;
                Rot = 1;
                break;
            case WorldDirection.South:
                Result.Rotation += 2;
                Rot = 2;
                break;
            case WorldDirection.West:
                Result.Rotation += 3;
                Rot = 3;
                break;
        }

        Result.VerticalRotation = Previous.VerticalRotation;
        switch (Exit.Vertical)
        {
            case VerticalDirection.forward:
                VertRot = 0;
                break;
            case VerticalDirection.down:
                Result.VerticalRotation++;
                VertRot = 1;
                break;
            case VerticalDirection.up:
                Result.VerticalRotation += 3;
                VertRot = 3;
                break;
        }

        if (BonusLevelEnabled)
        {
            Result.RelatedNode = BonusLevelPool.GetElement();
        }
        else
        {
            Result.RelatedNode = SegmentsPool[Result.NodePrefab.Index].GetElement();
        }

        Result.RelatedNode.transform.position = Vector3.zero;

        Result.RelatedNode.transform.rotation = Quaternion.identity;
        // Orientation is built from the counts here and replaced by TotalRotation further down.
        Result.RelatedNode.transform.rotation = Quaternion.AngleAxis(90 * Result.Rotation, Vector3.up);
        Result.RelatedNode.transform.rotation *= Quaternion.AngleAxis(90 * Result.VerticalRotation, Result.RelatedNode.transform.right);

        // The manager's own transform moves onto each new segment and accumulates the same turns.
        transform.position = Vector3.zero;
        transform.localRotation *= Quaternion.AngleAxis(90 * Rot, Vector3.up);
        transform.localRotation *= Quaternion.AngleAxis(90 * VertRot, Vector3.right);
        // Composes the parent's rotation with this exit's yaw then pitch, e.g. a parent at
        // identity and an East exit give a 90° turn about up.
        Result.TotalRotation = Previous.TotalRotation * Quaternion.AngleAxis(90 * Rot, Vector3.up) * Quaternion.AngleAxis(90 * VertRot, Vector3.right);
        // Each Euler angle in whole quarter turns, e.g. a y angle of 270 gives 3.
        Result.ID[0] = (int)Result.TotalRotation.eulerAngles.x / 90;
        Result.ID[1] = (int)Result.TotalRotation.eulerAngles.y / 90;
        Result.ID[2] = (int)Result.TotalRotation.eulerAngles.z / 90;

        // Puts this segment's entrance on the parent's exit point.
        Result.Position = RelativePosition(Previous, Result, Exit) + Previous.Position;
        Result.RelatedNode.transform.position = Result.Position;

        transform.position = Result.Position;
        
        Result.RelatedNode.transform.localRotation = Result.TotalRotation;

        Result.RelatedNode.SetActive(true);
        // The true argument includes inactive mines, so any inactive mine holder is switched back
        // on.
        foreach (RoboMineController mine in Result.RelatedNode.GetComponentsInChildren<RoboMineController>(true))
        {
            mine.transform.parent.gameObject.SetActive(true);
        }
        return Result;
    }

    //Позиция сегмента в пространстве: смещение от прошлого сегмента

    private Vector3 RelativePosition(MapNode First, MapNode Second, ConnectionPoint Exit)
    {
        // Both points are already in world orientation, so adding this to the parent's position
        // makes Second.Position plus its entrance offset equal First.Position plus its exit
        // offset.
        return ConnectionPosition(First, Exit) - ConnectionPosition(Second, Second.NodePrefab.Entrance);
    }

    //Позиция грани сегмента в локальных координатах
    public Vector3 ConnectionPosition(MapNode Segment, ConnectionPoint ex)
    {
        // Offsets are measured from the segment centre: the Direction value picks the side and
        // Field picks the cell along it.
        float x;
        float y; // vertical
        float z;
        float height = 0f;
        if (BonusLevelEnabled)
        {
            height = BonusSegmentHeight;
        }
        else
        {
            height = SegmentHeight;
        }

        // Direction values 0 and 1 take x from the cell column and z at 0 or half the prefab
        // depth; 2 and 3 put x at half the prefab width and take z from the cell row. E.g. Field 0
        // on a 3-cell-wide prefab with SegmentWidth 5 gives x = 0.5*5 - 3*5*0.5 = -5.
        if ((int)ex.Direction / 2 == 0)
        {

            x = (ex.Field + 0.5f) * SegmentWidth - Segment.NodePrefab.Width * SegmentWidth * 0.5f;
            z = (int)ex.Direction * height / 2 * Segment.NodePrefab.Height;
        }
        else
        {
            x = (int)ex.Direction / 2 * SegmentWidth / 2 * Segment.NodePrefab.Width;
            z = (ex.Field + 0.5f) * height - Segment.NodePrefab.Height * height * 0.5f;

        }
        // Each step of the Vertical value raises the point by 20 units.
        y = (int)ex.Vertical * 20;
        // x and z are negated, then the point is turned by the segment's TotalRotation.
        Vector3 Result = new Vector3(-x, y, -z);
        return Segment.TotalRotation * Result;
    }

    /// <summary>
    /// Segments index of the most recent pick; seeded with StartSegmentIndex in Awake.
    /// </summary>
    private int lastSegment = -1;

    /// <summary>
    /// Chooses the next prototype by precedence: bonus level, debug prefab list, debug world list,
    /// weighted worlds, then a uniform pick when WorldsList is empty; lastPrefab is used only by
    /// that last path.
    /// </summary>
    private PrefabPrototype GetPrefab(int lastPrefab = -1)
    {

        if (BonusLevelEnabled)
        {
            return BonusSegment;
        }

        if (Debug_IsDefaultPrefabEnabled)
        {
            // Random.Next() is non-negative, so the modulo gives a valid list position; the index
            // found there is clamped into Segments.
            chosenSegment = Random.Next() % Debug_DefaultPrefabNum.Length;
            return Segments[Mathf.Clamp(Debug_DefaultPrefabNum[chosenSegment], 0, Segments.Length - 1)];
        }

        if (Debug_IsDefaultWorldEnabled)
        {
            // Debug worlds use their start segment on entry and their end segment when one segment
            // is left.
            if (SegmentsInWorldLeft == 0)
            {
                int rndNum = Random.Next() % Debug_WorldNum.Length;
                curentWorld = WorldsList[Debug_WorldNum[rndNum]];
                SegmentsInWorldLeft = curentWorld.MinimumSegmentsInRow;
            }

            if (!curentWorld.WorldStart)
            {
                curentWorld.WorldStart = true;
                chosenSegment = curentWorld.StartSegment;
            }
            else if (SegmentsInWorldLeft == 1)
            {
                chosenSegment = curentWorld.EndSegment;

                curentWorld.WorldStart = false;
            }
            else
                chosenSegment = curentWorld.SegmentList[Random.Next() % curentWorld.SegmentList.Length];

            SegmentsInWorldLeft--;
        }
        else
        {
            if (WorldsList.Length > 0)
            {
                // A new world is picked only when the previous one has run out.
                if (SegmentsInWorldLeft == 0)
                {
                    int worldIndex = 0;
                    float cur = 0f;
                    // Only after world 0 is a weighted roll made, walking running sums, e.g. 0.25
                    // and 0.75 with a roll of 0.6 pick world 1; otherwise worldIndex stays 0.
                    if (_prevWorldIndex == 0)
                    {
                        float rndWorld = (float)Random.NextDouble();
                        for (int i = 0; i < WorldsList.Length; i++)
                        {
                            cur += WorldsList[i].WorldProbability;
                            if (rndWorld < cur)
                            {
                                worldIndex = i;
                                break;
                            }
                        }
                    }

                    // Until the tutorial is done, world 0 is always used.
                    if (TutorialController.IsDone)
                    {
                        curentWorld = WorldsList[worldIndex];
                    }
                    else
                    {
                        curentWorld = WorldsList[0];
                    }

                    // Endless worlds do not count down SegmentsInWorldLeft below.
                    EndlessWorld = curentWorld.Endless;

                    SegmentsInWorldLeft = curentWorld.MinimumSegmentsInRow;
                    _prevWorldIndex = worldIndex;
                }

                // A StartSegment or EndSegment of -1 means the world has none, so a normal pick is
                // made.
                if (!curentWorld.WorldStart && curentWorld.StartSegment > -1)
                {
                    curentWorld.WorldStart = true;
                    chosenSegment = curentWorld.StartSegment;
                }
                else if (SegmentsInWorldLeft == 1 && curentWorld.EndSegment > -1)
                {
                    chosenSegment = curentWorld.EndSegment;
                }
                else
                {
                    int chosenTempInWorld = 0;
                    bool isStart = false;

                    // After index 13 the next two normal picks, and after 14 or 15 the next one,
                    // leave out the last three SegmentList entries; before the tutorial is done
                    // every pick does.
                    if (lastSegment == 13)
                    {
                        restrictedPool = 2;
                    }
                    else if (lastSegment == 14 || lastSegment == 15)
                    {
                        restrictedPool = 1;
                    }
                    
                    // do not spawn mountains after auto run in the end of level. 
                    if (restrictedPool > 0 || !TutorialController.IsDone)
                    {
                        chosenTempInWorld = Random.Next()%(curentWorld.SegmentList.Length - 3);
                        isStart = true;
                        restrictedPool--;
                    }
                    else
                    {
                        chosenTempInWorld = Random.Next() % (curentWorld.SegmentList.Length);
                    }
                    chosenSegment = curentWorld.SegmentList[chosenTempInWorld];
                    // While currentNode's prototype has DontRepeat, a pick equal to lastSegment is
                    // redrawn from the same range, giving up with an error after the retry limit
                    // and keeping the repeat.
                    if (currentNode.NodePrefab.DontRepeat && curentWorld.SegmentList.Length > 1)
                    {
                        int occurKillSwitch = 0;
                        if (chosenSegment == lastSegment)
                        {
                            int arSize = isStart
                                ? curentWorld.SegmentList.Length - 3
                                : curentWorld.SegmentList.Length;
                            int index = Random.Next() % arSize;
                            chosenSegment = curentWorld.SegmentList[index];
                            while (lastSegment == chosenSegment)
                            {
                                index = Random.Next() % arSize;
                                chosenSegment = curentWorld.SegmentList[index];
                                occurKillSwitch++;

                                if (occurKillSwitch > 10)
                                {
                                    Debug.LogError("Infinity Loop");
                                    break;
                                }
                            }
                        }
                    }
                }

                if (!EndlessWorld)
                {
                    SegmentsInWorldLeft--;
                }
                
                // Some picks demand room after them: 13 raises SegmentsInWorldLeft to at least 6
                // and 54 to at least 8, e.g. 2 left after picking 13 becomes 6.
                if (chosenSegment == 13 )
                {
                    if (SegmentsInWorldLeft < 6)
                    {
                        SegmentsInWorldLeft += (6 - SegmentsInWorldLeft);
                    }
                }
                else if (chosenSegment == 54 && SegmentsInWorldLeft < 8)
                {
                    SegmentsInWorldLeft += (8 - SegmentsInWorldLeft);
                }

                // Clearing WorldStart makes this world open with its start segment the next time
                // it is chosen.
                if (SegmentsInWorldLeft == 0)
                {
                    curentWorld.WorldStart = false;
                }
            }
            else
            {
                // Uniform pick that differs from the parent's index passed in lastPrefab.
                chosenSegment = Random.Next()%(Segments.Length);
                while (chosenSegment == lastPrefab)
                {
                    chosenSegment = Random.Next()%(Segments.Length);
                }
            }
        }
        lastSegment = chosenSegment;
        return Segments[chosenSegment];
    }

    /// <summary>
    /// Remaining restricted picks set by GetPrefab; it can go below zero, which acts like zero.
    /// </summary>
    private int restrictedPool;

    /// <summary>
    /// Rebuilds the track from scratch: ends the current world, returns every pooled object, resets
    /// depth to 2 or BonusGenerationDepth, makes a new start node and restarts in WorldsList[0].
    /// </summary>
    private void ResetMap()
    {
        // The end callback is sent as the world's last segment, then the flag is cleared.
        _lastWorldSegment = true;
        CleanWorld(currentWorldType);
        _lastWorldSegment = false;
        foreach (ObjectCache cache in SegmentsPool)
        {
            if (cache != null)
            {
                cache.ReleaseAll();
            }
        }
        BonusLevelPool.ReleaseAll();
        ToDelete.Clear();
        SplineManager.I.Clear();
        CreatedDepth = 0;
        if (BonusLevelEnabled)
        {
            GenerationDepth = BonusGenerationDepth;
        }
        else
        {
            GenerationDepth = 2;
        }
        SpawnActive = false;
        // SpawnActive is false only while the start node is built.
        StartSegment = GetStartNode();
        SpawnActive = true;
        EndSegments.Clear();
        EndSegments.AddFirst(StartSegment);

        CleanWorld(currentWorldType);

        currentNode = StartSegment;

        curentWorld.WorldStart = false;

        curentWorld = WorldsList[0];
        // World 0 is marked started so its StartSegment is not used right after the reset start
        // node, and _prevWorldIndex 0 below makes the next world choice a weighted roll.
        curentWorld.WorldStart = true;
        currentWorldType = curentWorld.WorldType;
        currentNode.WorldType = curentWorld.WorldType;
        SegmentsInWorldLeft = curentWorld.MinimumSegmentsInRow;
        _firstWorldSegment = true;
        AwakeWorld(currentWorldType);
        _prevWorldIndex = 0;

        GenerateMap();

        if (BonusLevelEnabled)
        {
            CurvatureManager.Instance.Restart();
        }
        PlayerMove.Instance.ResetPosition();
    }

    public void OnBonusLevel()
    {
        // The flag is set before ResetMap so the rebuild uses the bonus pool and
        // BonusGenerationDepth.
        BonusLevelEnabled = true;
        PlayerMove.Instance.StartFly();
        ResetMap();
    }

    public void OnNormalLevel(bool wasBonusLevel)
    {
        // Cleared before ResetMap so the rebuild uses the normal pools and depth 2; wasBonusLevel
        // reaches StartRun negated.
        BonusLevelEnabled = false;
        PlayerMove.Instance.StartRun(!wasBonusLevel);
        ResetMap();
    }

    public void CloseBonusLevel()
    {
        GameManager.Instance.OnBonusLevelExit();
    }
}
