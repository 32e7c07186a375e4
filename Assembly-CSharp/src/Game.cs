/*
 * Runs one driving session from setup to results. Start scales the object to the display, sets the
 * audio, finds the prefab list and builds the AI car pool, then calls init. init resets every
 * session counter, picks one of five road sequences at random, and spawns the player car with its
 * driver, the road pieces, the checkpoint and, in Race mode, a rival car. Each frame Update keeps
 * the drivers attached to their handlebars, adds distance, high-speed time and opposite-lane
 * distance to the score while in the inGame state, and ends or offers a revive when health or time
 * run out. Other components report overtakes, damage and checkpoints through the public methods,
 * and SavePlayerGameInfo turns the score into coins and leaderboard reports.
 */
using UnityEngine;
using System;
using Market;
using AlbeTix.IxviRo;

public class Game : MonoBehaviour {
	
	/// <summary>
	/// When true, the timer starts at zero and counts up instead of down.
	/// </summary>
	[SerializeField]
	private bool _modoDebug;
	[SerializeField]
	private ePlayerCarType PlayerCarType;
	[SerializeField]
	private ePlayerConductorType PlayerConductorType;
	[SerializeField]
	public eGameMode GameMode;
	/// <summary>
	/// init and setRevive restore health to this value. reduceHealth drops health to exactly zero
	/// once it falls below 1.
	/// </summary>
	[SerializeField]
	private float MaxHealth;
	/// <summary>
	/// Only read through getMinVelocityOverTake.
	/// </summary>
	[SerializeField]
	private int MinVelocityOverTake;
	/// <summary>
	/// Speed in KPH above which high-speed time, and the score for it, accrue.
	/// </summary>
	[SerializeField]
	private int MinVelocityHighSpeed;
	/// <summary>
	/// Speed in KPH above which, in TwoWay mode, distance driven with x below
	/// _maxPosOppositeDistance counts as opposite-lane distance.
	/// </summary>
	[SerializeField]
	private int MinVelocityOppositeDistance;
	/// <summary>
	/// ScoreDistance and ScoreOppositeDistance are paid per unit of distance and ScoreHighSpeedTime
	/// per second. The others are paid per event, and ScoreWinRace is multiplied by the selected
	/// car index plus one.
	/// </summary>
	[SerializeField]
	public int ScoreOverTake;
	[SerializeField]
	public int ScoreHighSpeedTime;
	[SerializeField]
	public int ScoreDistance;
	[SerializeField]
	public int ScoreOppositeDistance;
	[SerializeField]
	public int ScoreCheckpoint;
	[SerializeField]
	public int ScoreWinRace;
	[SerializeField]
	private int MaxIACarPool;
	/// <summary>
	/// Starting timer value. setRevive raises a lower timer back up to it.
	/// </summary>
	[SerializeField]
	private float InitialTime;
	/// <summary>
	/// addTime sets the timer to this value instead of adding it.
	/// </summary>
	[SerializeField]
	private float CheckpointTime;
	[SerializeField]
	private float RaceDistance;
	/// <summary>
	/// Coins earned are score times one of these two values, picked by the configured night mode.
	/// </summary>
	[SerializeField]
	private float CoeficienteMoneyDay;
	[SerializeField]
	private float CoeficienteMoneyNight;
	[SerializeField]
	private Checkpoint _checkpoint;
	
	[SerializeField]
	private AudioClip _hornSound;
	/// <summary>
	/// playCrashSound picks one clip at random, so it needs at least one entry.
	/// </summary>
	[SerializeField]
	private AudioClip[] _crashSounds;
	[SerializeField]
	private AudioClip _skidSound;
	[SerializeField]
	private AudioClip _backfireSound;
	[SerializeField]
	public GameObject AudioSourceNitro;
	[SerializeField]
	public AudioClip IACarHornSound;
	[SerializeField]
	private GameObject _RainSound;
	[SerializeField]
	public AudioClip _ThunderSound;
	private GameObject Rain;

	[SerializeField]
	private GameObject _Sprite_Tutorial;
	/// <summary>
	/// Update uses indices 0 to 2, one for each supported input-mode pair.
	/// </summary>
	[SerializeField]
	private Sprite[] _ImagenesTutorial;

	[SerializeField]
	private int _CoinsToRevive;

