/*
 * Runs the end-of-game screen. Start scales it, places it in front of the "GUI Camera", saves
 * player info, registers for IxviRo callbacks, and picks the standard or native-ad layout. Each
 * frame, leerTouch sends Escape and touch phases to OnPointerDown, OnPointer and OnPointerUp,
 * which raycast against Layer and act on the hit object's name. Restart and menu only set a flag
 * and call OnLose(false); the scene change waits for the onAdLoseClosed callback, which reads
 * those flags and _TimerInvoke. A rewarded-ad callback grants _CoinsRewards coins and shows a
 * popup that hides the buttons until a tap or Escape dismisses it.
 */
using UnityEngine;
using Market;
using AlbeTix.IxviRo;

public class GuiEndGame : MonoBehaviour, IBXListener
{
	[SerializeField]
		private LayerMask Layer;
	[SerializeField]
		private GameObject _btn_removeads;
	[SerializeField]
		private GameObject _btn_adsReward;
	[SerializeField]
		private GameObject _Popup_Reward;
	[SerializeField]
		private TextMesh Text_Popup_Reward;
	/// <summary>
	/// Coins granted when a rewarded ad completes; read from getEarnedCoins at the end of Start and
	/// read again in CoinsRewards just before the ad is shown.
	/// </summary>
	private int _CoinsRewards;
	[SerializeField]
		private GameObject _Botonera;
	[SerializeField]
		private GameObject _Labels;
	[SerializeField]
		private GameObject _LabelGameOver;
	private Camera _guiCamera;
	private Game _game;
	/// <summary>
	/// Parent of the collider hit on the last press or release; OnPointer clears it when the
	/// pointer moves off that parent or onto nothing.
	/// </summary>
	private GameObject _ObjectPressed;
	/// <summary>
	/// Animation length returned by ButtonEffect, used as the Invoke delay so an action runs after
	/// its button animation; onAdLoseClosed reuses the value from the last release.
	/// </summary>
	private float _TimerInvoke;
	[SerializeField]
		private GameObject _button_Menu;
	[SerializeField]
		private GameObject _button_RemoveAds;
	[SerializeField]
		private GameObject _button_Rewards;
	[SerializeField]
		private GameObject _button_Restart;
	[SerializeField]
		private GameObject _gameOverBox;
	[SerializeField]
		private GameObject _gameOverBoxNativeAd;
	[SerializeField]
		private GameObject _titles;
	[SerializeField]
		private GameObject _values;
	[SerializeField]
		private GameObject _money;

	private bool touched;
	/// <summary>
	/// menu and restart record which button was released, because navigation is deferred until
	/// onAdLoseClosed.
	/// </summary>
	private bool menu;
	private bool restart;
	/// <summary>
	/// Set when the native-ad layout is used; chooses which game-over box is shown again after the
	/// reward popup closes.
	/// </summary>
	private bool nativeAdAvailable;
	private bool removeAdsBought;
	/// <summary>
	/// True when the rewarded-ad button is shown; in the native-ad layout it also hides the
	/// remove-ads button.
	/// </summary>
	private bool doubleAvailable;

	// MONO

