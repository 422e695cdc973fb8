/*
 * Runs a daily challenge in which the player collects four parts, keeping progress in ChallengeId
 * and PartNumber and storing it in PlayerPrefs. Awake loads saved progress. GetCollectable hands
 * out the shared challenge pickup while a challenge is still open. The static CollectElement moves
 * PartNumber forward, flashes the HUD preview, and on the last part marks the challenge done and
 * grants the prize. The pickup material and the preview slots each show a quarter of one texture
 * cell: ChallengeId picks the row and the part number picks the quadrant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyChallenge : SingletonBehaviour<DailyChallenge>
{
    /// <summary>
    /// Ids run from 0 to this value inclusive. GoToNextChallange wraps to 0 after it, and
    /// UpdateHudInfo uses the row just past it for empty slots.
    /// </summary>
    public static int MaxChallengeId = 6;
    public static int TotalParts = 4;
    public static int ChanalngeLength = 8;

    public static float texturePartOffset = 0.0625f;
    public static float texturePictureOffset = 0.125f;

    public int ChallengeId;
    public int PartNumber;
    public bool IsChallengeFinished;
    public bool ChallangeDone;

    public GameObject MeshPrefab;
    public Material[] MaterialPool;
    public UITexture[] PreviewTexture;
    public GameObject DailyInfo;
    public Material CollectableMaterial;

    private UnityEngine.Object[] objects;
    private bool[] ElementsCollected;
    private List<Renderer> DisplayObjects;
    private int textureSize;
    private int _activeaPartNumber;
    private GameObject _activePart;
    private Rect _uvStartRect;

    void Awake()
    {
        DisplayObjects = new List<Renderer>();
        // With ChanalngeLength 8, textureSize is 16, the part offset is 1/16 = 0.0625 and the
        // picture offset is 1/8 = 0.125. These overwrite the static initializers each time an
        // instance wakes.
        textureSize = ChanalngeLength * 2;
        texturePartOffset = 1.0f / textureSize;
        texturePictureOffset = 1.0f / ChanalngeLength;
        _uvStartRect = new Rect(0.3535f, 0, 0.0625f, 0.0625f);
        DailyInfo.SetActive(false);
        Load();
    }

	void Start ()
    {

	}

    public void ShowDisplayElements()
    {
        UpdateHudInfo();
        DailyInfo.SetActive(true);
        // Cancelling first restarts the two-second timer, so a quick second pickup keeps the panel
        // up for a full two seconds instead of being hidden by the earlier call.
        CancelInvoke("HideDisplayElements");
        Invoke("HideDisplayElements", 2.0f);
    }

    public void HideDisplayElements()
    {
        Debug.Log("Hide");
        DailyInfo.SetActive(false);
    }

    public void LoadChallenge()
    {
        // Ids past the last challenge latch IsChallengeFinished, and GetCollectable then returns
        // null.
        if (ChallengeId > MaxChallengeId)
        {
            IsChallengeFinished = true;
        }

        if (!IsChallengeFinished)
        { 
        }
        ResetMaterial();
    }

    void ResetMaterial()
    {
        SetCollectableMaterial();
    }

    public GameObject GetCollectable()
    {
        // Null means no pickup should spawn: either every challenge is finished or all parts of
        // the current one are collected.
        if (IsChallengeFinished || ChallangeDone)
        {
            return null;
        }

        GameObject collectable = WorldManager.Instance.PowerUpManager.PrefabChallange;
        _activePart = collectable;
        _activeaPartNumber = PartNumber;
        return collectable;
    }

    void SetCollectableMaterial()
    {
        Rect uv = _uvStartRect;
        // The parts form a 2x2 grid inside the challenge's cell. For PartNumber 3 and ChallengeId
        // 2: x = start + 1*0.0625*0.5 = start + 0.03125; y = 2*0.0625 + (3/2)*0.03125 = 0.15625;
        // width and height become 0.03125.
        uv.x += (PartNumber % 2 * uv.width * 0.5f);
        uv.width /= 2;
        uv.y = (ChallengeId * uv.height) + (PartNumber / 2 * (uv.height / 2));
        uv.height /= 2;

        CollectableMaterial.mainTextureOffset = new Vector2(uv.x, uv.y);
        CollectableMaterial.mainTextureScale = new Vector2(uv.width, uv.height);
    }

    public static void CollectElement(Transform element, bool inPlace = false)
    {
        // The Transform must carry a Collectable with a displayObject, or this line throws before
        // any progress is counted.
        DailyChallenge.Instance.DisplayObjects.Add(element.GetComponent<Collectable>().displayObject.renderer);
        DailyChallenge.Instance.PartNumber++;
        DailyChallenge.Instance.ShowDisplayElements();
        DailyChallenge.Instance._activePart = null;
        // The test is equality rather than >=, so the prize branch runs once, on the pickup that
        // brings the count to exactly TotalParts.
        if (TotalParts == DailyChallenge.Instance.PartNumber)
        {
            DailyChallenge.Instance.ChallangeDone = true;
            NGuiHud.Instance.WriteInfo("Challange Complete");
            MenuDailyChallange.Instance.GivePrize();
            MenuDailyChallange.AddChallangeCoins = true;
        }
        // Runs after the increment so the pickup material already shows the next quadrant.
        DailyChallenge.Instance.SetCollectableMaterial();
    }
    public void GoToNextChallange()
    {
        DailyChallenge.Instance.PartNumber = 0;
        DailyChallenge.Instance.ChallengeId++;
        // Example: id 6 increments to 7, which is past MaxChallengeId, so it becomes 0.
        // LoadChallenge therefore never sees an id above the maximum from this path.
        if (DailyChallenge.Instance.ChallengeId > MaxChallengeId)
        {
            DailyChallenge.Instance.ChallengeId = 0;
        }
        DailyChallenge.Instance.LoadChallenge();
        // ChallangeDone is cleared last. LoadChallenge only refreshes the material, and
        // GetCollectable checks this flag.
        ChallangeDone = false;
    }

    public void Save()
    {

        PlayerPrefs.SetInt("ChallangeId", ChallengeId);
        PlayerPrefs.SetInt("ChallangePartNumber", PartNumber);
        PlayerPrefs.Save();
    }

    public void Load()
    {
        // Missing keys read as 0, so a fresh install starts at challenge 0, part 0.
        ChallengeId = PlayerPrefs.GetInt("ChallangeId");
        PartNumber = PlayerPrefs.GetInt("ChallangePartNumber");
        ChallangeDone = false;
        // Restores the completed state when all parts were collected before saving.
        if (PartNumber == TotalParts)
        {
            ChallangeDone = true;
        }
    }

    public void UpdateHudInfo()
    {
        // PreviewTexture must hold at least TotalParts entries.
        for (int i=0; i<TotalParts; i++)
        {
            if (i < PartNumber)
            {
                // Collected slots get the same quadrant UV that SetCollectableMaterial gives part
                // i.
                Rect uv = _uvStartRect;
                uv.x += (i % 2 * uv.width * 0.5f);
                uv.width /= 2;
                uv.y = (ChallengeId * uv.height) + (i / 2 * (uv.height / 2));
                uv.height /= 2;
                PreviewTexture[i].uvRect = uv;
            }
            else
            {
                Rect uv = _uvStartRect;
                // Uncollected slots show a full start-size cell at row MaxChallengeId + 1, which
                // is y = 7*0.0625 = 0.4375.
                uv.y = (MaxChallengeId + 1) * uv.height;
                PreviewTexture[i].uvRect = uv;
            }
        }
    }

    public void Reset()
    {
        ChallengeId = 0;
        PartNumber = 0;
        // Save and then Load, so the stored progress and ChallangeDone both reflect the reset
        // before the material is rebuilt.
        Save();
        Load();
        LoadChallenge();
    }

    void OnDestroy()
    {
        Save();
    }
}
