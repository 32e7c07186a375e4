/*
 * Offers a revive after a loss, paid either with coins or by watching a rewarded ad. Start reads
 * the revive price from the Game object, disables whichever option is not possible, and declines
 * at once when neither is. A release on a button goes to goReviveYesCoins, goReviveYesVideo or
 * goReviveNo. The video path completes later in onAdRewardedClosed, which revives only when a
 * reward is reported. Each path that finishes the screen destroys this object.
 */
using UnityEngine;

using Market;

using AlbeTix.IxviRo;

public class GuiRevive : MonoBehaviour, IBXListener {
	
	[SerializeField] private LayerMask Layer;
	private bool touched;
	private GameObject _ObjectPressed;

	[SerializeField] private GameObject _btn_Yes_Video;
	[SerializeField] private GameObject _btn_Yes_Coins;


	/// <summary>
	/// Price read once in Start for the enable checks; goReviveYesCoins reads the price from Game
	/// again when paying.
	/// </summary>
	private float _valorReviveCoins;

	void Start () {
        transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);
        
        Game game = GameObject.Find ("Game").GetComponent<Game> ();
		_valorReviveCoins = game.getCoinsToRevive();
		// Added before the early decline below, so OnDestroy's removal always matches an add.
		IxviRo.GetInstance().AddListener(this);

		// Example: with a price of 100 and 60 coins and no rewarded ad ready, the screen declines
		// immediately; with an ad ready, only the coin button is disabled.
		if (!IxviRo.GetInstance().IsRewardedAdAvailableToShow() && Store.Instance.FindCoin().Stock < _valorReviveCoins) {
			goReviveNo();
			return;
		}
		
		if (!IxviRo.GetInstance().IsRewardedAdAvailableToShow()) {
			_btn_Yes_Video.GetComponent<EffectButton>().setBtnEnable(false);
		}
		
		if (Store.Instance.FindCoin().Stock < _valorReviveCoins) {
			_btn_Yes_Coins.GetComponent<EffectButton>().setBtnEnable(false);
		}
	}
	
	void OnDestroy() {
		IxviRo.GetInstance().RemoveListener(this);
	}  
	
	// Update is called once per frame
	void Update () {
		leerTouch ();
	}
	
	
	  
	
	void leerTouch() {
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
            goReviveNo(); //not revive lol
        }
		foreach (Touch touch in Input.touches)
		{
			Vector3 fingerPos = Vector3.zero;
			fingerPos.x = touch.position.x;
			fingerPos.y = touch.position.y;
			
			if (touch.phase == TouchPhase.Began)
			{

				OnPointerDown (fingerPos);
			}
			if (touch.phase == TouchPhase.Ended)
			{
				OnPointerUp (fingerPos);
			}
			
			if (touch.phase == TouchPhase.Moved)
			{
				OnPointer (fingerPos);
			}
		}

	}
	
	void OnPointerDown(Vector3 position) 
	{
		touched = false;
		foreach (Camera camera in Camera.allCameras)
		{
			
			if (camera.name == "GUI Camera")
			{
				Ray ray = camera.ScreenPointToRay(position); 
				
				RaycastHit hit = new RaycastHit();
				
				if (Physics.Raycast(ray, out hit, 10f, Layer)) 
				{
					
					GameObject touchedObj = hit.transform.gameObject;
					
					// Stores the hit collider itself; OnPointerUp acts on whatever is under the
					// finger and does not check this.
					_ObjectPressed = touchedObj;
					
				}
			}
		}
	}
	
	void OnPointerUp(Vector3 position) 
	{
		touched = false;
		foreach (Camera camera in Camera.allCameras)
		{
			
			if (camera.name == "GUI Camera")
			{
				Ray ray = camera.ScreenPointToRay(position); 
				
				RaycastHit hit = new RaycastHit();
				
				
				if (Physics.Raycast(ray, out hit, 10f, Layer)) 
				{ 
					
					GameObject touchedObj = hit.transform.gameObject;
					
					switch (touchedObj.name)
					{
					case "btn_reviveCoins_yes":
						// Disabled buttons can still be hit, so each yes case checks the
						// EffectButton enable flag set in Start.
						if(_btn_Yes_Coins.GetComponent<EffectButton>().getBtnEnable()) {
							goReviveYesCoins();
						}
						break;
						
					case "btn_reviveVideo_yes":
						
						if(_btn_Yes_Video.GetComponent<EffectButton>().getBtnEnable()) {
							goReviveYesVideo();
						}
						break;
						
					case"btn_revive_no":
						goReviveNo();
						break;
					default:
						break;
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
				
				if (Physics.Raycast(ray, out hit, 10f)) 
				{ 
					GameObject touchedObj = hit.transform.gameObject;
					if(_ObjectPressed != null)
					{
						if(touchedObj.name != _ObjectPressed.name)
						{	
							_ObjectPressed = null;
						}					
					}				
				}else
				{
					if(_ObjectPressed != null)
					{	
						_ObjectPressed = null;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Deducts the current price and saves the store before reviving, so the spent coins persist.
	/// </summary>
	void goReviveYesCoins() {
		Store.Instance.FindCoin().Stock -= GameObject.Find ("Game").GetComponent<Game> ().getCoinsToRevive ();

		Store.Instance.Save();

		GameObject.Find ("Game").GetComponent<Game> ().setRevive();
		Destroy(this.gameObject);
		
	}
	
	/// <summary>
	/// Marks the game as in a video, then shows the ad; the revive itself waits for
	/// onAdRewardedClosed.
	/// </summary>
	void goReviveYesVideo() {
		GameObject.Find("Game").GetComponent<Game>().setVioVideo(true);
		IxviRo.GetInstance().SetAdReward(666);
		IxviRo.GetInstance().ShowRewardedAd("goReviveYesVideo");
	}
	
	
	/// <summary>
	/// Ends the game and shows the end screen without delay; Start and Escape also decline through
	/// here.
	/// </summary>
	void goReviveNo() {
		
		GameObject.Find ("Game").GetComponent<Game> ().setSimpleGameState (eGameState.end);
		GameObject.Find ("GUI Camera").GetComponent<GUIController> ().llamarEndSinDelay ();
		Destroy (this.gameObject);
	}
	
	public float getValorReviveCoins() {
		return _valorReviveCoins;
	}

	public void onAdLoadClosed() {
		
	}
	
	public void onAdWinClosed() {
		
	}
	
	public void onAdLoseClosed() {
	
	}
	
	public void onAdExitClosed() {
		
	}
	
	/// <summary>
	/// The video flag is cleared in both outcomes. A reward revives the player and removes this
	/// screen, while no reward falls back to declining.
	/// </summary>
	public void onAdRewardedClosed(bool shouldGiveReward) {
		
		if(shouldGiveReward){
			GameObject.Find ("Game").GetComponent<Game> ().setVioVideo (false);
			GameObject.Find ("Game").GetComponent<Game> ().setRevive();
			Destroy(this.gameObject);
		}else{
			GameObject.Find ("Game").GetComponent<Game> ().setVioVideo (false);
			goReviveNo();
		}
	}
}
