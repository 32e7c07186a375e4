/*
 * Runs the control-scheme selection screen that leads into play. Three buttons each store one
 * turn/acceleration pair in Configuration, and the chosen one is highlighted. leerTouch reads
 * touches each frame and routes them by phase to OnPointerDown, OnPointer and OnPointerUp, which
 * raycast from the "GUI Camera" and switch on the hit collider's name. Play and back animate on
 * press, then on release Invoke goPlay or goBack after the animation's returned duration. Back and
 * Escape both lead to the time selection scene.
 */
using UnityEngine;

public class GuiInputSelection : MonoBehaviour {
	
	#region public objects
	/// <summary>
	/// Layers the touch raycasts may hit.
	/// </summary>
	[SerializeField]
	LayerMask Layer;
	
	#endregion
	
	#region componentes de unity
	[SerializeField]
	GameObject _btn_back;
	[SerializeField]
	GameObject _btn_play;
	/// <summary>
	/// Three mode buttons, each fixed to one turn/acceleration pair; their sprite shows which one
	/// is selected.
	/// </summary>
	[SerializeField]
	GameObject _btn_input1;
	[SerializeField]
	GameObject _btn_input2;
	[SerializeField]
	GameObject _btn_input3;
	#endregion

	#region privatas
	/// <summary>
	/// Duration returned by ButtonEffect; on release it is the delay before goPlay or goBack runs.
	/// </summary>
	float _TimerInvoke = 0f;
	
	[SerializeField]
	GameObject _button_Back;
	[SerializeField]
	GameObject _button_Play;
	#endregion

	/// <summary>
	/// Parent of the last pressed collider; OnPointer ends its animation if the finger slides off.
	/// </summary>
	GameObject _ObjectPressed = null;
	// Use this for initialization
	void Awake() {
	}
	// Use this for initialization
	void Start () {
		// Scales the screen by the configured X and Y factors.
		this.transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(),Configuration.Instance.getScaleYFactor(),1);
		
