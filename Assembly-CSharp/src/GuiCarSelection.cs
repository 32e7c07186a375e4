/*
 * Runs the bike garage screen: it spawns the chosen bike from a fixed seven-entry order, spins it
 * slowly or by drag, and turns raycast hits from touches into button presses. Each frame Update
 * polls touches through leerTouch, which sends the began, ended and moved phases to OnPointerDown,
 * OnPointerUp and OnPointer, and also calls OnPointerHold for drag rotation. A press starts a
 * button animation. The release ends it, and after the float delay that call returns, Invoke runs
 * a named handler. Purchases pass through a confirm prefab whose yes handler acts on the stored
 * _buyType, then refreshes the labels through showCarInfo and checks the collection achievements.
 */
using UnityEngine;
using Market;
using AlbeTix.IxviRo;

/// <summary>
/// Keeps all garage state in one component: the selected bike and its index, the open confirm
/// dialog, the pending purchase kind and the touch bookkeeping shared by the pointer handlers.
/// </summary>
public class GuiCarSelection : MonoBehaviour {
	
	/// <summary>
	/// Kinds of purchase a confirm dialog can stand for; goYes maps the last three onto
	/// eUpgradeType.
	/// </summary>
	private enum eBuyType{
		Car,
		Engine,
		Handling,
		Brake
	}
	
	/// <summary>
	/// Set just before a confirm dialog is instantiated and read only in goYes, so it always
	/// describes the most recently opened dialog.
	/// </summary>
	private eBuyType _buyType;
	
	/// <summary>
	/// Restricts the button raycasts in OnPointerDown, OnPointerUp, OnPointerHold and OnPointer.
	/// </summary>
	[SerializeField]
 	private LayerMask Layer;
	
	[SerializeField]private GameObject btn_play;
	[SerializeField]private GameObject Ob_buy;
	[SerializeField]private GameObject btn_buy;
	[SerializeField]private GameObject btn_engine;
	[SerializeField]private GameObject btn_handling;
	[SerializeField]private GameObject btn_brake;

	[SerializeField]private GameObject GuiConfirmPrefab;
	
	[SerializeField]private TextMesh LabelMoney;
	[SerializeField]private TextMesh LabelCarPrice;
	[SerializeField]private TextMesh LabelUpgradeEnginePrice;
	[SerializeField]private TextMesh LabelUpgradeBrakePrice;
	[SerializeField]private TextMesh LabelUpgradeHandlingPrice;
	
	[SerializeField]private LevelBar _levelSpeed;
	[SerializeField]private LevelBar _levelHandling;
	[SerializeField]private LevelBar _levelBrake;
	
	[SerializeField]private Transform _base;
	
	/// <summary>
	/// Browse order for the arrow buttons; Index points into it and wraps at both ends, so it must
	/// stay between 0 and 6.
	/// </summary>
	private ePlayerCarType[] _orderCarType = new ePlayerCarType[7];

    /// <summary>
    /// Holds the delay returned by the last ButtonEffect call; the release handlers pass it to
    /// Invoke so the action waits for the button animation.
    /// </summary>
    private float _TimerInvoke;

    [SerializeField]
    private GameObject _button_Back = null;
    [SerializeField]
    private GameObject _button_Store = null;
    [SerializeField]
    private GameObject _button_Play = null;
    [SerializeField]
    private GameObject _Button_BuyUpgradeEngine = null;
    [SerializeField]
    private GameObject _Button_BuyUpgradeHandling = null;
    [SerializeField]
    private GameObject _Button_BuyUpgradeBrake = null;
    [SerializeField]
    private GameObject _Button_LeftMoto = null;
    [SerializeField]
    private GameObject _Button_RightMoto = null;
    [SerializeField]
    private GameObject _Button_LeftColor = null;
    [SerializeField]
    private GameObject _Button_RightColor = null;
    /// <summary>
    /// Set when an upgrade button is pressed and cleared by the matching go handler or by any
    /// finger movement in OnPointer; while set, further presses on upgrade buttons skip the press
    /// animation.
    /// </summary>
    private bool _animandoBoton = false;
    