	/// <summary>
	/// Lane width is AnchoRoad / CantidadCarriles, and lane i is centred at width*i + width/2. For
	/// example, AnchoRoad 12 with 4 lanes gives width 3, so lane 2 is centred at x 7.5.
	/// </summary>
	public float AnchoRoad;
	public int CantidadCarriles;
	
	//INGAME DATA

	private float _score;
	[SerializeField]
	private float _healt;
	private bool _playerWinRace;
	private int _cantOverTakes;
	private float _Nitrolevel;
	private float _totalHighSpeedTime;
	/// <summary>
	/// _lastHighSpeedTime is the current fast streak and _maxHighSpeedTime is the longest streak.
	/// _clearLastHighSpeedTime records that speed dropped, so the next fast frame starts a new
	/// streak from zero.
	/// </summary>
	private float _maxHighSpeedTime;
	private float _lastHighSpeedTime;
	private bool _clearLastHighSpeedTime = false;
	private float _distance;
	private float _oppositeDistance;
	/// <summary>
	/// Set in init to 40% of the road width. A player x below it counts as the opposite side.
	/// </summary>
	private float _maxPosOppositeDistance;
	private GameState gameState;
		
	//COUNTDOWN
	private int _countDownCount;
	private float _countDownTime = 0f;
	
	//ROAD
	private int _roadCount = 0;
	/// <summary>
	/// Secuencia (0 to 4) chooses the road type, the _maxRoadCount value and whether cows are
	/// spawned.
	/// </summary>
	private int _maxRoadCount;
	private eRoadType _roadType;
	private int Secuencia;
	private bool _CrashGlass;
	
	private IACarsPool _iaCarsPool;
	private GameObject _playerCar;
	private GameObject iacar;
	
	private GameObject _playerConductor;
	private GameObject _IACarConductor;
			
	private float _timer = 0f;
	private int _checkPointCount = 0;
	
	private PrefabsList _PrefabsList;

	public bool EffectRainOn;
	
	private HUD _hud;

	private GameObject _cow1;
	private GameObject _cow2;

	/// <summary>
	/// init does not reset this counter, so it keeps counting across restarts of this component.
	/// </summary>
	private int _CheckpointInThisGame;

	/// <summary>
	/// Only its z is used, as the spawn depth when the car is recreated after a revive.
	/// </summary>
	private Vector3 revivePosition;

	/// <summary>
	/// While true, pausing the application does not switch the game to the pause state.
	/// </summary>
	private bool viendoVideo;
	
	void Start(){
		
		// Scala el objeto y todos sus hijos a la resolución del display
		this.transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);
		
		// Must exist before init, because init calls setGameState.
		gameState = new GameState();
		
		setMusic(true);
		
		if (Configuration.Instance.getSound())
		{
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = 0;
		}
		
		// Must be found before init, because crearPlayerCar and crearRoad draw prefabs from it.
		_PrefabsList = (PrefabsList) GameObject.FindWithTag("PrefabsList").GetComponent("PrefabsList");
		
		// Created before init, because init calls _iaCarsPool.init.
		_iaCarsPool = new IACarsPool(MaxIACarPool);
		
