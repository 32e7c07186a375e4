/*
 * Drives the options overlay, both in menus and over a running game, and picks its mode at Start
 * by whether an object named "Game" exists. leerTouch reads touches each frame and routes them by
 * phase to OnPointerDown, OnPointer and OnPointerUp, which raycast from the "GUI Camera" and
 * switch on the hit collider's name. A press starts a button animation, and a release ends it and
 * Invokes the action by method name after the returned duration. Restart and main-menu first call
 * the IxviRo ad service, and its close callbacks finish the action according to _restartPressed. A
 * GDPR panel offers consent revocation and the privacy policy.
 */
using UnityEngine;

public class GuiInGameOptions : MonoBehaviour, IBXListener {
	
	#region public objects
	/// <summary>
	/// Physics layers the touch raycasts may hit; colliders on other layers are ignored.
	/// </summary>
	[SerializeField]
	LayerMask Layer;
	
	#endregion
	
	#region componentes de unity
	/// <summary>
	/// Shown or hidden by setMainMenuOptions: outside a game only back shows, and inside one only
	/// menu, resume and restart show.
	/// </summary>
	[SerializeField]
	GameObject _btn_back;
	[SerializeField]
	GameObject _btn_mainmenu;
	[SerializeField]
	GameObject _btn_resume;
	[SerializeField]
	GameObject _btn_restart;
	[SerializeField]
	GameObject _btn_input1;
	[SerializeField]
	GameObject _btn_input2;
	[SerializeField]
	GameObject _btn_input3;
	/// <summary>
	/// Toggle buttons whose sprite follows the stored sound and music settings.
	/// </summary>
	[SerializeField]
	GameObject _btn_sound;
	[SerializeField]
	GameObject _btn_music;
	#endregion

	#region privatas
	Camera _guiCamera;
	/// <summary>
	/// True when an object named "Game" was found at Start; it decides which buttons show and what
	/// Escape and the close button do.
	/// </summary>
	bool _inGame;
	/// <summary>
	/// Set by goRestart or goMenu before the ad call; the ad-closed callbacks read it to choose
	/// restart (true) or the car selection scene (false).
	/// </summary>
	bool _restartPressed;
	/// <summary>
	/// Duration returned by the last ButtonEffect call; on release it is the delay before the
	/// Invoked action runs.
	/// </summary>
	float _TimerInvoke = 0f;
	
	/// <summary>
	/// Objects carrying the ButtonEffect whose press and release animations are played for each
	/// named collider.
	/// </summary>
	[SerializeField]
	GameObject _button_Menu;
	[SerializeField]
	GameObject _button_Resume;
	[SerializeField]
	GameObject _button_Back;
	[SerializeField]
	GameObject _button_Restart;
	[SerializeField]
	GameObject _button_Cruz;
	
	/// <summary>
	/// Revoke-consent button, hidden in game or when consent has not been accepted.
	/// </summary>
	[SerializeField]
	GameObject _button_Revoke_consent;
	[SerializeField]
	GameObject _button_Revoke_yes;
	[SerializeField]
	GameObject _button_Revoke_no;
	[SerializeField]
	GameObject _button_Privacy_policy;
	[SerializeField]
	GameObject _btn_Privacy_policy;
	
	[SerializeField]
	GameObject _panel_gdpr;
	/// <summary>
	/// Mirrors the GDPR panel's active state, so Escape can close the panel instead of leaving the
	/// scene.
	/// </summary>
	bool _panel_gdpr_active;
	#endregion

	/// <summary>
	/// Parent of the collider last pressed; OnPointer ends its animation if the finger slides off
	/// it, then clears it.
	/// </summary>
	GameObject _ObjectPressed = null;
	GameObject game;
	// Use this for initialization
	void Awake() {
	}
	// Use this for initialization
	void Start () {
		// Scales the overlay by the configured X and Y factors, with Z kept at 1.
		this.transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(),Configuration.Instance.getScaleYFactor(),1);
		_btn_music.GetComponent<BtnController>().changeSprite(Configuration.Instance.getMusic());
		_btn_sound.GetComponent<BtnController>().changeSprite(Configuration.Instance.getSound());

		// The presence of "Game" is the only test for in-game mode.
		game = GameObject.Find("Game");
			
		if(game == null) {
			_inGame = false;
		}else{
			_inGame = true;
		}
		
