/*
 * Drives the main menu. Each frame, Update polls Escape and the touches, and every touch is
 * raycast from the camera named "GUI Camera" against colliders up to 10 units away. A press on a
 * named button starts its ButtonEffect press animation and records the hit object's parent in
 * _ObjectPressed. Dragging off that parent plays the release animation and clears the press. A
 * release over a button plays the release animation and schedules the matching go* method with
 * Invoke, delayed by the time that animation returns. Start scales the menu, shows the remove-ads
 * and rate buttons only when the store and IxviRo allow, and registers for IxviRo ad callbacks,
 * which OnDestroy removes.
 */
using UnityEngine;


using Market;

using AlbeTix.IxviRo;
using AlbeTix.IxviRo.CrossPromotion;

public class GuiMainMenu : MonoBehaviour, IBXListener {

	[SerializeField] private GameObject GuiInGameOptionsType;
	private GameObject _guiInGameOptions;
	
	/// <summary>
	/// Start hides this button when the "removeads" ticket is already bought, and buySuccess hides
	/// it after a purchase; the press and release cases animate _btn_Removeads instead.
	/// </summary>
	[SerializeField] private GameObject _btn_removeads;
	[SerializeField] private GameObject _btn_Leaderboard;
	[SerializeField] private GameObject _btn_Share;
	[SerializeField] private GameObject _btn_Rate;
	[SerializeField] private GameObject _btn_Removeads;
	[SerializeField] private GameObject _btn_Play;
	[SerializeField] private GameObject _btn_Option;
	[SerializeField] private GameObject _btn_Help;
	[SerializeField] private GameObject _btn_Achivements;
    /// <summary>
    /// Help image shown by goHelp; while it is active, a release on it or Escape hides it and shows
    /// the Google Plus button again.
    /// </summary>
    [SerializeField] private GameObject _Sprite_Help;
    [SerializeField]
    private Sprite[] _ImagenesTutorial;

    /// <summary>
    /// Parent of the collider hit by the last press; OnPointer compares its name with the parent
    /// under a dragging finger, and null means no press animation is pending.
    /// </summary>
    private GameObject _ObjectPressed;
	/// <summary>
	/// Delay in seconds returned by the ButtonEffect animation calls; on release it postpones the
	/// go* action until the animation has played.
	/// </summary>
	private float _TimerInvoke;
	[SerializeField] private GameObject _btn_rate;
	// Use this for initialization
	void Start () {
        // Scales the whole menu by the configured per-axis factors; z stays 1.
        transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);

		// Without a "LeaderBoard" object, goLeaderboard's GameObject.Find would return null, so
		// the button that leads there is destroyed.
		if(GameObject.Find("LeaderBoard") == null){
			Destroy(GameObject.Find("btn_leaderboard"));
		}
		
		Market.Ticket removeAdsTicket = Market.Store.Instance.FindTicket("removeads");
		_btn_removeads.SetActive(!removeAdsTicket.IsBought());
		_btn_rate.SetActive (IxviRo.GetInstance().ShowRate());
		IxviRo.GetInstance().ShowGooglePlus();


