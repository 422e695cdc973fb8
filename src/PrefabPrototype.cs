/*
 * Describes the track pieces a world map is built from. PrefabPrototype holds a segment's type,
 * size, prefab and entrance and exit ConnectionPoints, and MapNode places one prototype in the map
 * with its rotation and links to the nodes that follow it. A static table of random Guids, shared
 * by all prototypes, gives each combination of segment type and three ID values its own
 * identifier, which MapNode.nodeIdentifier looks up. PowerUps turns its spawn weights into
 * cumulative thresholds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Pair<T>
{
    public T First;
    public T Second;

    public Pair()
    {
    }

    public Pair(T f, T s)
    {
        First = f;
        Second = s;
    }

    /// <summary>
    /// Returns a new pair with the two values exchanged and leaves this pair unchanged.
    /// </summary>
    public Pair<T> Swap()
    {
        Pair<T> res = new Pair<T>();
        res.First = Second;
        res.Second = First;
        return res;
    }
}

[Serializable]
public class ConnectionPoint
{
    public WorldDirection Direction;
    public VerticalDirection Vertical;
    public int Field;
    public int splineConnection;
    public WorldManager.EWorldType NextWorld;
}

[Serializable]
public class PrefabPrototype
{
    public enum ESegmentType
    {
        Forward, //0
        Bonus, //1
        TurnLeft, //2
        TurnRight, //3
        Up, //4
        Down, //5
        Cross, //6
        SpeedUpLevel, //7
        Menu,
        Hill,
        RuraF,
        RuraG,
        Fork,
        Dom,
        DomExit
    }
    
    public int Index = -1;
    public string name;
    public ESegmentType Type;
    public float Width;
    public float Height;

    public ConnectionPoint Entrance;
    public ConnectionPoint[] Exits;

    public GameObject Prefab;

    public bool DontRepeat;

    /// <summary>
    /// These 16 entries are discarded: the static constructor replaces the array before any member
    /// of the class can be used.
    /// </summary>
    private static Guid[] nodeIdentifierTab = new Guid[]{Guid.NewGuid(),Guid.NewGuid(),Guid.NewGuid(),Guid.NewGuid(),
                                                         Guid.NewGuid(),Guid.NewGuid(),Guid.NewGuid(),Guid.NewGuid(),
                                                         Guid.NewGuid(),Guid.NewGuid(),Guid.NewGuid(),Guid.NewGuid(),
                                                         Guid.NewGuid(),Guid.NewGuid(),Guid.NewGuid(),Guid.NewGuid()};

    static PrefabPrototype()
    {
        // 15 segment types times 4*4*4 ID combinations gives 960 entries, matching the index
        // MapNode.nodeIdentifier computes, so adding an ESegmentType member needs this size
        // raised. Guid.NewGuid makes fresh values on each initialisation, so identifiers differ
        // between runs.
        nodeIdentifierTab = new Guid[15 * 4 * 4 * 4];
        for (int i = 0; i < nodeIdentifierTab.Length; i++)
        {
            nodeIdentifierTab[i] = Guid.NewGuid();
        }
    }

    public static Guid[] nodeIdentifier
    {
        get { return nodeIdentifierTab; }
    }

    /// <summary>
    /// Rebuilds the table with new Guids, so an identifier read before this call no longer matches
    /// afterwards.
    /// </summary>
    public static void EditorInit()
    {
        nodeIdentifierTab = new Guid[15 * 4 * 4 * 4];
        for (int i = 0; i < nodeIdentifierTab.Length; i++)
        {
            nodeIdentifierTab[i] = Guid.NewGuid();
        }
    }
}

[Serializable]
public class PowerUps
{
    public bool IsTowerSpawn = false;

    public GameObject PrefabPowerUpLife;
    public float LifeSpawnProbability = 0.25f;

    public GameObject PrefabPowerUpBonus;
    public float BonusLevelSpawnProbability = 0.5f;

    public GameObject PrefabDoublePoints;
    public float DoublePointsSpawnProbability = 0.75f;

    public GameObject PrefabCollectAll;
    public float CollectAllSpawnProbability = 1.0f;

    public GameObject PrefabChallange;
    public float DailyChallangeProbability = 1.0f;

    public GameObject PrefabMysteryBox;
    public float MysteryBoxProbability = 1.0f;

    public GameObject PrefabTower;
    public float[] TowerSpawnProbability = new float[] {0.0f, 0.5f, 0.8f};

    public Transform PowerUpParent;
    public float Probability = 0.1f;

    /// <summary>
    /// Converts the six weights into cumulative thresholds ending at 1, so one uniform roll can be
    /// compared against them in order. With the defaults the sum is 4.5, giving about 0.056, 0.167,
    /// 0.333, 0.556, 0.778 and 1.0. A second call would treat the thresholds as weights and change
    /// them.
    /// </summary>
    public void Normalize()
    {
        float sum = LifeSpawnProbability + BonusLevelSpawnProbability + DoublePointsSpawnProbability +
                    CollectAllSpawnProbability + DailyChallangeProbability + MysteryBoxProbability;
        float val = 0.0f;

        LifeSpawnProbability /= sum;
        val = LifeSpawnProbability;

        BonusLevelSpawnProbability = val + BonusLevelSpawnProbability / sum;
        val = BonusLevelSpawnProbability;

        DoublePointsSpawnProbability = val + DoublePointsSpawnProbability / sum;
        val = DoublePointsSpawnProbability;

        CollectAllSpawnProbability = val + CollectAllSpawnProbability / sum;
        val = CollectAllSpawnProbability;

        DailyChallangeProbability = val + DailyChallangeProbability / sum;
        val = DailyChallangeProbability;

        MysteryBoxProbability = val + MysteryBoxProbability / sum;
    }
}

[Serializable]
public class MapNode
{
    public int OrderNumber = -1;
    [HideInInspector]
    public WorldManager.EWorldType WorldType;
    public int SegmentsInWorldLeft = 0;
    public Vector3 Position;

    public PrefabPrototype NodePrefab;

    public List<MapNode> NodeExits = new List<MapNode>();

    public GameObject RelatedNode = null;

    public bool isVisible = false;

    public Quaternion TotalRotation = Quaternion.identity;

    private int _rotation;
    public int Rotation
    {
        get { return _rotation; }
        // C# modulo keeps the sign, so 5 becomes 1 but -1 stays -1; only non-negative input ends
        // in 0..3.
        set { _rotation = value % 4; }
    }

    private int _verticalRotation;
    public int VerticalRotation
    {
        get { return _verticalRotation; }
        // Same rule as Rotation: only non-negative input ends in 0..3.
        set { _verticalRotation = value % 4; }
    }

    public int[] ID = new int[3];
    public Guid nodeIdentifier
    {
        get
        {
            // Index is type*64 + ID[0]*16 + ID[1]*4 + ID[2], so each ID element must be 0..3 and
            // NodePrefab must be set; for example TurnLeft (2) with ID {1,0,3} reads entry
            // 128+16+3 = 147.
            return PrefabPrototype.nodeIdentifier[
                (int) NodePrefab.Type * 4 * 4 * 4 + ID[0] * 4 * 4 + ID[1] * 4 +
                ID[2]];
        }
    }
}

[Serializable]
public class SegmentWorld
{
    public bool Exclude = false;
    public string Name = "<color=\"green\">World</color>";
    public WorldManager.EWorldType WorldType = WorldManager.EWorldType.Standard;
    public int MinimumSegmentsInRow = 1;

    public float WorldProbability = 0.1f;

    public bool Endless = false;
    public bool WorldStart = false;

    public int StartSegment, EndSegment;

    public int[] SegmentList;
}
