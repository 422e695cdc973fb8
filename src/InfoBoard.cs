/*
 * Mirrors the saved player data onto menu labels and a level progress bar. Start loads the data,
 * paints the labels once, then subscribes InfoChanged to UserData.OnDataChange so later changes
 * repaint them; OnDestroy removes that handler. Awake resets the event first, so handlers from
 * before are dropped before this object subscribes.
 */
using UnityEngine;

public class InfoBoard : SingletonBehaviour<InfoBoard>
{
	public UILabel CoinsText;
	public UILabel DiamondsText;
	public UILabel RocketsText;
	public UILabel GrenadesText;
	public UILabel CharPanelCoinsText;
	public UILabel PoinstText;
	public UILabel RoboInfoText;
	public UILabel RoboInfoCost;

    public UILabel LevelLabel;
    public UISprite LevelProgress;

	public UILabel CoinsNoAdsInfoLabel;
	public UILabel ReviveNoAdsInfoLabel;

	private void Awake()
	{
		UserData.ResetEvent();
	}

	// Use this for initialization
	private void Start () {
		UserData.Load();
		InfoChanged();
		UserData.OnDataChange += InfoChanged;
	}
	
	// Update is called once per frame
	private void Update () {
	}

	private void OnDestroy()
	{
		UserData.OnDataChange -= InfoChanged;
	}

	public void InfoChanged()
	{
		CoinsText.text = UserData.coins.ToString();
		PoinstText.text = UserData.globalPoints.ToString();
		DiamondsText.text = UserData.upgradeLevel_diamonds.ToString();
		GrenadesText.text = UserData.GrenadesCount.ToString();
		RocketsText.text = UserData.RocketsCount.ToString();
        // The float cast keeps the ratio fractional: 30 of 120 experience fills a quarter of the
        // bar, where integer division would give 0.
        LevelProgress.fillAmount = (float)UserData.Experience / UserData.NextLevelExperience;
        LevelLabel.text = "Level " + UserData.Level;

		// The no-ads labels are only cleared here, when ads are removed; nothing in this method
		// fills them again.
		if (UserData.removeAds)
		{
			CoinsNoAdsInfoLabel.text = string.Empty;
			ReviveNoAdsInfoLabel.text = string.Empty;
		}
	}
}
