using UnityEngine;
using UnityEngine.UI;
using System;

public class MobileJoystick : MonoBehaviour {
	/// <summary>
	/// A single instance of this class (m_Args) is reused for every session, so handlers get the
	/// same object, and EndTouch later resets its points to zero.
	/// </summary>
	public class JoystickArgs {
		public Vector2 StartPoint;
		public Vector2 EndPoint;
	}
	public enum TypeJoystick {
		Dynamic,
		Static
	};

	/// <summary>
	/// Static access point, assigned in Awake; if several joysticks wake, the last one wins.
	/// </summary>
	public static MobileJoystick I;
	public event Action JoystickLaunched;
	public event Action JoystickStop;
	public event Action<JoystickArgs> JoystickLaunchedWithArgs;
	/// <summary>
	/// Sentinel for lastFingerId meaning no finger or mouse is driving the stick; the mouse uses id
	/// 1.
	/// </summary>
	const int nullId=-100;

	[SerializeField]
	CanvasScaler CurrentCanvas;
	[SerializeField]
	RectTransform rectInnerStick;
	[SerializeField]
	RectTransform RectOuterStick;
	[SerializeField]
	RectTransform TouchArea;
	[SerializeField]
	TypeJoystick TJ;

	/// <summary>
	/// Screen rectangle in which a new press may start the stick: TouchArea in Dynamic mode, the
	/// outer stick in Static mode.
	/// </summary>
	RectTransform checkArea;
	Vector2 motionPoint;
	/// <summary>
	/// Maximum knob travel in screen pixels; invClampRadius turns an offset inside that radius into
	/// a -1..1 value.
	/// </summary>
	float clampRadius;
	float invClampRadius;
	Image imgInnerStick;
	Image imgOuterStick;
	JoystickArgs m_Args=new JoystickArgs();
	int lastFingerId=nullId;
	Vector2 m_LastPos;
	bool isMouse;
	bool m_Stop;
	
	void Awake() {
		I=this;
		Init();
	}
	
	void Init() {
		if(rectInnerStick == null || RectOuterStick == null) {
			Debug.LogError("MobileJoystick error");
		} else {
			imgInnerStick=rectInnerStick.GetComponent<Image>();
			imgOuterStick=RectOuterStick.GetComponent<Image>();
			// The local offset between the two rects is scaled from canvas units to pixels by
			// screen width over reference width; e.g. an offset of 100 with width 2160 and
			// reference 1080 gives 200 px.
			clampRadius=(RectOuterStick.rect.position - rectInnerStick.rect.position).magnitude *(Screen.width / CurrentCanvas.referenceResolution.x);
			if(clampRadius > 0.01f) {
				invClampRadius=1f / clampRadius;
			} else {
				// Fallback that avoids dividing by a near-zero radius.
				invClampRadius=100;
			}
			
			// The setter resets any active touch, toggles the images and picks checkArea.
			SetTJ=TJ;
		}
		if(TJ == TypeJoystick.Dynamic) {
			ShowHideImages(false);
		}
	}
	
	
	public void SetDynamicJoystick() {
		TJ=TypeJoystick.Dynamic;
		EndTouch();
		ShowHideImages(false);
		checkArea=TouchArea;
	}
	
	public void SetStaticJoystick() {
		TJ=TypeJoystick.Static;
		ShowHideImages(true);
		EndTouch();
		checkArea=RectOuterStick;
	}
	
	
	public TypeJoystick SetTJ {
		set {
			TJ=value;
			EndTouch();
			if(TJ == TypeJoystick.Static) {
				ShowHideImages(true);
				checkArea=RectOuterStick;
			} else {
				ShowHideImages(false);
				checkArea=TouchArea;
			}
			
		}
	}
	
	public static bool Can {
		get {
			return I != null && I.gameObject != null;
		}
	}
	
	public Vector2 MotionPoint {
		get {
			return motionPoint;
		}
		set {
			motionPoint=value;
		}
	}
	
	public bool IsShow {
		get {
			return gameObject.activeSelf;
		}
	}
	
	/// <summary>
	/// Setting true releases the stick at once, and Update keeps it released while true.
	/// </summary>
	public bool Stop {
		get {
			return m_Stop;
		}
		set {
			m_Stop=value;
			if(value) {
				EndTouch();
			}
		}
	}
	
	public bool IsJoyStick {
		get;
		private set;
	}
	
	
	public void Show() {
		this.gameObject.SetActive(true);
	}
	
	public void Hide() {
		this.gameObject.SetActive(false);
	}
	
	public void ShowHideImages(bool show) {
		imgOuterStick.enabled=show;
		imgInnerStick.enabled=show;
	}
	
	/// <summary>
	/// Uses the menu's UI camera to map the screen point into checkArea.
	/// </summary>
	bool Contains(Vector3 pos) {
		return RectTransformUtility.RectangleContainsScreenPoint(
			checkArea,
			pos,
			GameMenu.UICamera
		);
	}
	