    Color color = new Color();
    /// <summary>
    /// Parent of the collider hit on the last press; OnPointer uses it to end that button's
    /// animation when the finger slides off it.
    /// </summary>
    private GameObject _ObjectPressed = null;
    
   private ePlayerCarType _selectedCarType;
   private GameObject _selectedCar;
   private GameObject _guiConfirm;

   /// <summary>
   /// Screen x of the previous pointer sample; the drag rotation turns by the difference between
   /// this and the current x.
   /// </summary>
   private float _lastX;
   /// <summary>
   /// Raised by OnPointerHold when the rotation area is dragged, which stops the automatic spin for
   /// that frame; Update lowers it again every frame.
   /// </summary>
   private bool rotateAreaTouched = false;
   private int Index;
   /// <summary>
   /// Makes Continuar load the next scene at most once, even if play is triggered several times.
   /// </summary>
   private bool _levelChanged=false;

   void  Start()
   {
      // Scales the whole GUI root by the configured per-axis factors before any label is filled.
      transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);
       
      LabelMoney.text = Market.Store.Instance.FindCoin().Stock.ToString("n0");
        _orderCarType[0] =  ePlayerCarType.CarXV750;
		_orderCarType[1] =  ePlayerCarType.CarXR600r;
		_orderCarType[2] =  ePlayerCarType.CarVespa;
		_orderCarType[3] =  ePlayerCarType.CarT100;
		_orderCarType[4] =  ePlayerCarType.CarDucati;
		_orderCarType[5] =  ePlayerCarType.CarRoadGlide;
		_orderCarType[6] =  ePlayerCarType.CarDucati1199;
      // This value is replaced two lines down, because the stored index decides which bike is
      // shown.
      _selectedCarType = Configuration.Instance.getPlayerCarType();
		// The stored index must lie in 0..6, or the lookup into _orderCarType throws.
		Index = Configuration.Instance.getIndexCarSelect();
		_selectedCarType = _orderCarType[Index];
      instantiatePlayerCar();
   }

    /// <summary>
    /// Loads the rider selection scene once; the flag stops repeated calls from starting the load
    /// again.
    /// </summary>
    public void Continuar()
    {
        if (!_levelChanged)
        {
            _levelChanged = true;
            Application.LoadLevel("SceneConductorSelection");
        }
    }
   
   void  Update()
   {
      // Pins the preview bike to x = 0 and z = 0 while keeping its height, so it can drop onto the
      // base after being spawned at y = 2 but cannot drift sideways.
      _selectedCar.transform.position = new Vector3(0, _selectedCar.transform.position.y, 0);

      // Input is read before the spin step, so a drag in this frame has already set
      // rotateAreaTouched before it is tested.
      leerTouch();
      if (!rotateAreaTouched)
      {
         rotateCar();
      }
      rotateAreaTouched = false;
   }
   
   /// <summary>
   /// Handles a touch that has just begun: it records the x position, raycasts from the camera
   /// named "GUI Camera" and starts the press animation of the button hit.
   /// </summary>
   void  OnPointerDown(Vector3 position)//tocando...
   {
      _lastX = position.x;
	  
              foreach(Camera c in Camera.allCameras)
              {
                 if(c.name =="GUI Camera")
                 {
                      Ray ray = c.ScreenPointToRay( position ); 
                      RaycastHit hit = new RaycastHit();
                      if( Physics.Raycast( ray, out hit, 10f, Layer) == true )
                      { 
                          GameObject go = hit.transform.gameObject;
                          // Buttons are matched by the collider's name, but the tracked object is
                          // its parent, the object that OnPointer later finds by name.
                          _ObjectPressed = go.transform.parent.gameObject; 
                          switch (go.name)
                          {
                              case "btn_Playerright":

                                  break;
                              case "btn_Playerleft":
                                  break;
                              case "btn_nextcar": 
                                  _TimerInvoke = _Button_RightMoto.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
                                  break;
                              case "btn_prevcar":
                                  _TimerInvoke = _Button_LeftMoto.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
                                  break;
                              case "btn_nextColor":
                                  _TimerInvoke = _Button_RightColor.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
                                  break;
                              case "btn_prevColor":
                                  _TimerInvoke = _Button_LeftColor.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
                                  break;
                              case "btn_back":
                                  _TimerInvoke = _button_Back.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
                                  break;
                              case "btn_play":
                                  _TimerInvoke = _button_Play.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
                                  break;
                              // The car confirm dialog opens on release only, so one tap opens one.
                              case "btn_buy":
                                  break;
                               // The busy flag lets only one upgrade button start its press
                               // animation until a go handler or finger movement clears it.
                               case "btn_buyupgradeEngine":
                                  if (!_animandoBoton)
                                  {
                                      _animandoBoton = true;
                                      _TimerInvoke = _Button_BuyUpgradeEngine.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
                                  }
                                  break;
                               case "btn_buyupgradeHandling":
                                  if (!_animandoBoton)
                                  {
                                      _animandoBoton = true;
                                      _TimerInvoke = _Button_BuyUpgradeHandling.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
                                  }
                                  break;
                              case "btn_buyupgradeBrake":
                                  if (!_animandoBoton)
                                  {
                                      _animandoBoton = true;
                                      _TimerInvoke = _Button_BuyUpgradeBrake.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
                                  }
                                  break; 	
                               // The confirm buttons belong to the instantiated dialog prefab and
                               // have no serialized field here, so they are found by object name.
                               case "btn_confirm_yes":
                                  GameObject desiredObject_yes = GameObject.Find("Button_Yes");
                                  _TimerInvoke = desiredObject_yes.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
                                  break;
                              case "btn_confirm_no":
                                   GameObject desiredObject_no = GameObject.Find("Button_No");
                                   _TimerInvoke = desiredObject_no.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
                                  break;
                               case "btn_store":
                                  _TimerInvoke = _button_Store.gameObject.GetComponent<ButtonEffect>().setAnimacionBoton(true);
                                  break;			 
                              default:
                                  break;
                          }
                      }
                 }
             }
   }
   
   /// <summary>
   /// Handles a released touch: it ends the button animation and either acts at once, as for the
   /// arrow buttons, or schedules a handler with Invoke after the animation delay.
   /// </summary>
   void  OnPointerUp(Vector3 position)//Suelta la pulsacion
   {
      _lastX = position.x;
	  
              foreach(Camera c in Camera.allCameras)
              {
                 if(c.name =="GUI Camera")
                 {
                      Ray ray = c.ScreenPointToRay( position ); 
                      RaycastHit hit = new RaycastHit();
                      if( Physics.Raycast( ray, out hit, 10f, Layer) == true )
                      {
                          GameObject go = hit.transform.gameObject;
                          switch (go.name)
                          {
                              case "btn_Playerright":
                                  break;
                              case "btn_Playerleft":
                                  break;
                              // Switching bikes happens at once and is not delayed, unlike the
                              // actions that leave the screen or open a dialog.
                              case "btn_nextcar":
                                  _TimerInvoke = _Button_RightMoto.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                                  showNextCar();
                                  break;
                              case "btn_prevcar":
                                  _TimerInvoke = _Button_LeftMoto.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                                  showPrevCar();
                                  break;
                              case "btn_nextColor":
                                  _TimerInvoke = _Button_RightColor.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                                  showNextColor();
                                  break;
                              case "btn_prevColor":
                                  _TimerInvoke = _Button_LeftColor.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                                  showPrevColor();
                                  break;
                              case "btn_back":
                                  _TimerInvoke = _button_Back.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                                  Invoke("goBack", _TimerInvoke);
                                  break;
                              case "btn_play":
                                  _TimerInvoke = _button_Play.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                                  Invoke("goPlay", _TimerInvoke);
                                  break;
                              case "btn_buy":
                                  _buyType = eBuyType.Car;
                                  _guiConfirm = (GameObject)Instantiate(GuiConfirmPrefab);
                                  break;
                              case "btn_buyupgradeEngine":
                                  _TimerInvoke = _Button_BuyUpgradeEngine.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                                  Invoke("goBuyupgradeEngine", _TimerInvoke);
                                  break;
                              case "btn_buyupgradeHandling":
                                  _TimerInvoke = _Button_BuyUpgradeHandling.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                                  Invoke("goBuyupgradeHandling", _TimerInvoke);
                                  break;
                              case "btn_buyupgradeBrake":
                                  _TimerInvoke = _Button_BuyUpgradeBrake.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                                  Invoke("goBuyupgradeBrake", _TimerInvoke);
                                  break;
                              case "btn_confirm_yes":
                                  GameObject desiredObject_yes= GameObject.Find ("Button_Yes");
                                  _TimerInvoke = desiredObject_yes.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                                  Invoke("goYes", _TimerInvoke);
                                 
                                  break;
                              case "btn_confirm_no":
                                  GameObject desiredObject_no = GameObject.Find("Button_No");
                                  _TimerInvoke = desiredObject_no.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                                  Invoke("goNo", _TimerInvoke);
                                  
                                  break;
                              case "btn_store":                                  
                                  _TimerInvoke = _button_Store.gameObject.GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                                  Invoke("goStore", _TimerInvoke);
                                  break; 		
                              default:
                                  break;
                          }
                      }
                 }
             }
   }
   
   /// <summary>
   /// Closes the confirm dialog without buying anything.
   /// </summary>
   void goNo()
   {
      Destroy(_guiConfirm);
   }
   
   /// <summary>
   /// Carries out the purchase the open dialog stands for. The dialog is destroyed only afterwards,
   /// and buyControl runs last so that it sees the new ownership and upgrade levels.
   /// </summary>
   void  goYes()
   {
      switch(_buyType)
      {
         case eBuyType.Car:
            buyCar();
            break;
         case eBuyType.Engine:
            buyUpgrade(eUpgradeType.Engine);
            break;
         case eBuyType.Handling:
            buyUpgrade(eUpgradeType.Handling);
            break;
         case eBuyType.Brake:
            buyUpgrade(eUpgradeType.Brake);
            break;
      }
      
      Destroy(_guiConfirm);
	   buyControl();
   }
   
   void  goBack()
   {
      Application.LoadLevel("SceneMainMenu");
   }
   
   void  goStore()
   {
      Application.LoadLevel("SceneStore");
   }
   
   /// <summary>
   /// Saves both the bike type and its browse index, so the next visit to this screen opens on the
   /// same bike, before moving on.
   /// </summary>
   void  goPlay()
   {
      Configuration.Instance.setPlayerCarType(_selectedCarType);
	  Configuration.Instance.setIndexCarSelected(Index);
      Continuar();
   }
   
   /// <summary>
   /// Like its two siblings, it sets the purchase kind before creating the dialog and releases the
   /// upgrade-button busy flag once the press animation has run.
   /// </summary>
   void  goBuyupgradeEngine()
   {
      _buyType = eBuyType.Engine;
      _guiConfirm = (GameObject)Instantiate(GuiConfirmPrefab);
      _animandoBoton = false;
   }
   
   void  goBuyupgradeHandling()
   {
      _buyType = eBuyType.Handling;
      _guiConfirm = (GameObject)Instantiate(GuiConfirmPrefab);
      _animandoBoton = false;
   }
   
   void  goBuyupgradeBrake()
   {
      _buyType = eBuyType.Brake;
      _guiConfirm = (GameObject)Instantiate(GuiConfirmPrefab);
      _animandoBoton = false;
   }

   /// <summary>
   /// Counts the owned bikes whose engine, brake and handling upgrades are all at level 3, and
   /// unlocks achievements on two counts. The loop casts the integers 1 through N−2 to
   /// ePlayerCarType, where N is the number of enum names. With nine names, for example, it checks
   /// values 1 to 7, and the grand achievement needs all seven of them maxed.
   /// </summary>
   void  buyControl()
   {
	   bool engine = false;
	   bool brake = false;
	   bool handling = false;
	   int count = 0;
	   for(int i=1;i < System.Enum.GetNames(typeof(ePlayerCarType)).Length-1;i++)
	   {
	   		TicketCar t = Market.Store.Instance.FindCarTicket((ePlayerCarType)i);
	   		if(t.Quantity>0)
	   		{
				TicketCarUpgrade tupg = Market.Store.Instance.FindUpgradeTicket((ePlayerCarType)i,eUpgradeType.Engine);
				if(tupg.upgradeLevel==3)
				{
					engine = true;
				}
				tupg = Market.Store.Instance.FindUpgradeTicket((ePlayerCarType)i,eUpgradeType.Brake);
				if(tupg.upgradeLevel==3)
				{
					brake = true;
				}
				tupg = Market.Store.Instance.FindUpgradeTicket((ePlayerCarType)i,eUpgradeType.Handling);
				if(tupg.upgradeLevel==3)
				{
					handling = true;
				}
				if(engine && brake && handling)
				{
					count++;
				}
				// Resets the three flags so the next bike is judged only on its own upgrade
				// levels.
				engine = false;
				brake = false;
				handling = false;
	   		}
	   		
	   }
	   // Tests for exactly four, so this unlock call is made only on the purchase that leaves the
	   // count at four.
	   if(count == 4)
	   {
		   Debug.Log("Moto Enthusiast Collector");
		   
		   IxviRo.GetInstance().GPUnlockAchievement("ACHIEVEMENT_ID_ENTHUSIAST_COLLECTOR");
	   }

	   // N−2 equals the number of values the loop checks, so this needs every checked bike to be
	   // owned and fully upgraded.
	   if(count == System.Enum.GetNames(typeof(ePlayerCarType)).Length-2)
	   {
		   Debug.Log("Moto Grand Collector");
		   
		   IxviRo.GetInstance().GPUnlockAchievement("ACHIEVEMENT_ID_GRAND_COLLECTOR");
	   }
   }
   
   /// <summary>
   /// Turns the preview while the rotation area is under the pointer. _lastX is updated after the
   /// turn, so each call rotates only by the movement since the previous sample.
   /// </summary>
   void  OnPointerHold(Vector3 position)//si esta tocando....
   {

       foreach(Camera c in Camera.allCameras) 
       {
           if (c.name == "GUI Camera")
           {
               Ray ray = c.ScreenPointToRay(position);
               RaycastHit hit = new RaycastHit();
               if (Physics.Raycast(ray, out hit, 10f, Layer) == true)
               {
                   GameObject go = hit.transform.gameObject;
                   switch (go.name)
                   {
                       case "area_rotation":
                           rotateCar(position.x);
                           rotateAreaTouched = true;
                           break;
                       default:
                           break;
                   }
               }
           }
        }
      _lastX = position.x;
   }

   /// <summary>
   /// Called for moving touches. Whenever the finger is no longer over the pressed button, either
   /// over another object or over nothing, it ends that button's animation and forgets it. It also
   /// clears the upgrade busy flag on any movement.
   /// </summary>
   void OnPointer(Vector3 position)//si esta tocando....
   {

       foreach (Camera c in Camera.allCameras)
       {
           if (c.name == "GUI Camera")
           {
               Ray ray = c.ScreenPointToRay(position);
               RaycastHit hit = new RaycastHit();
               bool hitSomething = Physics.Raycast(ray, out hit, 10f, Layer);
               _animandoBoton = false;
               if (hitSomething)
               {
                   GameObject go = hit.transform.gameObject;
                   // Compares the parent's name because _ObjectPressed was stored as the parent of
                   // the pressed collider.
                   if (_ObjectPressed != null && go.transform.parent.name != _ObjectPressed.name)
                   {
                       _TimerInvoke = GameObject.Find(_ObjectPressed.name).GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                       _ObjectPressed = null;
                   }
               }
               else
               {
                   if (_ObjectPressed != null)
                   {
                       _TimerInvoke = GameObject.Find(_ObjectPressed.name).GetComponent<ButtonEffect>().setAnimacionBotonEnd(true);
                       _ObjectPressed = null;
                   }
               }
           }
       }
   }
   
   /// <summary>
   /// Escape loads the main menu right away. Each touch is then sent to the handler for its phase.
   /// </summary>
   void  leerTouch()
   {

       if (Input.GetKeyDown(KeyCode.Escape))
       {
           Application.LoadLevel("SceneMainMenu");
       }

       foreach (Touch touch in Input.touches)
       {
           // Touch positions are 2D, so z stays 0 before the point is used for ScreenPointToRay.
           Vector3 finalTouch = Vector3.zero;
           finalTouch.x = touch.position.x;
           finalTouch.y = touch.position.y;
           if (touch.phase == TouchPhase.Began)
           {
               OnPointerDown(finalTouch);
           }
           else if (touch.phase == TouchPhase.Ended)
           {
               OnPointerUp(finalTouch);
           }
           else if (touch.phase == TouchPhase.Moved)
           {
               OnPointer(finalTouch);
           }
           // Runs once per active touch in every phase, and uses Input.mousePosition rather than
           // this touch's position.
           OnPointerHold(Input.mousePosition);
       }
   }
   
   /// <summary>
   /// Idle spin of 5 degrees per second. At 60 frames per second that is about 0.083 degrees per
   /// frame, one full turn in 72 seconds. The base's angles drive the turn, and both the bike and
   /// the base receive the result.
   /// </summary>
   void  rotateCar()
   {
      
      Vector3 rotation = _base.rotation.eulerAngles; 
      rotation.y += 5 * Time.deltaTime;
      
      _selectedCar.transform.rotation = Quaternion.Euler(rotation);
      _base.rotation = Quaternion.Euler(rotation);
   }
   
   /// <summary>
   /// Drag rotation at half a degree per pixel. With _lastX = 300 and a pointer at 340, y changes
   /// by (300 − 340) × 0.5 = −20 degrees.
   /// </summary>
   void  rotateCar(float pPointX)
   {
      Vector3 rotation = _base.rotation.eulerAngles; 
      rotation.y += (_lastX-pPointX)*0.5f;
      
      _selectedCar.transform.rotation = Quaternion.Euler(rotation);
      _base.rotation = Quaternion.Euler(rotation);
   }
    
   /// <summary>
   /// Replaces the preview with a new instance of the selected type from the PrefabsList object.
   /// The instance starts at y = 2 with a downward velocity, gets a fixed starting angle with the
   /// base lined up to it, loses its AudioListener and then has its stats and prices shown.
   /// </summary>
   void  instantiatePlayerCar()
   {
      if (_selectedCar!=null) {
         Destroy(_selectedCar);
      }
      //Create the player
      _selectedCar = (GameObject)Instantiate(GameObject.FindWithTag("PrefabsList").GetComponent<PrefabsList>().getPlayerCar(_selectedCarType),new Vector3(0,2,0),new Quaternion (0,0,0,0));
      // Overwrites the rotation passed to Instantiate; the spin functions later copy the base's
      // angles, so this 5-degree tilt lasts only until the first spin step.
      _selectedCar.transform.rotation = Quaternion.Euler(5,220,5);
      GameObject.Find("Base").transform.rotation = Quaternion.Euler(0,220,0);
      // Starts the fall at 10 units per second downwards, so the bike drops onto the base quickly
      // instead of accelerating from rest.
      _selectedCar.rigidbody.velocity = new Vector3(0,-10,0);
      Destroy(_selectedCar.GetComponent<AudioListener>());
      showCarInfo();
   }
    
   /// <summary>
   /// Moves to the next paint index stored for this bike type. The setting is saved only when
   /// setPlayerColor returns true, so a refused index leaves the stored colour as it was.
   /// </summary>
   void  showNextColor()
   {
      CarController car = _selectedCar.GetComponent<CarController>();
      int color = Configuration.Instance.getPlayerCarColor(car.getCarType())+1;
      if (car.setPlayerColor(color))
      {
         Configuration.Instance.setPlayerCarColor(car.getCarType(),color);
      }
   }
    
   void  showPrevColor()
   {
      CarController car = _selectedCar.GetComponent<CarController>();
      int color = Configuration.Instance.getPlayerCarColor(car.getCarType())-1;
      if (car.setPlayerColor(color))
      {
         Configuration.Instance.setPlayerCarColor(car.getCarType(),color);
      }
   }
    
   /// <summary>
   /// Advances through _orderCarType and wraps from the last entry back to 0, then rebuilds the
   /// preview.
   /// </summary>
   void  showNextCar()
   {
      Index ++;
	  if(Index == _orderCarType.Length)
	  {
           Index = 0;
	  }
      _selectedCarType = _orderCarType[Index];
      instantiatePlayerCar();
   }
    
   /// <summary>
   /// Steps back and wraps from 0 to the last entry, 6, then rebuilds the preview.
   /// </summary>
   void  showPrevCar()
   {
      Index --;
	  if(Index == -1)
	  {
           Index = _orderCarType.Length-1;
	  }
      _selectedCarType = _orderCarType[Index];
      instantiatePlayerCar();
   }
   
   /// <summary>
   /// Refreshes the stat bars, the visible buttons and the prices for the bike on display. It must
   /// run after every spawn or purchase, because ownership and coin stock decide what is shown.
   /// </summary>
   public void  showCarInfo()
   {
      CarController car = _selectedCar.GetComponent<CarController>();
      car.loadUpgrades();
      
      // Scales the engine bar by 1.5 times the wheel radius. A radius of 0.4 gives a factor of
      // 0.6, so an engine level of 10 is drawn as 6.
      float cWR=car.getWheelRadius()*1.5f;
      _levelSpeed.setLevel(car.engine.getLevel()*cWR,car.engine.getMaxLevel()*cWR, car.engine.getNextLevel()*cWR);
      _levelBrake.setLevel(car.breakSystem.getLevel(),car.breakSystem.getMaxLevel(), car.breakSystem.getNextLevel());
      _levelHandling.setLevel(car.handling.getLevel(),car.handling.getMaxLevel(), car.handling.getNextLevel());
      
      //Market
      TicketCar ticketCar = Store.Instance.FindCarTicket(_selectedCarType);
      // Ownership means a ticket quantity above zero. Owned bikes show play and the upgrade
      // buttons, and unowned bikes show the buy group instead.
      bool propertyCar = (ticketCar.Quantity>0);
      btn_play.SetActive(propertyCar);
      Ob_buy.SetActive(!propertyCar);
	 btn_engine.SetActive(propertyCar);
      btn_handling.SetActive(propertyCar);
      btn_brake.SetActive(propertyCar);

	  string price = string.Empty;
	  if (!propertyCar)
	  {
         price = ticketCar.getPrice.ToString("n0");
      }
      LabelCarPrice.text = price;
      // Depends only on price against coin stock, not on whether the bike is already owned.
      if(ticketCar.getPrice <=Market.Store.Instance.FindCoin().Stock)
      {
         btn_buy.SetActive(true);
      }else
      {
         btn_buy.SetActive(false);
      }
      // showUpgradeLevel can only hide upgrade buttons, so it has to run after the ownership step
      // above has turned them on.
      showUpgradeLevel(eUpgradeType.Engine);
      showUpgradeLevel(eUpgradeType.Brake);
      showUpgradeLevel(eUpgradeType.Handling);
   }
   
   /// <summary>
   /// Fills one upgrade price label and hides that button when the upgrade is maxed or costs more
   /// than the coins held. With a price of 5000 and a stock of 3000, the label shows the price but
   /// the button is hidden.
   /// </summary>
   void  showUpgradeLevel(eUpgradeType pType)
   {
      TicketCarUpgrade ticket = Store.Instance.FindUpgradeTicket(_selectedCarType,pType);
      float stock = Store.Instance.FindCoin().Stock;
      string price = string.Empty;
      // Level 3 is the cap, and a maxed upgrade shows an empty price.
      if (ticket.upgradeLevel<3) 
      {
         price = ticket.actualPrice.ToString("n0");
      }
      switch(pType)
      {
         case eUpgradeType.Engine:
            LabelUpgradeEnginePrice.text = price;
            break;
         case eUpgradeType.Brake:
            LabelUpgradeBrakePrice.text = price;
            break;
         case eUpgradeType.Handling:
            LabelUpgradeHandlingPrice.text = price;
            break;
      }
      if (ticket.upgradeLevel>=3 || ticket.actualPrice>stock)
      {
         switch(pType)
         {
            case eUpgradeType.Engine:
               btn_engine.SetActive(false);
               break;
            case eUpgradeType.Brake:
               btn_brake.SetActive(false);
               break;
            case eUpgradeType.Handling:
               btn_handling.SetActive(false);
               break;
         }
      }
   }
   
   /// <summary>
   /// Buys the displayed bike when it is not owned yet, then refreshes the screen and the coin
   /// label. The purchase event is saved before the ownership check, so it is saved on every
   /// confirmed car purchase.
   /// </summary>
   void  buyCar()
   {
       TicketCar ticket = Store.Instance.FindCarTicket(_selectedCarType);
       IxviRo.GetInstance().SaveEvent("CarSelection", "CompraMoto", _selectedCarType.ToString(), _selectedCarType.ToString());
       if (ticket.Quantity == 0)
       {
           Store.Instance.buyCar(ticket);
           showCarInfo();
           LabelMoney.text = Market.Store.Instance.FindCoin().Stock.ToString("n0"); ;
       }
   }
   
   /// <summary>
   /// Buys one level of the chosen upgrade only below the cap of 3, then refreshes the screen and
   /// the coin label.
   /// </summary>
   void  buyUpgrade(eUpgradeType pType)
   {
      TicketCarUpgrade ticket = Store.Instance.FindUpgradeTicket(_selectedCarType,pType);
       
      if (ticket.upgradeLevel<3) 
      {
         Store.Instance.buyCarUpgrade(ticket);
         showCarInfo();
         LabelMoney.text = Market.Store.Instance.FindCoin().Stock.ToString("n0"); ;
      }

      // Re-reads all three tickets after the purchase. The event is saved whenever all three are
      // at level 3, including when the bike was already maxed before this call.
      TicketCarUpgrade brake = Store.Instance.FindUpgradeTicket(_selectedCarType, eUpgradeType.Brake);
      TicketCarUpgrade engine = Store.Instance.FindUpgradeTicket(_selectedCarType, eUpgradeType.Engine);
      TicketCarUpgrade handling = Store.Instance.FindUpgradeTicket(_selectedCarType, eUpgradeType.Handling);
      if (brake.upgradeLevel == 3 && engine.upgradeLevel == 3 && handling.upgradeLevel == 3)
      {
          IxviRo.GetInstance().SaveEvent("CarSelection", "BuyAllUpgrade", _selectedCarType.ToString(), _selectedCarType.ToString());
      }
   }
}
