/*
 * Toggle for one tab: clicking turns it on, shows its Panel, swaps in SpriteON and raises
 * ButtonPressed, and ClosePanel reverses this. Init runs only once, guarded by the init flag, so
 * OnClick or ClosePanel called before Awake still find the Image.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabButton : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public System.Action<TabButton> ButtonPressed;

	private Image ButtonImage;

	public GameObject Panel;

	public Sprite SpriteON;

	public Sprite SpriteOff;

	private bool state;

	private bool init;

	private void Awake()
	{
		Init();
	}

	public void Init()
	{
		if (!init)
		{
			init = true;
			ButtonImage = GetComponent<Image>();
			ButtonImage.sprite = (state ? SpriteON : SpriteOff);
			if (Panel != null)
			{
				Panel.SetActive(value: false);
			}
		}
	}

	public void OnClick()
	{
		// Clicking a tab that is already on does nothing and raises no event.
		if (!state)
		{
			if (!init)
			{
				Init();
			}
			state = true;
			if (Panel != null)
			{
				Panel.SetActive(value: true);
			}
			if (ButtonPressed != null)
			{
                // Raised before the sprite update, so listeners such as a group closing the other
                // tabs run first.
                ButtonPressed(this);
			}
			ButtonImage.sprite = (state ? SpriteON : SpriteOff);
		}
	}

	public void ClosePanel()
	{
		if (state)
		{
			if (!init)
			{
				Init();
			}
			state = false;
			if (Panel != null)
			{
				Panel.SetActive(value: false);
			}
			ButtonImage.sprite = (state ? SpriteON : SpriteOff);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		OnClick();
	}
}