	void Start ()
	{
		_Popup_Reward.SetActive (false);
		nativeAdAvailable = false;
		doubleAvailable = false;

		// Transformacion del GUI
		transform.localScale = new Vector3 (Configuration.Instance.getScaleXFactor (),
			Configuration.Instance.getScaleYFactor(), 1.0f);



		touched = false;
		menu = false;
		restart = false;
		removeAdsBought = false;

		// Busqueda del transaction 'Remove Ads'
		Ticket ticket = Store.Instance.FindTicket("removeads");
		// With no ticket, removeAdsBought stays false and _btn_removeads keeps its scene state.
		if (ticket != null) {
			removeAdsBought = ticket.IsBought ();
			_btn_removeads.SetActive (!removeAdsBought);
			Debug.Log ("Remove Ads Bought : " + removeAdsBought);
		}

		// The scene needs an object named "Game" with a Game component; restart and menu both go
		// through _game.
		_game = GameObject.Find ("Game").GetComponent<Game> ();
		_Botonera.SetActive (true);
		_game.SavePlayerGameInfo ();

		// Paired with RemoveListener in OnDestroy.
		IxviRo.GetInstance().AddListener(this);

		// In race mode the delayed call is scheduled only when the player lost; in every other
		// mode it is always scheduled.
		if (_game.GameMode == eGameMode.Race) {
			if (!_game.getPlayerWinRace())
				Invoke ("ConDelayOnLose", 0.5f);
		} else {
			Invoke ("ConDelayOnLose", 0.5f);
		}

		// Busqueda de la camara GUI
		foreach (Camera c in Camera.allCameras) {
			if (c.name == "GUI Camera") {
				_guiCamera = c;
			}
		}
		transform.position = new Vector3 (_guiCamera.transform.position.x,
			_guiCamera.transform.position.y, _guiCamera.transform.position.z + 2.0f);

		if (IxviRo.GetInstance().IsRewardedAdAvailableToShow ()) {
			doubleAvailable = true;
			_btn_adsReward.SetActive (true);
		} else {
			// Without a rewarded ad, the labels move to y = 0 to take the space of the missing
			// button.
			_Labels.transform.position = new Vector3 (_Labels.transform.position.x, 0.0f, _Labels.transform.position.z);
			_btn_adsReward.SetActive (false);
		}

		// Native-ad layout: the whole screen moves to y = 0.2, the boxes are swapped, the labels
		// are shrunk to 0.85, and titles and values shift left by 1 while money shifts right by 1
		// (titles at x = 0.5 end at -0.5).
		if (IxviRo.GetInstance().CanShowCustomAd ()) {

			// Rearangement GUIs (new coordenates)
			transform.position = new Vector3 (transform.position.x, 0.2f, transform.position.z);

			if (doubleAvailable) {
				_button_RemoveAds.SetActive (false);
			}

			_gameOverBoxNativeAd.SetActive (true);
			_gameOverBox.SetActive (false);
			_gameOverBoxNativeAd.transform.localScale = new Vector3 (1.1f, 1.02f, 1.0f);
			_gameOverBoxNativeAd.transform.localPosition = new Vector3 (_gameOverBoxNativeAd.transform.localPosition.x,
				0.83f, _gameOverBoxNativeAd.transform.localPosition.z);

			_Labels.transform.localPosition = new Vector3 (_Labels.transform.localPosition.x,
				-1.05f, _Labels.transform.localPosition.z);
			_Labels.transform.localScale = new Vector3 (0.85f, 0.85f, 1.0f);

			_LabelGameOver.transform.localPosition = new Vector3 (_LabelGameOver.transform.localPosition.x,
				1.6f, _LabelGameOver.transform.localPosition.z);
			_LabelGameOver.transform.localScale = new Vector3 (0.15f, 0.15f, 1.0f);

			_button_Rewards.transform.localPosition = new Vector3 (_Labels.transform.localPosition.x,
				-1.9f, _Labels.transform.localPosition.z);

			_titles.transform.localPosition = new Vector3 (_titles.transform.localPosition.x - 1.0f
				, _titles.transform.localPosition.y, _titles.transform.localPosition.z);

			_values.transform.localPosition = new Vector3 (_values.transform.localPosition.x - 1.0f
				, _values.transform.localPosition.y, _values.transform.localPosition.z);

			_money.transform.localPosition = new Vector3 (_money.transform.localPosition.x + 1.0f
				, _money.transform.localPosition.y, _money.transform.localPosition.z);

			nativeAdAvailable = true;
			IxviRo.GetInstance ().ShowCustomAd ();
		} else {
			IxviRo.GetInstance().IsBannerShowing();
		}

		// The coin amount is captured here, before any reward is granted.
		Game g = GameObject.Find ("Game").GetComponent<Game> ();
		_CoinsRewards = g.getEarnedCoins ();
	}

	void ConDelayOnLose ()
	{

	}

	void Update ()
	{
		leerTouch ();
	}

	/// <summary>
	/// Hides any custom ad and unregisters, so callbacks stop once the screen is gone.
	/// </summary>
	void OnDestroy()
	{
		IxviRo.GetInstance().HideCustomAd();
		IxviRo.GetInstance().RemoveListener(this);
	}
		
	// Methods

	private void ActivarBotones ()
	{
		_Botonera.SetActive (true);
		if (nativeAdAvailable && !removeAdsBought) {
			_gameOverBoxNativeAd.SetActive (true);
		}
		_btn_removeads.SetActive (!removeAdsBought);
		_button_RemoveAds.SetActive (!removeAdsBought);
	}

