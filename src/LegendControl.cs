/*
 * Slides a legend panel between two anchored x positions when its button is clicked and swaps the
 * button sprite to match. Update moves the rect each frame until it reaches or passes the target,
 * then snaps it there. Enabling the object snaps the panel to positions[0] and stops any move.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class LegendControl : MonoBehaviour {

	private Button WrapButton;

    /// <summary>
    /// Index 0 is the position used on enable; the button toggles the index between 0 and 1.
    /// </summary>
    private Vector3[] positions = 
    { 
		new Vector3(131, -80, 0),
		new Vector3(-131, -80, 0)
	};
    /// <summary>
    /// Applied per frame with no Time.deltaTime, so one frame moves the rect 20 units.
    /// </summary>
    private float speed = 20;
    private int currenPanelState = 0;
    private bool isMove;
    public Sprite[] LegendButtonSprites;
    public RectTransform currentRect;


	private void Awake () 
	{
		WrapButton = gameObject.GetComponent<Button> ();

		if (WrapButton != null) 
		{
			WrapButton.onClick.AddListener (() => SetPanel ());
		} 
		else 
		{
			// With no Button on this object, the panel is hidden and cannot be toggled by click.
			currentRect.gameObject.SetActive (false);
		}
		
	}

	private void OnEnable () 
	{
		DisablePanel ();
	}

	private void OnDisable()
	{
	}

	private void Update () 
    {
        if (isMove)
        {
            if (currenPanelState == 1)
            {
                currentRect.Translate(-speed, 0, 0);
                // Snaps to the exact target once it is reached or passed.
                if (currentRect.anchoredPosition.x <= positions[currenPanelState].x)
                {
                    currentRect.anchoredPosition = positions[currenPanelState];
                    isMove = false;
                }
            }
            else
            {
                currentRect.Translate(speed, 0, 0);
                if (currentRect.anchoredPosition.x >= positions[currenPanelState].x)
                {
                    currentRect.anchoredPosition = positions[currenPanelState];
                    isMove = false;
                }
            }
        }
	}

	public void SetPanel()
    {
        // Flips 0 and 1; the sprite array must hold at least two entries.
        currenPanelState = (currenPanelState == 0) ? 1 : 0;
        WrapButton.image.sprite = LegendButtonSprites[currenPanelState];
        isMove = true;
	}

	public void DisablePanel()
    {
		currentRect.anchoredPosition = positions[0];
        currenPanelState = 0;
        if (WrapButton != null)
        {
            WrapButton.image.sprite = LegendButtonSprites[currenPanelState];
        }
        isMove = false;
	}
}