		init();
	}
	
	public void init(){

		EffectRainOn=false;
		_RainSound.SetActive(false);
		
		setGameState(eGameState.begin);
		
		// In debug mode Update counts this up from zero instead of down.
		if (!_modoDebug) {
			_timer = InitialTime;
		}
		else {
			_timer = 0f;
		}
		
		_checkPointCount = 0;
		
		_score = 0f;
		_healt = MaxHealth;
		_Nitrolevel = 0f;
		_playerWinRace = false;
		_cantOverTakes = 0;
		
		_totalHighSpeedTime = 0f;
		_maxHighSpeedTime = 0f;
		_lastHighSpeedTime = 0f;
		_clearLastHighSpeedTime = false;
		
		_distance = 0f;
		_oppositeDistance = 0f;
		
		_countDownTime = 0f;
		_countDownCount = 0;

		// Each object is retagged before Destroy. Destroy only takes effect later, and retagging
		// keeps the object out of tag lookups during the rest of this frame.
		GameObject[] gos;
		gos =  GameObject.FindGameObjectsWithTag("frontLimit");
		foreach(GameObject go in gos)
		{
			go.gameObject.tag = "Untagged";
			Destroy(go);
		}

		//SECUENCIA AUTOS
		Secuencia = UnityEngine.Random.Range(0,5);

		if (Secuencia == 0)
		{
			_roadCount = 1;
			_maxRoadCount = 10;
			_roadType = eRoadType.RoadField;
		}
		else if (Secuencia == 1)
		{
			_roadCount = 1;
			_maxRoadCount = 2;
			_roadType = eRoadType.RoadFieldSem;
		}
		else if (Secuencia == 2)
		{
			_roadCount = 1;
			_maxRoadCount = 4;
			_roadType = eRoadType.RoadDesert2;
		}
		else if (Secuencia == 3)
		{
			_roadCount = 1;
			_maxRoadCount = 4;
			_roadType = eRoadType.RoadCity;
		}
		else if (Secuencia == 4)
		{
			_roadCount = 1;
			_maxRoadCount = 5;
			_roadType = eRoadType.RoadForest;
		}
		
		// The configuration overrides the Inspector values for car, driver and mode.
		PlayerCarType = Configuration.Instance.getPlayerCarType();
		PlayerConductorType = Configuration.Instance.getPlayerConductorType();
		GameMode = Configuration.Instance.getGameMode();
		
		// The player car is created first, so the camera target is set before the road and the
		// rival exist.
		crearPlayerCar (false);
		crearRoad ();
		
		if (GameMode == eGameMode.Race) {
			crearIACarRace ();
		}
		
		_iaCarsPool.init();
		
		_maxPosOppositeDistance = AnchoRoad * 0.4f;
		
		// At night the sun light is dimmed, and below every object tagged CarShadow is removed.
		if (Configuration.Instance.getNightMode())
		{
			Color lightcolor = new Color(0.23f, 0.24f, 0.28f);
			GameObject.Find("SunLight").light.color = lightcolor;
		}
		
		GameObject.Find("IACarSpawner").transform.position = new Vector3(10, 0, 100);
		
		if (Configuration.Instance.getNightMode())
		{
			GameObject[] iacars = GameObject.FindGameObjectsWithTag("CarShadow");
			foreach (var iacar in iacars)
			{
				Destroy(iacar);
			}
		}
		
		_hud = GameObject.FindWithTag("HUD").GetComponent<HUD>();
		
		// Race places the checkpoint twice as far, at z 8000 against 4000, in the road centre.
		if (GameMode == eGameMode.Race) {
			_checkpoint.transform.position = new Vector3 (AnchoRoad * 0.5f, 0, 8000);
		}
		else {
			_checkpoint.transform.position = new Vector3 (AnchoRoad * 0.5f, 0, 4000);
		}

	}
	
	private void crearIACarRace()
	{
		// The rival uses the player's own car and driver prefabs. The car is placed in lane 1 at z
		// 50, and the driver is then snapped onto it and parented to it.
		Destroy(GameObject.FindWithTag("IACarRace"));
		//INSTANCIAR PLAYER CAR
		iacar = (GameObject)Instantiate(_PrefabsList.getPlayerCar(PlayerCarType), new Vector3(AnchoRoad / CantidadCarriles * 1 + (AnchoRoad / CantidadCarriles) / 2,0.2f, 50), new Quaternion(0,0,0,0));
		iacar.tag = "IACarRace";
		iacar.name = "IACarRace";
		GameObject _auxIACarConductor = _PrefabsList.getPlayerConductor(PlayerConductorType);
		_IACarConductor = (GameObject)Instantiate(_auxIACarConductor, new Vector3(AnchoRoad / CantidadCarriles * 2 + (AnchoRoad / CantidadCarriles) / 2,0.2f, 50), new Quaternion(0,0,0,0));
		_IACarConductor.rigidbody.velocity = new Vector3(0,0,0);
		_IACarConductor.GetComponent<AnimatorToRagdoll>().setSitDown(PlayerCarType);
		posisionartipo(_IACarConductor, iacar);
		_IACarConductor.transform.parent = iacar.transform;
		
	}
	
	private void crearPlayerCar(bool revive){
		
		//DESTROY PLAYERCAR Y CONDUCTOR
		Destroy(_playerCar);
		Destroy(_playerConductor);
		
		GameObject[] _conductors = GameObject.FindGameObjectsWithTag("Conductor");
		foreach( GameObject _conductor in _conductors)
		{
			Destroy(_conductor);
		}
		
		//INSTANCIAR PLAYER CAR
		GameObject _auxCar = _PrefabsList.getPlayerCar(PlayerCarType);
		GameObject newcar;
		
		GameObject _auxConductor = _PrefabsList.getPlayerConductor(PlayerConductorType);
		GameObject newconductor;
		
		// Race starts the car at rest in lane 2. Other modes centre it on the road with a forward
		// speed of 10, at revivePosition.z when reviving.
		if (GameMode == eGameMode.Race) {
			newcar = (GameObject) Instantiate(_auxCar, new Vector3(AnchoRoad / CantidadCarriles * 2 + (AnchoRoad / CantidadCarriles) / 2,0.2f, 50), new Quaternion(0,0,0,0));
			newcar.rigidbody.velocity = new Vector3(0,0,0);
			
			newconductor = (GameObject)Instantiate(_auxConductor, new Vector3(AnchoRoad / CantidadCarriles * 2 + (AnchoRoad / CantidadCarriles) / 2,0.2f, 50), new Quaternion(0,0,0,0));
			newconductor.rigidbody.velocity = new Vector3(0,0,0);
		}
		else
		{
			if (revive) {
				newcar = (GameObject)Instantiate(_auxCar, new Vector3(AnchoRoad * 0.5f,0f,revivePosition.z), new Quaternion(0,0,0,0));
			}
			else {
				newcar = (GameObject)Instantiate(_auxCar, new Vector3(AnchoRoad * 0.5f,0f,50), new Quaternion(0,0,0,0));
			}
			newcar.rigidbody.velocity = new Vector3(0,0,10);
			
			// The driver spawns at z 50 even on a revive. posisionartipo then moves it onto the
			// car, so its spawn spot does not matter.
			newconductor = (GameObject)Instantiate(_auxConductor, new Vector3(AnchoRoad * 0.5f,0.5f, 50), new Quaternion(0,0,0,0));
			newconductor.rigidbody.velocity = new Vector3(0,0,10);
		}
			
		_playerCar = newcar;
		
		_playerConductor = newconductor;
		_playerConductor.GetComponent<AnimatorToRagdoll>().setSitDown(PlayerCarType);
		
		posisionartipo(_playerConductor, _playerCar);
		// Parenting the driver after snapping it makes it move with the car. The camera then
		// follows the new car.
		_playerConductor.transform.parent = _playerCar.transform;
		
		GameObject.Find("Main Camera").GetComponent<CameraController>().setPlayerCar(newcar.transform);
	}
	
	private void posisionartipo(GameObject _conductor, GameObject _car)
	{
		// Moves the driver so its hand point coincides with the car's handlebar point. For
		// example, a hand at (1,1,52) and a handle at (1,1.2,50) give diff (0,-0.2,2), so the
		// driver shifts by (0,0.2,-2).
		Vector3 diffpoint = _conductor.GetComponent<AnimatorToRagdoll>().getManoPoint() - _car.GetComponent<CarController>().getMancuernaPoint().position;
		_conductor.transform.position -= diffpoint;
	}
	
	private void crearRoad(){
		
		// Rebuilds the "Roads" root with two random pieces of the current type. The second piece
		// starts at the first piece's FrontLimit z, so the two pieces join end to end.
		Destroy(GameObject.Find("Roads"));
		
		GameObject roads = new GameObject();
		roads.name = "Roads";
		
		// Instancie dos prefabs de road
		GameObject road = (GameObject)GameObject.Instantiate(_PrefabsList.getRandomRoad(_roadType), new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
		Transform frontLimit = road.GetComponent<RoadSpawner>().FrontLimit;
		road.transform.parent = roads.transform;
		
		road = (GameObject)GameObject.Instantiate(_PrefabsList.getRandomRoad(_roadType), new Vector3(0, 0, frontLimit.transform.position.z), new Quaternion(0, 0, 0, 0));
		road.transform.parent = roads.transform;
	}
	
	private void crearCows()
	{
		// Cows appear only in sequences 0 and 1, at z 1000 and 3000.
		GameObject[] _auxCows = GameObject.FindGameObjectsWithTag("cow");
		foreach(GameObject _auxCow in _auxCows)
		{
			Destroy(_auxCow);
		}
		
		if (Secuencia == 0 || Secuencia == 1)
		{
			//INSTANTIATE COW
			_cow1 = (GameObject)Instantiate(_PrefabsList.getCow());
			_cow1.transform.position = new Vector3(0, 0, 1000);
			_cow2 = (GameObject)Instantiate(_PrefabsList.getCow());
			_cow2.transform.position = new Vector3(0, 0, 3000);
		}
	}
	
	public int GetSecuencia()
	{
		return Secuencia;
	}
	
	//GAME LOGIC
	
	//INGAME DATA
	
	private void UpdateInGamePlayerCarData()
	{	
		// Adds this frame's speedometer distance to the total. A fast frame extends the streak,
		// after first zeroing it if speed dropped since the last fast frame. The longest streak is
		// compared only after adding. For example, 50 fast frames of 0.02 s make a 1 s streak.
		CarController _carController = _playerCar.GetComponent("CarController") as CarController;
		
		addDistance(_carController.speedometer.Distance);
		
		if (_carController.speedometer.KPH > MinVelocityHighSpeed)
		{
			if (_clearLastHighSpeedTime){
				_lastHighSpeedTime = 0;
				_clearLastHighSpeedTime = false;
			}

			addHighSpeedTime(Time.deltaTime);
			
			if (_lastHighSpeedTime > _maxHighSpeedTime) {
				_maxHighSpeedTime = _lastHighSpeedTime;
			}
		}
		else {
			_clearLastHighSpeedTime = true;
		}
		
		if (GameMode == eGameMode.TwoWay)
		{
			// Opposite-lane distance accrues only in TwoWay mode, only left of the 40% mark, and
			// only above the minimum speed.
			if (_playerCar.transform.position.x < _maxPosOppositeDistance && _carController.speedometer.KPH > MinVelocityOppositeDistance)
			{
				addOppositeDistance(_carController.speedometer.Distance);
			}
		}
	}
	
	public void SavePlayerGameInfo()
	{
		//GUARDAR COIN
		Store.Instance.Give(Store.Instance.FindCoin(), Mathf.Floor( _score * getCoeficienteMoney()));
		Store.Instance.Save();
		
		//ENVIAR SCORE LEADERBOARD
		GameObject _leaderBoard = GameObject.Find("LeaderBoard");
		// The leaderboard is found by name, and reporting is skipped when it is absent.
		if (_leaderBoard != null)
		{
			_leaderBoard.GetComponent<LeaderBoard>().reportScore(_score);
			_leaderBoard.GetComponent<LeaderBoard>().reportMaxHighSpeedTime(_maxHighSpeedTime);
			_leaderBoard.GetComponent<LeaderBoard>().reportDistance(_distance);
			_leaderBoard.GetComponent<LeaderBoard>().reportOppositeDistance(_oppositeDistance);
		}
	}
	
	private void updateCountDown()
	{
		// The count advances by one each time accumulated time exceeds the tiny threshold. Time is
		// added at the end of the call, and only on frames whose deltaTime is under 0.0001, so the
		// count moves only while game time is nearly stopped.
		if (_countDownTime > 0.000005f)
		{
			_countDownTime = 0.0f;
			_countDownCount ++;
			
			GameObject.Find("CountDown").GetComponent<CountDown>().setCount(_countDownCount);
		}
		
		if (_countDownCount == 0)
		{
			GameObject.Find("CountDown").GetComponent<CountDown>().setCount(0);
		}
		
		// On the fourth tick the game switches to play and the countdown resets.
		if (_countDownCount == 4)
		{
			setGameState(eGameState.play);
			
			_countDownCount = 0;
			_countDownTime = 0.0f;
		}
		
		if (Time.deltaTime < 0.0001f)
		{
			_countDownTime += Time.deltaTime;
		}
	}
	
	void Update () {
		
		//REACOMODA ARTICULACIONES
		if (_playerConductor.GetComponent<AnimatorToRagdoll>().IsAnimationFinsh() && _playerCar.GetComponent<CarController>().ChocolaMoto == false)
		{
			// Drivers are re-snapped only while their animation is finished and the car has not
			// crashed, which leaves a crashed rider free.
			posisionartipo(_playerConductor, _playerCar);
			
			if(_IACarConductor!=null)
			{
				posisionartipo(_IACarConductor, iacar);
			}
		}

		if (getGameState() == eGameState.inGame)
		{
			UpdateInGamePlayerCarData();
			
			// Only non-Race modes run the clock, and it is clamped at zero so that the exact-zero
			// check below can fire.
			if (GameMode != eGameMode.Race) {
				//CONTADOR DE TIEMPO
				if (!_modoDebug) {
					_timer -= Time.deltaTime;
				}
				else {
					_timer += Time.deltaTime;
				}
				
				if (_timer < 0f) {
					_timer = 0f;
				}
				
				//DESTRUCCION DEL PLAYERCAR
				if (_healt == 0 || _timer == 0) {

					// The game ends outright only when no rewarded ad is available and coin stock
					// is below _CoinsToRevive. Otherwise it asks for a revive, which setGameState
					// may still turn into end.
					Game _auxGame = GameObject.Find("Game").GetComponent<Game>();
					int _coinToRevive = _auxGame.getCoinsToRevive();

					if (AlbeTix.IxviRo.IxviRo.GetInstance().IsRewardedAdAvailableToShow() == false && Store.Instance.FindCoin().Stock < _coinToRevive)
					{
						setGameState(eGameState.end);
					}
					else
					{
						setGameState(eGameState.revive);
					}
				}
			}
			else {
				// Race ends at the first checkpoint passed, or on zero health or time.
				if (_checkPointCount > 0) {
					setGameState(eGameState.end);
				}
				else if (_healt == 0 || _timer == 0) {
					setGameState(eGameState.end);
				}
			}
			
		}
		else if (getGameState() == eGameState.begin)
		{
			// Until the tutorial has been shown, the game stays in begin showing the tutorial
			// sprite. Input pairs that are not listed keep the current sprite. The countdown runs
			// only once the tutorial counts as shown.
			if (!Configuration.Instance.getTutorialShowed())
			{
				sInputMode inputmode = Configuration.Instance.getInputMode();

				if (inputmode.turnMode == eInputMode.turnAccelerometer && inputmode.accelerateMode == eInputMode.accelerateTouchArea)
				{
					_Sprite_Tutorial.GetComponent<SpriteRenderer>().sprite = _ImagenesTutorial[2];
				}
				
				if (inputmode.turnMode == eInputMode.turnTouchButton && inputmode.accelerateMode == eInputMode.accelerateTouchButton)
				{
					_Sprite_Tutorial.GetComponent<SpriteRenderer>().sprite = _ImagenesTutorial[0];
				}
				if (inputmode.turnMode == eInputMode.turnTouchArea && inputmode.accelerateMode == eInputMode.accelerateAutomatic)
				{
					_Sprite_Tutorial.GetComponent<SpriteRenderer>().sprite = _ImagenesTutorial[1];
				}

				_Sprite_Tutorial.SetActive(true);
			}
			else
			{
				updateCountDown();

			}
		}


	}
	
	public GameObject getPlayerCar()
	{
		return _playerCar;
	}
	
	public GameObject getIACar()
	{
		return _iaCarsPool.getIACar();
	}
	
	/// <summary>
	/// Replaces the pool without calling init on it.
	/// </summary>
	public void instantiateIACars(int pCant)
	{
		_iaCarsPool = new IACarsPool(pCant);
	}
	
	public int getIACarsActive()
	{
		return _iaCarsPool.cantIACarActive();
	}
	
	public int getRoadCount()
	{
		return _roadCount;
	}
	
	public void setRoadCount(int pCount)
	{
		_roadCount = pCount;
	}
	
	
	public int getMaxRoadCount()
	{
		return _maxRoadCount;
	}
	
	public void setMaxRoadCount(int pCount)
	{
		_maxRoadCount = pCount;
	}
	
	public void setRoadType(eRoadType pType)
	{
		_roadType = pType;
	}
	
	public eRoadType getRoadType()
	{
		return _roadType;
	}
	
	public float getHealth()
	{
		return _healt;
	}
	
	/// <summary>
	/// Damage is scaled by 0.1, so health 100 with pValue 50 leaves 95. Any result below 1 becomes
	/// 0, which matches Update's exact-zero test.
	/// </summary>
	public void reduceHealth(float pValue)
	{
		_healt -= pValue * 0.1f;
		
		if (_healt < 1)
		{
			_healt = 0;
		}
	}
	
	public float getNitro()
	{
		return _Nitrolevel;
	}
	
	/// <summary>
	/// Adds to the level instead of setting it, capped at 100. Only the upper end is clamped.
	/// </summary>
	public void setNitro(float val)
	{
		_Nitrolevel += val;
		if (_Nitrolevel >= 100)
		{
			_Nitrolevel = 100;
		}
	}

	/// <summary>
	/// Unlocks an achievement on the 1st through 5th checkpoints. Later calls unlock nothing.
	/// </summary>
	public void IncCheckpointInThisGame()
	{
		_CheckpointInThisGame = _CheckpointInThisGame + 1;

		if (_CheckpointInThisGame == 1)
		{
			IxviRo.GetInstance().GPUnlockAchievement("ACHIEVEMENT_ID_CHECKPOINT_1");
		}
		else if (_CheckpointInThisGame == 2)
		{
			IxviRo.GetInstance().GPUnlockAchievement("ACHIEVEMENT_ID_CHECKPOINT_2");
		}
		else if (_CheckpointInThisGame == 3)
		{
			IxviRo.GetInstance().GPUnlockAchievement("ACHIEVEMENT_ID_CHECKPOINT_3");

		}
		else if (_CheckpointInThisGame == 4)
		{
			IxviRo.GetInstance().GPUnlockAchievement("ACHIEVEMENT_ID_CHECKPOINT_4");
		}
		else if (_CheckpointInThisGame == 5)
		{
			IxviRo.GetInstance().GPUnlockAchievement("ACHIEVEMENT_ID_CHECKPOINT_5");
		}
	}

	public void addcheckPoint()
	{
		_checkPointCount ++;
		
		if (GameMode == eGameMode.Race)
		{
			// The win is granted once, only if the player is ahead of the rival when reaching the
			// checkpoint. For example, ScoreWinRace 1000 with car index 2 adds 3000.
			if (_playerCar.transform.position.z > GameObject.FindWithTag("IACarRace").transform.position.z && _playerWinRace == false)
			{
				_playerWinRace = true;
				_score += ScoreWinRace * (Configuration.Instance.getIndexCarSelect()+1);
				IxviRo.GetInstance().GPUnlockAchievement("ACHIEVEMENT_ID_WIN_RACE");
				IxviRo.GetInstance().GPUnlockIncrementalAchievement("ACHIEVEMENT_ID_WIN_RACES_INCREMENTAL", 1);

			}
		}
		else
		{
			_score += ScoreCheckpoint;
		}
	}
	
	public int getCheckPointCount()
	{
		return _checkPointCount;
	}
	
	public bool getPlayerWinRace()
	{
		return _playerWinRace;
	}
	
	/// <summary>
	/// Resets the timer to CheckpointTime, so any time left over is discarded.
	/// </summary>
	public void addTime()
	{
		//ADICIONAR TIEMPO
		_timer = CheckpointTime;
	}
	
	public float getTimer()
	{
		return _timer;
	}
	
	/// <summary>
	/// For example, ScoreDistance 2 and pDistance 0.5 add 1 point.
	/// </summary>
	private void addDistance(float pDistance)
	{
		_distance += pDistance;
		
		_score += ScoreDistance * pDistance;
	}
	
	private void addOppositeDistance(float pDistance)
	{
		_oppositeDistance += pDistance;
		
		_score += ScoreOppositeDistance * pDistance;
	}
	
	private void addHighSpeedTime(float dt)
	{
		_lastHighSpeedTime += dt;
		_totalHighSpeedTime += dt;
		_score += ScoreHighSpeedTime * dt;
	}
	
	public void addOvertake()
	{
		_cantOverTakes ++;
		_score += ScoreOverTake;
		setNitro(5);
	}
	
	public float getScore()
	{
		return _score;
	}
	
	public int getOverTakes()
	{
		return _cantOverTakes;
	}
	
	public float getTotalHighSpeedTime()
	{
		return _totalHighSpeedTime;
	}
	
	public float getLastHighSpeedTime()
	{
		return _lastHighSpeedTime;
	}
	
	public float getDistance()
	{
		return _distance;
	}
	
	/// <summary>
	/// Turns negative once the player has driven past RaceDistance.
	/// </summary>
	public float getRaceDistance()
	{
		return RaceDistance - _distance;
	}
	
	public float getOppositeDistance()
	{
		return _oppositeDistance;
	}
	
	public int getMinVelocityOverTake()
	{
		return MinVelocityOverTake;
	}
	
	
	public float getCoeficienteMoney()
	{
		if (Configuration.Instance.getNightMode()) {
			return CoeficienteMoneyNight;
		}
		else {
			return CoeficienteMoneyDay;
		}
	}
	
	public int getEarnedCoins()
	{
		// The int cast truncates, which gives the same result as Mathf.Floor in SavePlayerGameInfo
		// for non-negative products.
		int _coins = (int)(getScore() * getCoeficienteMoney());
		return _coins; 
	}

	public int getCoinsToRevive()
	{
		return _CoinsToRevive;
	}
	
	public float getCheckPointDistance()
	{
		return _checkpoint.transform.position.z; 
	}
	
	public float getIACarDistance()
	{
		float _IACarZ = GameObject.FindWithTag("IACarRace").transform.position.z;
		// Positive when the rival is ahead of the player.
		float _distance = _IACarZ - _playerCar.transform.position.z;
		
		return _distance;
	}
	
	public float getIACarPositionX()
	{
		float _xrepochar = GameObject.FindWithTag("IACarRace").transform.position.x;
		_xrepochar -= 8.0f;
		return _xrepochar;
	}
	
	public eGameMode getGameMode()
	{
		return GameMode;
	}

	public bool GetModoDebug()
	{
		return _modoDebug;
	}
	
	public void setCrashGlass(bool val)
	{
		_hud.setCrashGlass(val);
	}
	
	public void setGameState(eGameState pState)
	{
		// A revive records the car position for crearPlayerCar. It falls through to end when no ad
		// is available and coin stock is below 1. Entering inGame starts this object's audio
		// source.
		if (pState == eGameState.revive)
		{
			setRevivePosition(getPlayerCar().transform.position);

			if (AlbeTix.IxviRo.IxviRo.GetInstance().IsRewardedAdAvailableToShow() == false && Store.Instance.FindCoin().Stock < 1)
			{
				pState = eGameState.end;
			}
		}

		gameState.setGameState(pState, true);

		if (pState == eGameState.inGame)
		{
			audio.Play();
		}
	} 

	/// <summary>
	/// Calls the same GameState transition but passes false where setGameState passes true. It
	/// skips the revive and inGame handling.
	/// </summary>
	public void setSimpleGameState(eGameState pState)
	{

		gameState.setGameState(pState, false);
	}

	public eGameState getGameState(){
		return gameState.getGameState();
	}

	public void setRevivePosition(Vector3 pos)
	{
		revivePosition = pos;
	}
	
	public void setRevive()
	{
		// Unparented AI cars are destroyed, and every AI car is moved to the origin.
		GameObject[] _gos = GameObject.FindGameObjectsWithTag("IACar");
		foreach(GameObject _go in _gos)
		{
			if (_go.transform.parent == null)
			{
				Destroy(_go);
			}
			
			_go.transform.position = Vector3.zero;
		}
		
		crearPlayerCar(true);
		
		// The timer is raised to at least InitialTime, health is restored and the pool is reset.
		// Returning to begin runs the tutorial or countdown again.
		if (_timer <= InitialTime)
		{
			_timer = InitialTime;
		}
		
		_iaCarsPool.init();
		
		_healt = MaxHealth;
		
		GameObject.Find("Main Camera").GetComponent<CameraController>().init();
		
		setGameState(eGameState.begin);
	}
	
	public void playHornSound()
	{
		audio.PlayOneShot(_hornSound);
	}
	
	public void playCrashSound()
	{
		// The exclusive upper bound makes every clip index selectable.
		int _select = UnityEngine.Random.Range(0,_crashSounds.Length);
		
		audio.PlayOneShot(_crashSounds[_select]);
	}
	
	public void playSkidSound()
	{
		audio.PlayOneShot(_skidSound);
	}
	
	public void playBackfireSound()
	{
		audio.PlayOneShot(_backfireSound);
	}
	
	public void playBackNitroSound()
	{
		AudioSourceNitro.audio.volume = 0.75f;
		AudioSourceNitro.audio.Play();
	}
	public void StopBackNitroSound()
	{
		// Each call lowers the volume by one frame's deltaTime, so from 0.75 the fade takes about
		// 0.75 s of per-frame calls.
		if (AudioSourceNitro.audio.volume > 0)
		{
			AudioSourceNitro.audio.volume -= Time.deltaTime;
		}	
	}
	
	public void setMusic(bool pInGame)
	{
		if (pInGame)
		{
			GameObject.Find("MusicSource").GetComponent<MusicController>().setInGameMusic();
		}
		else
		{
			GameObject.Find("MusicSource").GetComponent<MusicController>().setMenuMusic();
		}
	}
	
	private void OnApplicationPause(bool pauseStatus)
	{
		// Only inGame and begin are paused, and only when no video is playing.
		if (pauseStatus && viendoVideo==false)
		{
			if (getGameState() == eGameState.inGame || getGameState() == eGameState.begin)
			{
				setGameState(eGameState.pause);
			}
		}
	}
	
	public void setVioVideo(bool val)
	{
		viendoVideo=val;
	}
}
