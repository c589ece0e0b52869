/*
 * Fills the reward prompt: Display sets the icon through GetSprite, which picks the consumable's
 * sprite from Common.Instance, and writes the amount after an "x", so a reward of 3 reads "x3".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The reward prompt's content (CommonUI._rewardPrompt): the icon of the consumable won and its
/// quantity.
/// </summary>
public class UIRewards : MonoBehaviour {
	
	public Image _icon;
	public Text _quantity;
	
	public void Display(GlobalController.Consumables _type, int _amount) {
		_icon.sprite = GetSprite(_type);
		_quantity.text = "x" + _amount;
	}
	
	Sprite GetSprite(GlobalController.Consumables _type) {
		switch(_type) {
			case GlobalController.Consumables.Gummies:
				return Common.Instance._spriteGummies;
			case GlobalController.Consumables.Lives:
				return Common.Instance._spriteLives;
			case GlobalController.Consumables.PowerupA:
				return Common.Instance._spritePowerupA;
			case GlobalController.Consumables.PowerupB:
				return Common.Instance._spritePowerupB;
			case GlobalController.Consumables.PowerupC:
				return Common.Instance._spritePowerupC;
			case GlobalController.Consumables.PowerupD:
				return Common.Instance._spritePowerupD;
			case GlobalController.Consumables.Token:
				return Common.Instance._spriteToken;
		}
		// A consumable with no case above, such as None, leaves the icon with a null sprite.
		return null;
	}
}