	/// <summary>
	/// Callback passed to buyRemoveAds: it hides the button, calls llamarEndSinDelay on the
	/// GUIController on "GUI Camera", then destroys this screen, which runs OnDestroy.
	/// </summary>
	private void buySuccess (Market.ITransaction transaction)
	{
		Debug.Log ("remove ads success");
		_btn_removeads.SetActive (false);
		GameObject.Find ("GUI Camera").GetComponent<GUIController> ().llamarEndSinDelay ();
		Destroy (gameObject);
	}

	

	private void BtnRestart (bool b)
	{
		_game.GetComponent<Game> ().init ();
	}


	/// <summary>
	/// Raycasts up to 10 units on Layer and plays the press animation of the matched button;
	/// presses are ignored while the reward popup is active, and the hit collider must have a
	/// parent.
	/// </summary>
	void OnPointerDown (Vector3 position)
	{
		touched = false;
		foreach (Camera c in Camera.allCameras) {
			if (c.name == "GUI Camera") {

				Ray ray = c.ScreenPointToRay (position);
				RaycastHit hit = new RaycastHit ();
				bool tHit = Physics.Raycast (ray, out hit, 10, Layer);

				if (tHit) {
					GameObject go = hit.transform.gameObject;
					_ObjectPressed = go.transform.parent.gameObject;
					if (!_Popup_Reward.activeInHierarchy) {

						switch (go.name) {
						case "btn_restart":
							_TimerInvoke = _button_Restart.gameObject.GetComponent<ButtonEffect> ().setAnimacionBoton (true);
							break;
						case "btn_mainmenu":
							_TimerInvoke = _button_Menu.gameObject.GetComponent<ButtonEffect> ().setAnimacionBoton (true);
							break;
						case "btn_removeads":
							_TimerInvoke = _button_RemoveAds.gameObject.GetComponent<ButtonEffect> ().setAnimacionBoton (true);
							break;
						case "btn_AdsReward":
							_TimerInvoke = _button_Rewards.gameObject.GetComponent<ButtonEffect> ().setAnimacionBoton (true);
							break;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// While the popup is visible, only a hit on "popup-reward" does anything, and it closes the
	/// popup. Otherwise remove-ads and reward are invoked after the end animation, while restart
	/// and menu set their flag and wait for onAdLoseClosed.
	/// </summary>
	void OnPointerUp (Vector3 position)
	{
		touched = false;
		foreach (Camera c in Camera.allCameras) {
			if (c.name == "GUI Camera") {

				Ray ray = c.ScreenPointToRay (position);
				RaycastHit hit = new RaycastHit ();
				bool tHit = Physics.Raycast (ray, out hit, 10, Layer);

				if (tHit) {

					GameObject go = hit.transform.gameObject;
					_ObjectPressed = go.transform.parent.gameObject;

					if (_Popup_Reward.activeInHierarchy) {
						if (go.name == "popup-reward") {
							if (nativeAdAvailable) {
								_gameOverBoxNativeAd.SetActive (true);
							} else {
								_gameOverBox.SetActive (true);
							}

							_Labels.SetActive (true);
							ActivarBotones ();

							_Popup_Reward.SetActive (false);
						}
					} else {
						switch (go.name) {
						case "btn_restart":
							_TimerInvoke = _button_Restart.gameObject.GetComponent<ButtonEffect> ().setAnimacionBotonEnd (true);
							restart = true;
							IxviRo.GetInstance ().OnLose (false);
							break;
						case "btn_mainmenu":
							_TimerInvoke = _button_Menu.gameObject.GetComponent<ButtonEffect> ().setAnimacionBotonEnd (true);
							menu = true;
							IxviRo.GetInstance ().OnLose (false);
							break;
						case "btn_removeads":
							_TimerInvoke = _button_RemoveAds.gameObject.GetComponent<ButtonEffect> ().setAnimacionBotonEnd (true);
							Invoke ("goRemoveAds", _TimerInvoke);
							break;
						case "btn_AdsReward":
							_TimerInvoke = _button_Rewards.gameObject.GetComponent<ButtonEffect> ().setAnimacionBotonEnd (true);
							Invoke ("goAdsReward", _TimerInvoke);
							break;
						}
					}
				}
			}
		} 
	}
	/// <summary>
	/// Drag handling: it only clears _ObjectPressed, so a release can still trigger a button by
	/// name.
	/// </summary>
	void OnPointer (Vector3 position)
	{
		foreach (Camera c in Camera.allCameras) {
			if (c.name == "GUI Camera") {

				Ray ray = c.ScreenPointToRay (position);
				RaycastHit hit = new RaycastHit ();
				bool tHit = Physics.Raycast (ray, out hit, 10, Layer);

				if (tHit) {

					GameObject go = hit.transform.gameObject;

					if ((_ObjectPressed != null) && (go.transform.parent.name != _ObjectPressed.name)) {
						_ObjectPressed = null;
					}
				} else if (_ObjectPressed != null) {
					_ObjectPressed = null;
				}

			}
		}
	}

	private void goRestart ()
	{
		_game.GetComponent<Game> ().init ();
	}

	/// <summary>
	/// Turns music off before loading the car selection scene, the same as the Escape path in
	/// leerTouch.
	/// </summary>
	private void goMenu ()
	{
		_game.setMusic (false);
		Application.LoadLevel ("SceneCarSelection");
	}

	private void goRemoveAds ()
	{
		Store.Instance.buyRemoveAds (new TransactionHandler (buySuccess));
	}

	private void goAdsReward ()
	{
		CoinsRewards ();
	}

	/// <summary>
	/// Reads the coin amount again and hides the reward button so it cannot be tapped while the ad
	/// runs. It hides the custom ad, then requests the rewarded ad with the "CoinsRewards"
	/// placement.
	/// </summary>
	private void CoinsRewards ()
	{
		Game g = GameObject.Find ("Game").GetComponent<Game> ();
		_CoinsRewards = g.getEarnedCoins ();
		_btn_adsReward.SetActive (false);
		IxviRo.GetInstance ().HideCustomAd ();
		IxviRo.GetInstance ().ShowRewardedAd("CoinsRewards");
	}

	private void leerTouch ()
	{
		// Escape closes the popup if it is open; otherwise it goes straight to the menu with no
		// OnLose call.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (_Popup_Reward.activeSelf) {
				if (nativeAdAvailable) {
					_gameOverBoxNativeAd.SetActive (true);
				} else {
					_gameOverBox.SetActive (true);
				}
				_Labels.SetActive (true);
				ActivarBotones ();
				_Popup_Reward.SetActive (false);
			} else {
				_game.setMusic (false);
				Application.LoadLevel ("SceneCarSelection");
			}
		}

		foreach (Touch touch in Input.touches) {
			// Screen coordinates are copied into a Vector3 with z = 0 for ScreenPointToRay;
			// Stationary and Canceled phases are ignored.
			Vector3 pos = Vector3.zero;
			pos.x = touch.position.x;
			pos.y = touch.position.y;

			if (touch.phase == TouchPhase.Began) {
				OnPointerDown (pos);
			} else if (touch.phase == TouchPhase.Ended) {
				OnPointerUp (pos);
			} else if (touch.phase == TouchPhase.Moved) {
				OnPointer (pos);
			}
			
		}
	}

	// IBXListener

	public void onAdLoadClosed()
	{
	}

	public void onAdWinClosed()
	{
	}

	/// <summary>
	/// Restart is checked before menu; if neither flag is set nothing happens. Example: a restart
	/// release with _TimerInvoke = 0.3 runs goRestart after 0.3 s and calls ExitGame.
	/// </summary>
	public void onAdLoseClosed()
	{
		if (restart) {
			Invoke ("goRestart", _TimerInvoke);
			IxviRo.GetInstance ().ExitGame ();
		} else if (menu) {
			Invoke ("goMenu", _TimerInvoke);
			IxviRo.GetInstance ().EnterGame ();
		}
	}

	public void onAdExitClosed()
	{
	}

	public void onAdRewardedClosed(bool shouldGiveReward)
	{
		// Gives and saves the coins, shows the amount in the popup, calls doubleCoins on the
		// labels, and hides the buttons, labels and both boxes until the popup is dismissed.
		if (shouldGiveReward) {
			Store.Instance.Give (Store.Instance.FindCoin(), _CoinsRewards);
			Store.Instance.Save ();
			Text_Popup_Reward.GetComponent<TextMesh> ().text = _CoinsRewards.ToString ();
			_Popup_Reward.SetActive (true);
			_Labels.GetComponentInChildren<LabelsGuiEndGame> ().doubleCoins ();
			_Botonera.SetActive (false);
			_Labels.SetActive (false);
			_gameOverBoxNativeAd.SetActive (false);
			_gameOverBox.SetActive (false);
		} else {
			// When no reward is given, the button comes back only if another rewarded ad is ready.
			if (IxviRo.GetInstance().IsRewardedAdAvailableToShow())
				_btn_adsReward.SetActive (true);
		}
	}
}
