/*
 * Animates a UI notification panel through a state machine driven by Update. The center slides
 * down by startWayY, then the edges spread apart until dx reaches length and the text appears. A
 * non-mission panel waits five seconds, squeezes shut, slides back up and returns to WAIT. A
 * mission panel stops in WAIT while open until SetPanelState or RestartPanel changes the state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class InformationPanel : MonoBehaviour {

	public enum PanelState
	{
		MOVE_APPEREANCE,
		WIDENING,
		VIEWED,
		SQUEEZE,
		MOVE_HIDING,
		WAIT
	}

	[Header("Objects:")]
	public RectTransform RightEdgeRect;
	public RectTransform LeftEdgeRect;
	public RectTransform CenterRect;
	public RectTransform AchievmentMessageRect;
	public RectTransform ParentPanelRect;

	private Text AchievmentMessageText;

	/// <summary>
	/// In pixels for a 1280-wide screen; scaled to the real width in Awake and StartPanel.
	/// </summary>
	public float wayY = 160;
	/// <summary>
	/// dx is how far each edge has moved from its start; dY is the vertical way still to travel.
	/// </summary>
	private float dx = 0;
    private float delta;
	private float lenX = 0;
	private float dY = 0;
    private float speed = 200;

	private float timer = 10;
	private float length = 150;

	private float sizeDeltaY;
	private float startWayY;

	private PanelState state = PanelState.WAIT;

	[Header("Handle:")]
	public bool isMissionPanel;
	public bool hasMission;

	private Vector3 leftStartPosition;
	private Vector3 rightStartPosition;

	private const float MAX_SCREEN_WIDTH = 1280;

	void Awake () 
	{
		AchievmentMessageText = AchievmentMessageRect.GetComponent<Text>();
		AchievmentMessageText.enabled = false;

		sizeDeltaY = CenterRect.sizeDelta.y;
		lenX = RightEdgeRect.sizeDelta.x;

		leftStartPosition = LeftEdgeRect.localPosition;
		rightStartPosition = RightEdgeRect.localPosition;

		// Integer division: a 1920-wide screen gives 320.
		length = Screen.width / 6;


		// Float division because the constant is float: at 1920 wide the factor is 1.5, so 160
		// becomes 240.
		startWayY = wayY * (Screen.width / MAX_SCREEN_WIDTH);
	}

	void Start()
	{
		if (hasMission) 
		{
			StartPanel ();
		}
	}

	void Update()
	{
		// hasMission is a one-shot request, consumed on the next frame.
		if (hasMission) 
		{
			StartPanel ();
			hasMission = false;
		}

		if (state != PanelState.WAIT) 
		{
			switch (state) 
			{
				case PanelState.MOVE_APPEREANCE:
					delta = -1 * speed * Time.deltaTime;
					// Clamping makes the last step land dY exactly on 0, with no overshoot.
					if (Mathf.Abs(delta) > dY)
					{
						delta = -dY;
					}
					dY += delta;
					CenterRect.Translate (0, delta, 0);
					if (dY <= 0) 
					{
						state = PanelState.WIDENING;
					}
					break;
				case PanelState.SQUEEZE:
					delta = speed * Time.deltaTime;
					ChangeSize (delta, false);
					if (dx <= 0) 
					{
						// Fully closed: the center is zeroed and the upward trip is set to
						// startWayY.
						CenterRect.sizeDelta = Vector2.zero;
						dY = startWayY;
						AchievmentMessageText.enabled = false;
						state = PanelState.MOVE_HIDING;
					}
					break;
				case PanelState.WIDENING:
					delta = speed * Time.deltaTime;
					ChangeSize (delta, true);
					if (dx >= length) 
					{
						AchievmentMessageText.enabled = true;
						
						if (!isMissionPanel) 
						{
							timer = 5;
							state = PanelState.VIEWED;
						}
						else
						{
							state = PanelState.WAIT;
						}
					}
					break;
				case PanelState.VIEWED:
					timer -= Time.deltaTime;
					if (timer <= 0) 
					{
						AchievmentMessageText.enabled = false;
						state = PanelState.SQUEEZE;
					}
					break;
				case PanelState.MOVE_HIDING:
					// Moves up by the same total distance the appearance moved down, provided
					// startWayY was not changed in between.
					delta = 1 * speed * Time.deltaTime;
					if (delta > dY)
					{
						delta = dY;
					}
					dY -= delta;
					CenterRect.Translate (0, delta, 0);
					if (dY <= 0) 
					{
						state = PanelState.WAIT;
					}
					break;
				default:
					state = PanelState.WAIT;
					break;
			}
		}
	}

	/// <summary>
	/// The edges move dt in opposite directions, so their gap changes by 2*dt. The center width is
	/// that gap minus lenX, and the message is 80% of the center, shifted by dt/2.
	/// </summary>
	void ChangeSize(float dt, bool isWidening)
	{
		if (!isWidening)
		{
			// While squeezing, the step is clamped so dx stops at 0.
			if (dt > dx)
			{
				dt = dx;
			}
		}
		dx += isWidening ? dt : -dt;
		RightEdgeRect.Translate((isWidening)? dt : -dt, 0.0f, 0.0f );
		LeftEdgeRect.Translate ((isWidening)? -dt : dt, 0.0f, 0.0f);
		CenterRect.sizeDelta = new Vector2(((RightEdgeRect.localPosition.x - LeftEdgeRect.localPosition.x) - lenX), sizeDeltaY);
		AchievmentMessageRect.sizeDelta = new Vector2(CenterRect.sizeDelta.x * 0.8f, sizeDeltaY * 0.8f);
		AchievmentMessageRect.Translate(((isWidening)? dt : -dt) / 2, 0.0f, 0.0f);
	}

	public void SetPanelState(PanelState __state)
	{
		state = __state;
	}

	public void SetPanelText(string text)
	{
		AchievmentMessageText.text = text;
	}

	public void StartPanel()
	{
		// Ignored unless the panel is idle in WAIT.
		if (state == PanelState.WAIT) {
			state = PanelState.MOVE_APPEREANCE;
			if (ParentPanelRect != null) {
				// The absolute vertical gap to the parent lengthens the trip by 80%. For example,
				// wayY 160 and gap 50 on a 1280-wide screen give 200.
				float dy = ParentPanelRect.localPosition.y - CenterRect.localPosition.y;
				if (dy < 0) {
					dy = -dy;
				}
				startWayY = (wayY + dy * 0.8f) * (Screen.width / MAX_SCREEN_WIDTH);
			}
			dY = startWayY;
		}
	}

	public void RestartPanel()
	{
		RightEdgeRect.localPosition = rightStartPosition;
		LeftEdgeRect.localPosition = leftStartPosition;
		// Undoes the message's accumulated dx/2 shift before widening again from dx 0.
		AchievmentMessageRect.Translate(-dx / 2, 0.0f, 0.0f);
		state = PanelState.WIDENING;
		dx = 0;
	}
}