		// Outside a game this passes true so only back shows; in a game it passes false to show
		// menu, resume and restart.
		setMainMenuOptions(!_inGame);
		// A camera named "GUI Camera" must exist, because the next line reads its transform; if
		// several match, the last one listed is kept.
		foreach (Camera camara in Camera.allCameras) {
			if (camara.name == "GUI Camera") {
				_guiCamera = camara;
			}
		}
		// Places the overlay 10 units further along Z than the GUI camera, keeping its X and Y.
		this.transform.position = new Vector3(_guiCamera.transform.position.x, _guiCamera.transform.position.y, _guiCamera.transform.position.z + 10);
		
		loadBtn_modes();
				
		// Registers for the ad-closed callbacks below; OnDestroy removes the registration.
		AlbeTix.IxviRo.IxviRo.GetInstance().AddListener(this);
		
		// Revoking is offered only outside a game and only after consent was given; when the
		// button is hidden, the privacy policy button moves to x = 0 and keeps its y and z.
		if (_inGame || !AlbeTix.IxviRo.IxviRo.GetInstance().isConsentAccepted()) {
			_button_Revoke_consent.SetActive(false);
			_btn_Privacy_policy.transform.localPosition = new Vector3(0f, _btn_Privacy_policy.transform.localPosition.y, _btn_Privacy_policy.transform.localPosition.z);
		}
		