		// Lights the button for the pair already stored.
		loadBtn_modes();
	}
	
	// Update is called once per frame
	void Update () {
		leerTouch();
	}
	
	/*=============================================================
	
		setInputMode: asigna que modo tendran los controles
		
	/*============================================================*/
	void setInputMode(eInputMode turn, eInputMode acceleration) {
		// Stores the pair, then refreshes the highlights from Configuration.
		Configuration.Instance.setTurnMode(turn);
		Configuration.Instance.setAccelerationMode(acceleration);
		loadBtn_modes();
	}
	/*=============================================================
	
		loadBtn_modes: carga la imagen de seleccion del modo de los controles
		
	/*============================================================*/
	void loadBtn_modes() {
		// All three are cleared and then the matching one is lit. For example, turnTouchArea with
		// accelerateAutomatic lights only _btn_input3, and a stored pair matching no button leaves
		// all three off.
		sInputMode inputModes = Configuration.Instance.getInputMode();
		BtnController Btn1 =_btn_input1.GetComponent<BtnController>();
		BtnController Btn2 =_btn_input2.GetComponent<BtnController>();
		BtnController Btn3 =_btn_input3.GetComponent<BtnController>();
		
		Btn1.changeSprite(false);
		Btn2.changeSprite(false);
		Btn3.changeSprite(false);
		if(inputModes.turnMode == eInputMode.turnAccelerometer && inputModes.accelerateMode == eInputMode.accelerateTouchArea) {
			Btn1.changeSprite(true);
		}
		if(inputModes.turnMode == eInputMode.turnTouchButton && inputModes.accelerateMode == eInputMode.accelerateTouchButton) {
			Btn2.changeSprite(true);
		}
		if(inputModes.turnMode == eInputMode.turnTouchArea && inputModes.accelerateMode == eInputMode.accelerateAutomatic) {
			Btn3.changeSprite(true);
		}
	}
	
	/*=============================================================

		OnPointerDown: inicia la animación del botón oprimido o cambia el modo de los controles
		
	/*============================================================*/
	void OnPointerDown(Vector3 position) {
		foreach (Camera camara in Camera.allCameras) {
			if (camara.name == "GUI Camera") {
				Ray ray = camara.ScreenPointToRay(position);
				RaycastHit hit = new RaycastHit();
				bool _hiting = Physics.Raycast(ray, out hit,10,Layer);
				if(_hiting) {
					GameObject itemSelected = hit.transform.gameObject;
					_ObjectPressed = itemSelected.transform.parent.gameObject;
	
					// Mode buttons switch on press as well as on release; applying the same pair
					// twice stores the same values, so the second call only repeats the refresh.
					switch(itemSelected.name)
			        {
			            case "btn_play" : 
							_TimerInvoke = _button_Play.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
							break;
						case "btn_back" : 
							_TimerInvoke = _button_Back.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
							break;
						case "btn_inputmode1" :
							setInputMode(eInputMode.turnAccelerometer,eInputMode.accelerateTouchArea);
							break;
						case "btn_inputmode2" :
							setInputMode(eInputMode.turnTouchButton,eInputMode.accelerateTouchButton);
							break;
						case "btn_inputmode3" :
							setInputMode(eInputMode.turnTouchArea,eInputMode.accelerateAutomatic);
							break;
			            default:
			                break;
			        }
				}
			}
		}
	}
	
	/*=============================================================

		OnPointerUp: se activa cuando se deja de oprimir la pantalla.
		
	/*============================================================*/
	void OnPointerUp(Vector3 position) {
		foreach (Camera camara in Camera.allCameras) {
			if (camara.name == "GUI Camera") {
				Ray ray = camara.ScreenPointToRay(position);
				RaycastHit hit = new RaycastHit();
				bool _hiting = Physics.Raycast(ray, out hit,10,Layer);
				if(_hiting) {
					GameObject itemSelected = hit.transform.gameObject;
	
					// Unlike the press handler, release does not update _ObjectPressed.
					switch(itemSelected.name)
			        {
			            case "btn_play" : 
							_TimerInvoke = _button_Play.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
							// goPlay and goBack are called by name string, so renaming them breaks
							// the delayed call without a compile error.
							Invoke ("goPlay", _TimerInvoke);
							break;
						case "btn_back" : 
							_TimerInvoke = _button_Back.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
							Invoke ("goBack", _TimerInvoke);
							break;
						case "btn_inputmode1" :
							setInputMode(eInputMode.turnAccelerometer,eInputMode.accelerateTouchArea);
							break;
						case "btn_inputmode2" :
							setInputMode(eInputMode.turnTouchButton,eInputMode.accelerateTouchButton);
							break;
						case "btn_inputmode3" :
							setInputMode(eInputMode.turnTouchArea,eInputMode.accelerateAutomatic);
							break;
			            default:
			                break;
			        }
				}
			}
		}
	}
	/*=============================================================
	
		OnPointer: se ejecuta cuando se esta moviendo el dedo.
		
	/*============================================================*/
	void OnPointer(Vector3 position) {
		foreach (Camera camara in Camera.allCameras) {
			if (camara.name == "GUI Camera") {
				Ray ray = camara.ScreenPointToRay(position);
				RaycastHit hit = new RaycastHit();
				bool _hiting = Physics.Raycast(ray, out hit,10,Layer);
				if(_hiting) {
					GameObject itemSelected = hit.transform.gameObject;

					// Ends the press animation when the finger moves onto a different button or
					// off all buttons, then clears the record so that this happens once.
					if(_ObjectPressed != null && itemSelected.transform.parent.name != _ObjectPressed.name ) {
						_TimerInvoke = GameObject.Find(_ObjectPressed.name).GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
						_ObjectPressed = null;
					}
				}else{
					if(_ObjectPressed != null) {
						_TimerInvoke = GameObject.Find(_ObjectPressed.name).GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
						_ObjectPressed = null;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Marks the selection as shown in Configuration before loading the game through it.
	/// </summary>
	void goPlay() {
		Configuration.Instance.setInputSelectionShowed();
		Configuration.Instance.loadIngame();
	}
	
	void goBack() {
		Application.LoadLevel("SceneTimeSelection");
	}
	
	/*=============================================================
	
		leerTouch: lee la pantalla, si se oprime el botón atrás de android manda los parámentros.
		
	/*============================================================*/
	void leerTouch() {
        // Escape leaves for the time selection scene like back does, but without waiting for an
        // animation.
        if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.LoadLevel("SceneTimeSelection");
        }
		
		// Stationary and Canceled phases are ignored.
		foreach (Touch _touch in Input.touches) {
			Vector3 touchPos = Vector3.zero;
			touchPos.x = _touch.position.x;
			touchPos.y = _touch.position.y;
			
			if (_touch.phase == TouchPhase.Began) {
				OnPointerDown (touchPos);
			} else if (_touch.phase == TouchPhase.Ended) {
				OnPointerUp (touchPos);
			} else if(_touch.phase == TouchPhase.Moved) {
				OnPointer (touchPos);
			}
		}
	}
}
