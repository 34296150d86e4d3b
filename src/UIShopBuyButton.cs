using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Shop price button that shows either a price with a currency icon or a text message, and runs the
/// stored action on release.
/// </summary>
public class UIShopBuyButton : MonoBehaviour {
	public Image ImgButton;                                // curent button Image
	public Text PriceText;                            // text price
	public Image IconCurrency;                    // icon currency
	public Text Message;                              // state block or lock
	public UIPointerDownUpElements ButtonTrigger;         // button class
	private Action callback;                                // current action

	private void Awake() {                                    // init all
		this.ButtonTrigger.Callback += this.OnClickButtonTrigger;
	}

	/// <summary>
	/// Only the release (status false) runs the action, so one tap fires it once; a press alone
	/// does nothing.
	/// </summary>
	private void OnClickButtonTrigger(int id, bool status) {  // click button
		if (status) {                                         // pointer down\up is tap on button
			return;
		} 

		if (this.callback != null) {                          // check cur. action (callback) != null
			this.callback ();                                 // and invoke 
		} 
	} 

	/// <summary>
	/// Replaces any earlier action; with call null the button still shows the price but does
	/// nothing on tap.
	/// </summary>
	public void SetPrice(int price, Action call = null, CurrencyType currency = 
		CurrencyType.MONEY) {                                 // set price (price is integer [int] value)
		PriceText.text = price.ToString ();                   // price in string
		IconCurrency.sprite = (currency == CurrencyType.MONEY) ? 
			MonoSingleton<SpriteData>.I.Money : 
			MonoSingleton<SpriteData>.I.Gems;                 // chack currency and set sprite

		callback = call;                                      // input current action

		PriceText.enabled = IconCurrency.enabled = true;      // enable text and sprite icon
		Message.enabled = false;                              // disable Message
	} 

	/// <summary>
	/// Message mode hides price and icon; the action is replaced too, so passing no action leaves
	/// the button inert.
	/// </summary>
	public void SetMessage(string message, Action call = null) {
		Message.text = message;                                // input message to Message (Text) object 

		PriceText.enabled = IconCurrency.enabled = false;      // disable icon and text object
		Message.enabled = true;                                // enable Message
		callback = call;                                      // input current action
	} 
} 
