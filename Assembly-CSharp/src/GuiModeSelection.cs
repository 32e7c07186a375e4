/*
 * Runs the game-mode screen. Start shows either the rate pop-up or the mode buttons, depending on
 * whether IxviRo.IsRateAvailable returns 1. Touches polled in Update are raycast from the "GUI
 * Camera" through Layer. A press animates the hit button and stores it in _ObjectPressed, and
 * dragging away cancels that animation. On release, a mode button animates and, after the returned
 * delay, invokes a method that stores the mode in Configuration and loads the time-selection
 * scene. The pop-up's Yes and No act at once on release, and both end with ClosePopUp.
 */
using UnityEngine;

using AlbeTix.IxviRo;

public class GuiModeSelection : MonoBehaviour {

	/// <summary>
	/// Only colliders on these layers can be hit by the press and release raycasts.
	/// </summary>
	[SerializeField] private LayerMask Layer;
	private float _TimerInvoke;
	[SerializeField] private GameObject _button_Back;
	[SerializeField] private GameObject _button_OneWay;
	[SerializeField] private GameObject _button_TwoWay;
	[SerializeField] private GameObject _button_Race;

	[SerializeField] private GameObject _modeButtons;
	[SerializeField] private GameObject _ratePopUp;
	[SerializeField] private GameObject _button_Yes;
	[SerializeField] private GameObject _button_No;

	private GameObject _ObjectPressed;
	private Color _OrigColor;

	// Use this for initialization
	void Start () {
        transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);