	/// <summary>
	/// A press inside the area starts the stick as finger 1, release ends it, and holding moves it
	/// only while finger 1 is tracked.
	/// </summary>
	void UpdateMouse() {
		if(TimeManager.TimeScaleTime<0.01f){
		    EndTouch();
		}
		if(Input.GetMouseButtonDown(0)) {
			if(Contains(Input.mousePosition)) {
				StartTouch(1,Input.mousePosition);
			}
		}
		if(Input.GetMouseButtonUp(0)) {
			EndTouch();
		}
		if(Input.GetMouseButton(0)) {
			if(lastFingerId == 1)
			{
				UpdateMotionPoint(Input.mousePosition);
			}
			
		}
	}
	
	/// <summary>
	/// Only the finger that started the stick moves it; a new finger can start it only when none is
	/// tracked and its touch has just begun inside the area.
	/// </summary>
	void UpdateTouches() {
		int count=Input.touchCount;
		if(count == 0||TimeManager.TimeScaleTime<0.01f) {
			EndTouch();
			return;
		}
		
		Touch touch;
		for(int i=0; i < count; i++) {
			touch=Input.GetTouch(i);
			
			if(lastFingerId == touch.fingerId) {
				m_LastPos=touch.position;
				if(touch.phase == TouchPhase.Ended ||touch.phase == TouchPhase.Canceled) {
					EndTouch();
				} else {
					UpdateMotionPoint(m_LastPos);
				}
				
				
			} else if(lastFingerId == nullId && touch.phase == TouchPhase.Began) {
				Vector2 curTouchPos = touch.position;
				if(Contains(curTouchPos)) {
					StartTouch(touch.fingerId,curTouchPos);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Does nothing unless active, so calling it every frame is cheap and JoystickStop fires once
	/// per session.
	/// </summary>
	void EndTouch() {
		if(IsJoyStick) {
			lastFingerId=nullId;
			RectOuterStick.localPosition=TransUtil.V3Zero;
			rectInnerStick.localPosition=TransUtil.V3Zero;
			motionPoint.x=motionPoint.y=0;
			m_Args.StartPoint=motionPoint;
			m_Args.EndPoint=motionPoint;
			if(TJ == TypeJoystick.Dynamic) {
				
				ShowHideImages(false);
			}
			IsJoyStick=false;
			if(JoystickStop!=null)
			{
				JoystickStop();
			}
		}
	}
	
	/// <summary>
	/// Dynamic mode moves both images to the press point; Static mode keeps them in place.
	/// </summary>
	void StartTouch(int id,Vector2 pos) {
		if(IsJoyStick) {
			return;
		}
		motionPoint.x = motionPoint.y= 0;
		lastFingerId=id;
		m_Args.StartPoint=pos;
		m_Args.EndPoint=pos;
		if(TJ == TypeJoystick.Dynamic) {
			ShowHideImages(true);
			Vector3 newPos;
			newPos.x=pos.x;
			newPos.y=pos.y;
			newPos.z=0;
			RectOuterStick.position=newPos;
			rectInnerStick.position=newPos;
		}
		
		IsJoyStick=true;
		if(JoystickLaunched!=null) {
			JoystickLaunched();
		}
		if(JoystickLaunchedWithArgs!=null) {
			JoystickLaunchedWithArgs(m_Args);
		}
	}
	
	/// <summary>
	/// Radius 200 and offset (300,400): length 500 exceeds it, so motionPoint is (0.6,0.8) and the
	/// knob is drawn at centre plus (120,160); offset (50,0) gives (0.25,0).
	/// </summary>
	void UpdateMotionPoint(Vector3 newPos) {
		Vector3 v=RectOuterStick.position;
		Vector3 cachPosition=newPos;
		cachPosition.x-=v.x;
		cachPosition.y-=v.y;
		float sqrR=cachPosition.x*cachPosition.x + cachPosition.y*cachPosition.y;
		if(sqrR >clampRadius*clampRadius) {
			cachPosition.Normalize();
			motionPoint.x=cachPosition.x;
			motionPoint.y=cachPosition.y;
			newPos.x=cachPosition.x * clampRadius + v.x;
			newPos.y=cachPosition.y * clampRadius + v.y;
		} else {
			motionPoint.x=cachPosition.x * invClampRadius;
			motionPoint.y=cachPosition.y * invClampRadius;
		}
		newPos.z=0;
		rectInnerStick.position=newPos;
	}
	
	
	
	void Update() {
		if(m_Stop) {
			EndTouch();
			return;
		}
		// At a time scale of 0.01 or less the stick is released rather than read.
		if(TimeManager.TimeScaleTime>0.01f) {
			if(isMouse) {
				UpdateMouse();
			} else {
				UpdateTouches();
			}
		} else {
			EndTouch();
		}
	}
	
	/// <summary>
	/// Releases the stick when hidden so listeners receive JoystickStop.
	/// </summary>
	void OnDisable() {
		EndTouch();
	}
}
