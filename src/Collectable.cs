using UnityEngine;

// A coin or power-up pickup: touched by the player ("Player") it gives its effect and hides until it is shown again;
// a pooled pickup gives the effect of its CachedCollectable kind, which hides and releases it
public class Collectable : MonoBehaviour
{
	public enum ECollectableType
	{
		Coin,
		PowerUp,
		DailyChallenge,
		MysteryBox,
		Pooled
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
				GameManager.Instance.OnBonusLevelEnter();
			else if (powerUp == CollectableManager.PowerUpType.Life)
				CharacterManager.Instance.UpdateLife(false, transform);
			else
				CharacterManager.Instance.AddPowerUp(powerUp);
			break;
		case ECollectableType.DailyChallenge:
			DailyChallenge.CollectElement(transform);
			break;
		case ECollectableType.MysteryBox:
			MysteryBoxManager.Instance.AddMysteryBox();
			break;
		case ECollectableType.Pooled:
			CharacterManager character = CharacterManager.Instance;
			switch (GetComponent<CachedCollectable>().CacheType)
			{
			case CachedCollectable.ECollectableCache.Life:
				character.UpdateLife(false, transform);
				break;
			case CachedCollectable.ECollectableCache.Shield:
				character.ActivateShield();
				break;
			case CachedCollectable.ECollectableCache.Grenade:
				character.AddGrenade();
				break;
			case CachedCollectable.ECollectableCache.Rockets:
				character.AddRockets();
				break;
			}
			return;
		}
		gameObject.SetActive(false);
	}

	public void Reset()
	{
		gameObject.SetActive(true);
	}
}
