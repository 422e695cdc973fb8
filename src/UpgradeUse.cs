/*
 * Toggles whether an owned tier of an item is in use, showing the state by swapping the renderer
 * material. Awake and OnBecameVisible repaint from saved data; a touch equips or unequips,
 * repaints sibling tier buttons as unactive, and saves.
 */
using UnityEngine;

public class UpgradeUse : MenuButton
{
	public GameObject model;

	public Material UnactiveMaterial;

	public EItemUpgrade itemLevel;

	public EItemType itemType;

	public UpgradeUse[] otherTierButton;

	public void Awake()
	{
		UserData.Load();
		if (UserData.IsItemUsed(itemType, (int)itemLevel))
		{
			gameObject.renderer.material = activeMaterial;
		}
		else
		{
			gameObject.renderer.material = UnactiveMaterial;
		}
		UpdateModel();
	}

	public void UpdateModel()
	{
	}

	public void OnBecameVisible()
	{
		if (UserData.IsItemUsed(itemType, (int)itemLevel))
		{
			gameObject.renderer.material = activeMaterial;
		}
		else
		{
			gameObject.renderer.material = UnactiveMaterial;
		}
	}

	public override void OnTouch()
	{
		// Unowned tiers ignore touches.
		if (!UserData.IsItemOwned(itemType, (int)itemLevel))
		{
			return;
		}
		if (UserData.IsItemUsed(itemType, (int)itemLevel))
		{
			// Touching the tier already in use unequips it by storing EIU_NONE for this item type.
			UserData.UseItem(itemType, (int)EItemUpgrade.EIU_NONE);
			gameObject.renderer.material = UnactiveMaterial;
		}
		else
		{
			UserData.UseItem(itemType, (int)itemLevel);
			gameObject.renderer.material = activeMaterial;
			// Siblings are only repainted; their saved state is whatever UseItem recorded.
			foreach (UpgradeUse upgradeUse in otherTierButton)
			{
				upgradeUse.gameObject.renderer.material = upgradeUse.UnactiveMaterial;
			}
		}
		UserData.Save();
		UpdateModel();
	}
}
