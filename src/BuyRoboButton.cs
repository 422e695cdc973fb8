/*
 * Buys the currently chosen character on touch, but only if it is unowned, its price is not
 * negative and the coin balance covers it; it then counts the purchase toward an achievement,
 * saves and refreshes achievements.
 */
using UnityEngine;

public class BuyRoboButton : MenuButton
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    public override void OnTouch()
    {
        bool owned = UserData.IsCharacterOwned();
        int price = MenuCharacters.Instance.CharactersPrice[UserData.chosenCharacterIndex];

        // A negative price marks a character that cannot be bought. An owned character returns
        // without showing any message.
        if (price > UserData.coins || price < 0 || owned)
        {
			if(price < 0)
				MenuManager.SetText("Complete Achievements");
			else if(price > UserData.coins && !owned)
				MenuManager.SetText("Not Enough Coins");
			return;
        }
        UserData.coins -= price;
        ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.CharacterBuy, true, 1);
        UserData.OwnCharacter();
        UserData.Save();
        MenuAchivments.Instance.setAchivments();
    }

}
