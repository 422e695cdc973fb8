using UnityEngine;

//A coin or power-up pickup: touched by the player ("Player") it gives its effect and hides until it is shown again
public class Collectable : MonoBehaviour
{
	public enum ECollectableType
	{
		Coin,
		PowerUp,
		DailyChallenge,
		MysteryBox
	}

	public ECollectableType type = ECollectableType.Coin;
	public CollectableManager.PowerUpType powerUp = CollectableManager.PowerUpType.None;
	public GameObject displayObject;

	public AnimationState idleAnimation
	{
		get { return animation[animation.clip.name]; }
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.name != "Player")
			return;

		switch (type)
		{
		case ECollectableType.Coin:
			NGuiHud.AddCoin(1);
			break;
		case ECollectableType.PowerUp:
			if (powerUp == CollectableManager.PowerUpType.BonusLevel)
				SingletonBehaviour<GameManager>.Instance.OnBonusLevelEnter();
			else if (powerUp == CollectableManager.PowerUpType.Life)
				SingletonBehaviour<CharacterManager>.Instance.UpdateLife(false, transform);
			else
				SingletonBehaviour<CharacterManager>.Instance.AddPowerUp(powerUp);
			break;
		case ECollectableType.DailyChallenge:
			DailyChallenge.CollectElement(transform);
			break;
		case ECollectableType.MysteryBox:
			SingletonBehaviour<MysteryBoxManager>.Instance.AddMysteryBox();
			break;
		}
		gameObject.SetActive(false);
	}

	public void Reset()
	{
		gameObject.SetActive(true);
	}
}
