/*
 * Mission reward panel that shows coin and ammo amounts, each text and icon only when its amount
 * is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class UIMissionCompletedInfo: IPanelElementUI
{
    public Text RewardCoinsText;
    public Text RewardAmmoText;
    public Image RewardCoinsImage;
    public Image RewardAmmoImage;

    public void Set(int coins = 0, int ammo = 0)
    {
        // A zero or negative amount hides both text and image and leaves the old text untouched.
        RewardCoinsText.enabled = coins > 0;
        RewardCoinsImage.enabled = coins > 0;

        RewardAmmoText.enabled = ammo > 0;
        RewardAmmoImage.enabled = ammo > 0;

        if (coins > 0) RewardCoinsText.text = coins.ToString();
        if (ammo > 0) RewardAmmoText.text = ammo.ToString();

        Active(true);
    }

}