		// Compared with exactly 1; any other value shows the mode buttons instead.
		if (IxviRo.GetInstance().IsRateAvailable() == 1) {
			_modeButtons.SetActive(false);
			_ratePopUp.SetActive(true);
		}else{
			_modeButtons.SetActive(true);
			_ratePopUp.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		leerTouch();
	}
	
	
	
	
	void OnPointerDown(Vector3 position) 
	{
		foreach (Camera camera in Camera.allCameras)
		{
			
			if (camera.name == "GUI Camera")
			{
				Ray ray = camera.ScreenPointToRay(position); 
				
				RaycastHit hit = new RaycastHit();
				
								
				if (Physics.Raycast(ray, out hit, 10f, Layer)) 
				{ 
					
					GameObject touchedObj = hit.transform.gameObject;
					// The back button is matched by collider name and its parent is stored. The
					// other buttons are matched by reference to their serialized objects and
					// stored themselves, which is why OnPointer checks both the object and its
					// parent's name.
					if(touchedObj.name == "btn_back"){
						_ObjectPressed = touchedObj.transform.parent.gameObject;
						_TimerInvoke = _button_Back.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
					}else{
						if(touchedObj == _button_OneWay){
							_ObjectPressed = touchedObj.gameObject;
							_TimerInvoke = _button_OneWay.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
						}else{
							if(touchedObj == _button_TwoWay){
								_ObjectPressed = touchedObj.gameObject;
								_TimerInvoke = _button_TwoWay.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
							}else{
								if(touchedObj == _button_Race){
									_ObjectPressed = touchedObj.gameObject;
									_TimerInvoke = _button_Race.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
								}else{
									// Yes and No get only the press animation; their release never
									// plays the end animation.
									if(touchedObj == _button_Yes){
										_ObjectPressed = touchedObj.gameObject;
										_TimerInvoke = _button_Yes.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
									}else{
										if(touchedObj == _button_No){
											_ObjectPressed = touchedObj.gameObject;
											_TimerInvoke = _button_No.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
										}
									}
								}
							}
						}
					}
							
					
				}
			}
		}
	}
	
	
	
	
	void OnPointerUp(Vector3 position) 
	{
		
		foreach (Camera camera in Camera.allCameras)
		{
			
			if (camera.name == "GUI Camera")
			{
				Ray ray = camera.ScreenPointToRay(position); 
				
				RaycastHit hit = new RaycastHit();
				
								
				if (Physics.Raycast(ray, out hit, 10f, Layer)) 
				{ 
					
					GameObject touchedObj = hit.transform.gameObject;
					if(touchedObj.name == "btn_back"){
						_TimerInvoke = _button_Back.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
						// Invoke finds goBack and the other go* methods by name after the release
						// animation's delay.
						Invoke("goBack",_TimerInvoke);
					}else{
						if(touchedObj == _button_OneWay){
							_TimerInvoke = _button_OneWay.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
							Invoke("goOneWay",_TimerInvoke);
						}else{
							if(touchedObj == _button_TwoWay){
								_TimerInvoke = _button_TwoWay.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
								Invoke("goTwoWay",_TimerInvoke);
							}else{
								if(touchedObj == _button_Race){
									_TimerInvoke = _button_Race.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
									Invoke("goRace",_TimerInvoke);
								}else{
									// Yes opens the store page (a "market_url" property overrides
									// the built-in link), reports the rating to IxviRo, and closes
									// the pop-up; No only closes it.
									if(touchedObj == _button_Yes){
										IxviRo.GetInstance().Rate(IxviRo.GetInstance().GetStringProperty("market_url", "https://play.google.com/store/apps/details?id=com.solvedex.racethetrafficmoto"));
										IxviRo.GetInstance().HasRated();
										ClosePopUp();
									}else{
										if(touchedObj == _button_No){
											ClosePopUp();
										}
									}
								}
							}
						}
					}
							
					
				}
			}
		}
	}
	
	
	void OnPointer(Vector3 position) 
	{
		foreach (Camera camera in Camera.allCameras)
		{
			
			if (camera.name == "GUI Camera")
			{
				Ray ray = camera.ScreenPointToRay(position); 
				
				RaycastHit hit = new RaycastHit();
				
				if (Physics.Raycast(ray, out hit, 10f, Layer)) 
				{ 
					GameObject touchedObj = hit.transform.gameObject;
					if(_ObjectPressed != null){
					// The press is kept while the finger is over the pressed object itself or over
					// any object whose parent has its name. Otherwise the end animation plays on
					// the object found by that name, and the press is dropped with no action.
					if(touchedObj != _ObjectPressed && touchedObj.transform.parent.name != _ObjectPressed.name){
						_TimerInvoke  =  GameObject.Find (_ObjectPressed.name).GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
						_ObjectPressed=null;
					}
					
				}
				
				}else{
					if(_ObjectPressed != null){	
					_TimerInvoke  =  GameObject.Find (_ObjectPressed.name).GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
					_ObjectPressed=null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Each mode method sets the mode before loading the scene, since the load replaces this
	/// screen.
	/// </summary>
	void goOneWay(){
		Configuration.Instance.setGameMode(eGameMode.OneWay);
		Application.LoadLevel("SceneTimeSelection");
	}
	
	void goTwoWay(){
		Configuration.Instance.setGameMode(eGameMode.TwoWay);
		Application.LoadLevel("SceneTimeSelection");
	}
	void goRace(){
		Configuration.Instance.setGameMode(eGameMode.Race);
		Application.LoadLevel("SceneTimeSelection");
	}
	
	void goBack(){
		Application.LoadLevel("SceneConductorSelection");
	}
	
	
	void leerTouch() {
		
		// Escape closes the rate pop-up if it is showing; otherwise it returns to conductor
		// selection like the back button, but without its animation.
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			if (_ratePopUp.activeSelf == true){
				ClosePopUp();
			}else{
				Application.LoadLevel("SceneConductorSelection");
			}
			
		}
		// Each touch's phase is checked on its own; stationary and canceled touches do nothing.
		foreach (Touch touch in Input.touches)
		{
			Vector3 fingerPos = Vector3.zero;
			fingerPos.x = touch.position.x;
			fingerPos.y = touch.position.y;
			
			if (touch.phase == TouchPhase.Began)
			{
				OnPointerDown(fingerPos);
			}
			if (touch.phase == TouchPhase.Ended)
			{
				
				OnPointerUp(fingerPos);
			}
			
			if (touch.phase == TouchPhase.Moved)
			{
				OnPointer(fingerPos);
			}
		}
		
	}

	/// <summary>
	/// Swaps the pop-up back for the mode buttons; whether the player rated is recorded only by the
	/// Yes branch.
	/// </summary>
	void ClosePopUp() {
		_ratePopUp.SetActive(false);
		_modeButtons.SetActive(true);
	}
}