		// The login runs automatically only on the first menu visit; the flag is set before the
		// call, so a failed or cancelled login is not retried here.
		if (!Configuration.Instance.getLoginLeaderboardShowed ()) {
			Configuration.Instance.setLoginLeaderboardShowed();
			IxviRo.GetInstance().GPGLogin();
		}
		// Needed so onAdExitClosed can quit the app; OnDestroy removes the listener.
		IxviRo.GetInstance().AddListener(this);
	}
	
	// Update is called once per frame
	void Update () {
        leerTouch();
    }

	/// <summary>
	/// Mathf.Floor(500000) is 500000, which is added to the store's coin item and saved at once.
	/// </summary>
	void setCoins(){
		Store.Instance.Give(Store.Instance.FindCoin(), Mathf.Floor(500000));
		Store.Instance.Save();
	}

	/// <summary>
	/// Callback handed to buyRemoveAds by goRemoveads; the transaction argument is not read.
	/// </summary>
	void buySuccess(ITransaction transaction) {
		Debug.Log("remove ads success");
		_btn_removeads.SetActive(false);
    }




	
	
	/// <summary>
	/// The switch matches the collider's own name, but the press is recorded on its parent, so each
	/// button collider sits under a button object. A camera only takes part if it is named "GUI
	/// Camera".
	/// </summary>
	void OnPointerDown(Vector3 position) 
	{
		foreach (Camera camera in Camera.allCameras)
		{
			
			if (camera.name == "GUI Camera")
			{
				Ray ray = camera.ScreenPointToRay(position); 
				
				RaycastHit hit = new RaycastHit();
				
								
				// No layer mask is given: the nearest collider on any layer within 10 units
				// decides what was hit.
				if (Physics.Raycast(ray, out hit, 10f)) 
				{ 
					
					GameObject touchedObj = hit.transform.gameObject;
					_ObjectPressed = touchedObj.transform.parent.gameObject;
					
					switch (touchedObj.name)
					{
					
					case "btn_play" :
						_TimerInvoke = _btn_Play.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
						break;
					
					case "btn_options" :
						_TimerInvoke = _btn_Option.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
						break;
					
					case "btn_leaderboard" :
						_TimerInvoke = _btn_Leaderboard.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
						break;
					
					case "btn_rate" :
						_TimerInvoke = _btn_Rate.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
						break;
					
					case "btn_share" :
						_TimerInvoke = _btn_Share.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
						break;
					
					case "btn_removeads" :
						_TimerInvoke = _btn_Removeads.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
						break;
					
					case "btn_help" :
						_TimerInvoke = _btn_Help.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
						break;

				// Names compare case-sensitively, so this collider must be named exactly
				// "btn_Achivements".
				case "btn_Achivements" :
					_TimerInvoke = _btn_Achivements.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
					break;
					
					default:
						break;
						
					}
				}
			}
		}
	}
	
	
	
	
	/// <summary>
	/// An action fires whenever the finger is lifted over a button; _ObjectPressed is not checked,
	/// so the press may have begun elsewhere.
	/// </summary>
	void OnPointerUp(Vector3 position) 
	{
		
		foreach (Camera camera in Camera.allCameras)
		{
			
			if (camera.name == "GUI Camera")
			{
				Ray ray = camera.ScreenPointToRay(position); 
				
				RaycastHit hit = new RaycastHit();
				
								
				if (Physics.Raycast(ray, out hit, 10f)) 
				{ 
					
					GameObject touchedObj = hit.transform.gameObject;
					switch (touchedObj.name)
					{
					
					case "Sprite_Help":
                            _Sprite_Help.SetActive(false);
                            IxviRo.GetInstance().ShowGooglePlus();

                            break;
                       

                    case "btn_play":
						_TimerInvoke = _btn_Play.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
						// Invoke looks methods up by name, so each go* method must keep the exact
						// name passed here; the delay lets the release animation finish first.
						Invoke("goPlay",_TimerInvoke);
						break;
					
					case "btn_options" :
						_TimerInvoke = _btn_Option.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
						Invoke("goOption",_TimerInvoke);
						break;
					
					case "btn_leaderboard" :
						_TimerInvoke = _btn_Leaderboard.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
						Invoke("goLeaderboard",_TimerInvoke);
						break;
					
					case "btn_rate" :
						_TimerInvoke = _btn_Rate.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
						Invoke("goRate",_TimerInvoke);
						break;
					
					case "btn_share" :
						_TimerInvoke = _btn_Share.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
						Invoke("goShare",_TimerInvoke);
						break;
					
					case "btn_removeads" :
						_TimerInvoke = _btn_Removeads.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
						Invoke("goRemoveads",_TimerInvoke);
						break;
					
					case "btn_help" :
						_TimerInvoke = _btn_Help.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
						Invoke("goHelp",_TimerInvoke);
						break;

				case "btn_Achivements":
					_TimerInvoke = _btn_Achivements.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
					Invoke("goAchivements", _TimerInvoke);
					break;
					
					default:
						break;
						
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// For moved touches: when the finger leaves the pressed button's parent, or leaves every
	/// collider, the release animation plays with no action scheduled and the press is forgotten.
	/// The button is looked up again by name, so that name must be unique in the scene.
	/// </summary>
	void OnPointer(Vector3 position) 
	{
		foreach (Camera camera in Camera.allCameras)
		{
			
			if (camera.name == "GUI Camera")
			{
				Ray ray = camera.ScreenPointToRay(position); 
				
				RaycastHit hit = new RaycastHit();
				
				if (Physics.Raycast(ray, out hit, 10f)) 
				{ 
					GameObject touchedObj = hit.transform.gameObject;
					if(_ObjectPressed != null){
					if(touchedObj.transform.parent.name != _ObjectPressed.name){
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
	
	void goLeaderboard(){
		GameObject.Find("LeaderBoard").GetComponent<LeaderBoard>().showLeaderBoard();
	}
	
	
	void goRate(){
		// A "market_url" property from IxviRo overrides the built-in store link given as the
		// default.
		IxviRo.GetInstance().Rate(IxviRo.GetInstance().GetStringProperty("market_url", "https://play.google.com/store/apps/details?id=com.solvedex.racethetrafficmoto"));
	}
	
	void goShare(){
		IxviRo.GetInstance().Share("Race the Traffic Moto", "Hey! I'm playing Race the Traffic Moto. Get your bike and let's race!");
	}
	
	void goRemoveads(){
		Market.Store.Instance.buyRemoveAds(buySuccess);
	}
	
	void goPlay(){
		Application.LoadLevel("SceneCarSelection");
	}
	
	void goOption(){
		Application.LoadLevel("SceneOptions");
	}
	
	/// <summary>
	/// Chooses the tutorial image from the input mode. Accelerometer turning with touch-area
	/// acceleration gives index 2, touch buttons for both give 0, touch-area turning with automatic
	/// acceleration gives 1, and any other pair keeps the default 0.
	/// </summary>
	void goHelp(){
		IxviRo.GetInstance().HideGooglePlus();
		sInputMode paramsInput = Configuration.Instance.getInputMode();
		_Sprite_Help.GetComponent<SpriteRenderer>().sprite = _ImagenesTutorial[0];


		if (paramsInput.turnMode == eInputMode.turnAccelerometer && paramsInput.accelerateMode == eInputMode.accelerateTouchArea)
        {
			_Sprite_Help.GetComponent<SpriteRenderer>().sprite = _ImagenesTutorial[2];
		}

		if (paramsInput.turnMode == eInputMode.turnTouchButton && paramsInput.accelerateMode == eInputMode.accelerateTouchButton)
        {
			_Sprite_Help.GetComponent<SpriteRenderer>().sprite = _ImagenesTutorial[0];
		}

		if (paramsInput.turnMode == eInputMode.turnTouchArea && paramsInput.accelerateMode == eInputMode.accelerateAutomatic)
        {
			_Sprite_Help.GetComponent<SpriteRenderer>().sprite = _ImagenesTutorial[1];
		}
		
		_Sprite_Help.SetActive(true);
	}

	void goAchivements(){
		IxviRo.GetInstance().GPShowAchievements();
	}
	
	void leerTouch() {
		
		// Escape first closes the help image, then leaves cross-promotion bubble mode. Otherwise
		// it hands exit to IxviRo, and it quits directly only when no IxviRo instance exists.
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
            if (_Sprite_Help.activeSelf == true)
            {
                _Sprite_Help.SetActive(false);
                IxviRo.GetInstance().ShowGooglePlus();
            }
            else if (CrossPromotionManager.GetInstance().isInBubbleMode) {
                CrossPromotionManager.GetInstance().ExitBubbleMode();
            } else if (IxviRo.GetInstance() != null) {
                IxviRo.GetInstance().OnApplicationExit();
            } else {
                Application.Quit();
            }
        }
		
		// Touches are handled one by one, so two fingers in one frame can each press or release.
		// Stationary and canceled phases are ignored.
		foreach (Touch touch in Input.touches)
		{
			// Only x and y are copied, leaving z at 0 for ScreenPointToRay.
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

	private void OnExitApplication() {
		Application.Quit();
	}



	/// <summary>
	/// Unregisters so IxviRo no longer calls this object once it is destroyed.
	/// </summary>
	void OnDestroy() {
		IxviRo.GetInstance().HideGooglePlus();
		IxviRo.GetInstance().RemoveListener(this);
	}

	public void onAdLoadClosed() {

		
	}

	public void onAdWinClosed() {

		
	}

	public void onAdLoseClosed() {
		

	}

	/// <summary>
	/// Quits after the exit ad closes; the other ad callbacks do nothing on this screen.
	/// </summary>
	public void onAdExitClosed() {
		OnExitApplication();
	}

	public void onAdRewardedClosed(bool shouldGiveReward) {
		
	}
}
