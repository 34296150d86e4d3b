using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One category tab in the shop; Init must run before Set or SetActiveSprite, since both read the
/// stored sprites.
/// </summary>
public class UIShopContainer : MonoBehaviour {
	public Image Button;                                            // button image
	public Text Name;                                               // text of name
	public Image Lock;                                        // icon lock


	private Sprite active, deactive;                                // sprite of state is curent shop

	public void Init(Sprite active, Sprite deactive) {              // init shop container
		this.active = active;                                       // input active sprite
		this.deactive = deactive;                                   // input deactive sprite

        Lock.enabled = false;                                 // disable lock
        Name.text = string.Empty;                                   // clear name
		Button.sprite = deactive;                                   // would sure, that all containers are deactived
	} 

	public void Active(bool status) {                               // active\deactive container
		// SetActive is called only on a real change, so repeated calls with the same status cost
		// nothing.
		if (gameObject.activeSelf != status) {                      // active cur > active actual ? 
			gameObject.SetActive(status);                           // Yes! Active\deactive container
		} 
	} 

	public void SetActiveSprite(bool state) {                       // set sprite depens state ( true - active sprite, else deactive)
		Button.sprite = state ? active : deactive;                  // set sprite
	} 

	/// <summary>
	/// Every Set resets the tab to the inactive sprite; the caller marks the selected one
	/// afterwards with SetActiveSprite.
	/// </summary>
	public void Set(DataCategory data) {                            // Set data to container
		Button.sprite = deactive;                                   // и заранее установить, что контейнер неактивный
		// A locked category stops catching raycasts, so it cannot be tapped, and the lock icon
		// shows instead.
		Button.raycastTarget = data.Available;                               // если категория доступна, то можно ее выбрать иначе, нельзя выбирать
        Lock.enabled = !data.Available;                       // если она доступна, то скрыть иконку блокировки иначе - показать
		Name.text = data.Name;                                      // записать имя категории 

		Active (true);                                              // активировать контейнер
	} 
}