		// Starts with the GDPR panel closed and _panel_gdpr_active false, whatever state the scene
		// held.
		HideGDPR();
	}
	
	// Update is called once per frame
	void Update () {
		leerTouch();
	}
	
	/*=============================================================
	
		setInputMode: asigna que modo tendran los controles
		
	/*============================================================*/
	void setInputMode(eInputMode turn, eInputMode acceleration) {
		// Stores the pair in Configuration, then refreshes the highlights from the stored values
		// rather than from the arguments.
		Configuration.Instance.setTurnMode(turn);
		Configuration.Instance.setAccelerationMode(acceleration);
		loadBtn_modes();
	}
	/*=============================================================
	
		loadBtn_modes: carga la imagen de seleccion del modo de los controles
		
	/*============================================================*/
	void loadBtn_modes() {
		// Each of the three buttons stands for one fixed turn/acceleration pair. All are cleared
		// first, then the one matching the stored pair is lit, so a stored pair that matches none
		// leaves all three off. For example, turnTouchButton with accelerateTouchButton lights
		// only _btn_input2.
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
	
		mainMenu: vuelve al menú principal
		
	/*============================================================*/
	void mainMenu() {
		(GameObject.Find("Game")).GetComponent<Game>().SavePlayerGameInfo();
		(GameObject.Find("Game")).GetComponent<Game>().setMusic(false);
		// Reached only from the ad-closed callbacks when _restartPressed is false, after the
		// player info is saved and the music is stopped.
		Application.LoadLevel("SceneCarSelection");
		// Restores normal time scale alongside the scene change.
		Time.timeScale = 1f;
	}
	/*=============================================================
	
		BtnRestart: reiinicia el juego
		
	/*============================================================*/
	void BtnRestart() {
		(GameObject.Find("Game")).GetComponent<Game>().SavePlayerGameInfo();
		(GameObject.Find("Game")).GetComponent<Game>().init();
	}
	/*=============================================================
	
		setMainMenuOptions: activa o desactiva botones
		
	/*============================================================*/
	public void setMainMenuOptions(bool pValue) {
		// true shows only back for the menu context; false hides back and shows the three in-game
		// buttons.
		_btn_back.gameObject.SetActive(pValue);
		_btn_mainmenu.gameObject.SetActive(!pValue);
		_btn_resume.gameObject.SetActive(!pValue);
		_btn_restart.gameObject.SetActive(!pValue);
	}
	/*=============================================================
	
		changeSound: cambia el status del sonido
		
	/*============================================================*/
	void changeSound() {
		// Flips the stored setting first, then reads it back so that the sprite and volume follow
		// the stored value.
		Configuration.Instance.changeSound();
		bool sonido = Configuration.Instance.getSound();
		_btn_sound.GetComponent<BtnController>().changeSprite(sonido);
		if(sonido) {
			// AudioListener.volume is the global listener volume, so this mutes or restores all
			// audio heard through the listener.
			AudioListener.volume = 1f;
		}else{
			AudioListener.volume = 0f;
		}
	}
	/*=============================================================
	
		changeMusic: cambia el status del sonido de la música
		
	/*============================================================*/
	void changeMusic() {
		Configuration.Instance.changeMusic();
		bool sonido = Configuration.Instance.getMusic();
		_btn_music.GetComponent<BtnController>().changeSprite(sonido);
		if(sonido) {
			// Only the object named "MusicSource" is changed, and it must exist in the scene for
			// Find to return it.
			GameObject.Find("MusicSource").audio.volume = 1f;
		}else{
			GameObject.Find("MusicSource").audio.volume = 0f;
		}
	}
	/*=============================================================

		OnPointerDown: inicia la animación del botón oprimido
		
	/*============================================================*/
	void OnPointerDown(Vector3 position) {
		// Only the camera named "GUI Camera" is used, with a ray 10 units long limited to Layer.
		foreach (Camera camara in Camera.allCameras) {
			if (camara.name == "GUI Camera") {
				Ray ray = camara.ScreenPointToRay(position);
				RaycastHit hit = new RaycastHit();
				bool _hiting = Physics.Raycast(ray, out hit,10,Layer);
				if(_hiting) {
					GameObject itemSelected = hit.transform.gameObject;
					// Remembers the parent of the hit collider; OnPointer compares names against
					// it to detect the finger leaving the button.
					_ObjectPressed = itemSelected.transform.parent.gameObject;
					
					// Only animated buttons react on press. Input-mode, music and sound colliders
					// fall to default and act on release, and the stored duration is not used
					// until release.
					switch(itemSelected.name)
			        {
			            case "btn_restart" : 
							_TimerInvoke = _button_Restart.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
							break;
			            case "btn_mainmenu" : 
							_TimerInvoke = _button_Menu.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
							break;
						case "btn_resume" : 
							_TimerInvoke = _button_Resume.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
							break;
						case "btn_back" : 
							_TimerInvoke = _button_Back.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
							break;
						case "btn_cruz" : 
							_TimerInvoke = _button_Cruz.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
							break;
							
						case "btn_gdpr_show" :
							_TimerInvoke = _button_Revoke_consent.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
							break;
						case "btn_gdpr_no" :
							_TimerInvoke = _button_Revoke_no.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
							break;
						case "btn_gdpr_revoke" :
							_TimerInvoke = _button_Revoke_yes.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
							break;
						case "btn_gdpr_policy" :
							Debug.Log ("OnPointerDOWN - btn_privacy_policy");
							_TimerInvoke = _button_Privacy_policy.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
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
					_ObjectPressed = itemSelected.transform.parent.gameObject;
					
					Debug.Log ("OnPointerUP - name: " + itemSelected.name);
					
					// Each animated button ends its animation and Invokes its action by name after
					// the returned time, so renaming goRestart, ShowGDPR and the others breaks
					// these string calls without a compile error. Toggles and input modes act at
					// once.
					switch(itemSelected.name)
			        {
			            case "btn_restart" : 
							_TimerInvoke = _button_Restart.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
							Invoke ("goRestart", _TimerInvoke);
							break;
			            case "btn_mainmenu" : 
							_TimerInvoke = _button_Menu.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
							Invoke ("goMenu", _TimerInvoke);
							break;
						case "btn_resume" : 
							_TimerInvoke = _button_Resume.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
							Invoke ("goResume", _TimerInvoke);
							break;
						case "btn_back" : 
							_TimerInvoke = _button_Back.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
							Invoke ("goBack", _TimerInvoke);
							break;
						case "btn_cruz" : 
							_TimerInvoke = _button_Cruz.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
							Invoke ("goCruz", _TimerInvoke);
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
						case "btn_music" :
							changeMusic();
							break;
						case "btn_sound" :
							changeSound();
							break;
							
						case "btn_gdpr_show" :
							_TimerInvoke = _button_Revoke_consent.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
							Invoke("ShowGDPR", _TimerInvoke);
							break;
						case "btn_gdpr_no" :
							_TimerInvoke = _button_Revoke_no.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
							Invoke("HideGDPR", _TimerInvoke);
							break;
						case "btn_gdpr_revoke" :
							_TimerInvoke = _button_Revoke_yes.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
							// Revoking only stores consent as false; the panel stays open until
							// "no" or Escape closes it.
							Invoke("RevokeGDPR", _TimerInvoke);
							break;
						case "btn_gdpr_policy" :
							Debug.Log ("OnPointerUP - btn_gdpr_policy");
							_TimerInvoke = _button_Privacy_policy.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
							Invoke("ShowPrivacyPolicy", _TimerInvoke);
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

					// Ends the press animation when the finger moves onto a different button,
					// finding the pressed object again by its name; the else branch does the same
					// when the finger leaves all buttons.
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
	/// Restart and menu both report a loss to the ad service with false; the actual restart or
	/// scene load happens later, in the ad-closed callbacks.
	/// </summary>
	void goRestart () {
		_restartPressed = true;
		AlbeTix.IxviRo.IxviRo.GetInstance ().OnLose (false);
	}
	
	void goMenu() {
		_restartPressed = false;
		AlbeTix.IxviRo.IxviRo.GetInstance ().OnLose (false);
	}
	
	/// <summary>
	/// Resumes play and removes the overlay; destroying it triggers OnDestroy, which unregisters
	/// the listener.
	/// </summary>
	void goResume() {
		GameObject.Find ("Game").GetComponent<Game> ().setGameState (eGameState.begin);
		Destroy (gameObject);
	}
	
	void goBack() {
		Application.LoadLevel ("SceneMainMenu");
	}
	
	/// <summary>
	/// The close button resumes when in game and returns to the main menu otherwise.
	/// </summary>
	void goCruz () {
		if (_inGame) {
			GameObject.Find ("Game").GetComponent<Game> ().setGameState (eGameState.begin);
			Destroy (gameObject);
		} else 
			Application.LoadLevel("SceneMainMenu");
	}
	
	/*=============================================================
	
		leerTouch: lee la pantalla, si se oprime el botón atrás de android manda los parámentros.
		
	/*============================================================*/
	void leerTouch() {
		// Outside a game, Escape first closes an open GDPR panel, and only a second Escape leaves
		// for the main menu.
		if(!_inGame) {
	        if (Input.GetKeyDown(KeyCode.Escape)) {
				if(!_panel_gdpr_active) {
		            Application.LoadLevel("SceneMainMenu");
				} else {
					HideGDPR();
				}
	        }
		}
		
		// In game, Escape acts like resume: the state goes back to begin and the overlay is
		// destroyed.
		if(_inGame) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				GameObject.Find("Game").GetComponent<Game>().setGameState(eGameState.begin);
				Destroy(this.gameObject);
	        }
		}
		
		// Each touch is dispatched by phase; Stationary and Canceled touches are ignored, so a
		// cancelled touch does not end its animation here.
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
	
	/*=============================================================
	
		OnDestroy: deja de escuchar los eventos de anuncios
		
	/*============================================================*/
	void OnDestroy() {
		AlbeTix.IxviRo.IxviRo.GetInstance().RemoveListener(this);
	}
	
	/*=============================================================

		GDPR functions
		
	/*============================================================*/
	void ShowGDPR() {
		// Guarded so that repeated calls leave the state unchanged, while HideGDPR always writes.
		if(!_panel_gdpr_active) {
			_panel_gdpr_active = true;
			_panel_gdpr.SetActive(_panel_gdpr_active);
		}
	}
	
	void HideGDPR() {
		_panel_gdpr_active = false;
		_panel_gdpr.SetActive(_panel_gdpr_active);
	}
	
	void RevokeGDPR() {
		Debug.Log ("RevokeGDPR()");
		AlbeTix.IxviRo.IxviRo.GetInstance().saveConsentAccepted(false);
	}
	
	public void ShowPrivacyPolicy() {
		Debug.Log ("ShowPrivacyPolicy");
		// Opens the address from the ad service's "url_privacy_policy" property, passing a
		// fallback address as the second argument.
		Application.OpenURL(AlbeTix.IxviRo.IxviRo.GetInstance().GetStringProperty("url_privacy_policy","https://publisher.example/privacy-policy/"));
	}
	
	/*=============================================================

		IBXListener callbacks
		
	/*============================================================*/
	public void onAdLoadClosed() {
		// The load, win and lose ad-closed callbacks all finish the pending action the same way:
		// restart when _restartPressed is true, otherwise return to car selection.
		if(_restartPressed == true) BtnRestart();
		else mainMenu();
	}
	public void onAdWinClosed() {
		Debug.Log (" IBXListener - onAdWinClosed()");
		if(_restartPressed == true) BtnRestart();
		else mainMenu();
	}
	public void onAdLoseClosed() {
		if(_restartPressed == true) BtnRestart();
		else mainMenu();
	}
	/// <summary>
	/// Exit and rewarded ads have no follow-up action here.
	/// </summary>
	public void onAdExitClosed() {}
	public void onAdRewardedClosed(bool shouldGiveReward) {}
}
