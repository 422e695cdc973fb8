/*
 * Manages mystery boxes stored in UserData.MysteryBoxes: adding a box, opening one for a random
 * prize, and keeping the three counter labels in step. StartLottery spends a box, rolls the prize
 * through GetPrize, and plays the open animation and particle effect. After 0.35 s, ShowPrize
 * hides the box and shows the prize object; 3 s later, ResetAnimation brings the box back to idle.
 * currentObject carries the chosen prize between these steps.
 */
using UnityEngine;

public class MysteryBoxManager : SingletonBehaviour<MysteryBoxManager> {
    public ItemController ImmortalController;
    public ItemController ReviveController;
    public ItemController MysteryBoxController;
    public GameObject ImmortalPrize;
    public GameObject RevivePrize;
    public GameObject CoinPrize;

    public Animation BoxAnimation;

    public UILabel WindowCountingText;    
    public UILabel MenuCountingText;
    public ParticleSystem BoxEffect;

    public bool animate;
    public float animationTime = 1f;
    float _animationTimer = 1f;

    public bool Debug_AddBox = false;

    public static int MysteryBoxCount = 0;

    void Start () {
        SetHudInfo();
        ImmortalPrize.SetActive(false);
        RevivePrize.SetActive(false);
        CoinPrize.SetActive(false);
	}

    void SetHudInfo() {
        // The menu badge's parent is hidden when no boxes are left; the two other labels show 0.
        if (UserData.MysteryBoxes > 0) {
            MysteryBoxController.CounterText[0].text = UserData.MysteryBoxes.ToString();
            WindowCountingText.text = "Left: " + UserData.MysteryBoxes.ToString();
            MenuCountingText.transform.parent.gameObject.SetActive(true);
            MenuCountingText.text = string.Empty+UserData.MysteryBoxes.ToString();
        }
        else {
            MysteryBoxController.CounterText[0].text = "0";
            WindowCountingText.text = "Left: 0";
            MenuCountingText.transform.parent.gameObject.SetActive(false);
            MenuCountingText.text = string.Empty+UserData.MysteryBoxes.ToString();
        }
    }

    void Update() {
        // Setting this inspector flag adds one box and then clears the flag, so each setting adds
        // exactly one box.
        if (Debug_AddBox) {
            AddMysteryBox();
            Debug_AddBox = false;
        }
    }

    public void ResetAnimation() {
        // Cancelling first keeps a pending scheduled reset from running again after a manual call.
        CancelInvoke("ResetAnimation");
        BoxAnimation.gameObject.SetActive(true);
        // currentObject is null before the first prize has been drawn.
        if (currentObject != null) {
            currentObject.SetActive(false);
        }
        BoxAnimation.Play("idle");
    }

    public void PlayMysteryScene()
    {
        AddMysteryBox();
    }

    public void AddMysteryBox() {
        UserData.MysteryBoxes++;
        UserData.Save();
        SetHudInfo();
    }

    public void GetPrize() {
        // The roll splits into roughly equal thirds. For example, 0.2 gives 500 coins, which are
        // saved at once; 0.5 gives an immortal item; 0.8 gives a revive item.
        double rnd = WorldManager.Random.NextDouble();
        _animationTimer = animationTime;
        if (rnd < 0.333) {
            currentObject = CoinPrize;
            UserData.coins += 500;
            UserData.Save();
        }
        else if (rnd < 0.666) {
            currentObject = ImmortalPrize;
            ImmortalController.AddItem();
        }
        else {
            currentObject = RevivePrize;
            ReviveController.AddItem();
        }
        animate = true;
    }

    public void StartLottery() {
        if (UserData.MysteryBoxes > 0) {
            // Any pending ShowPrize is dropped, and ResetAnimation hides the previous prize and
            // reactivates the box before the new roll.
            CancelInvoke("ShowPrize");
            ResetAnimation();
            GetPrize();

            BoxAnimation.Play("MysteryBox_open");
            UserData.MysteryBoxes--;
            UserData.Save();
            SetHudInfo();

            BoxEffect.Stop();
            BoxEffect.Play();
            Invoke("ShowPrize", 0.35f);
        }
        else {
            // With no boxes left, only a message is shown and the count is not touched.
            MenuManager.SetText("0 Mystery Spheres");
            BoxEffect.Stop();
        }
    }

    GameObject currentObject;
    void ShowPrize() {
        BoxAnimation.gameObject.SetActive(false);
        // This relies on currentObject, which GetPrize sets because StartLottery calls it before
        // scheduling this method.
        currentObject.SetActive(true);
        Invoke("ResetAnimation", 3f);
    }
}
