using UnityEngine;
using Market;

public class Speedometer {
	public float KPH;
	public float Distance;
}

// Valor de una característica de la moto en cada nivel de mejora (0 a 3)
public class CarUpgrade {
	private float[] _values;
	private int _level;

	public CarUpgrade(float[] pValues) {
		_values = pValues;
	}

	public void setLevel(int pLevel) {
		_level = pLevel;
	}

	public float getLevel() {
		return _values[_level];
	}

	public float getMaxLevel() {
		return _values[3];
	}

	public float getNextLevel() {
		return _level < 3 ? _values[_level + 1] : _values[3];
	}
}

public class CarController : MonoBehaviour {

	[SerializeField] private ePlayerCarType _carType;
	[SerializeField] private float _wheelRadius;
	[SerializeField] private Transform _mancuernaPoint;
	[SerializeField] private GameObject[] _colors;
	[SerializeField] private float[] _engineLevels = new float[4];
	[SerializeField] private float[] _brakeLevels = new float[4];
	[SerializeField] private float[] _handlingLevels = new float[4];

	public bool ChocolaMoto;

	[System.NonSerialized] public Speedometer speedometer = new Speedometer();
	[System.NonSerialized] public CarUpgrade engine;
	[System.NonSerialized] public CarUpgrade breakSystem;
	[System.NonSerialized] public CarUpgrade handling;

	void Awake() {
		engine = new CarUpgrade(_engineLevels);
		breakSystem = new CarUpgrade(_brakeLevels);
		handling = new CarUpgrade(_handlingLevels);
	}

	void Start() {
		setPlayerColor(Configuration.Instance.getPlayerCarColor(_carType));
	}

	void Update() {
		float velocity = rigidbody.velocity.magnitude;
		speedometer.KPH = velocity * 3.6f;
		speedometer.Distance = velocity * Time.deltaTime;
	}

	public ePlayerCarType getCarType() {
		return _carType;
	}

	public float getWheelRadius() {
		return _wheelRadius;
	}

	public Transform getMancuernaPoint() {
		return _mancuernaPoint;
	}

	public void loadUpgrades() {
		engine.setLevel(Store.Instance.FindUpgradeTicket(_carType, eUpgradeType.Engine).upgradeLevel);
		breakSystem.setLevel(Store.Instance.FindUpgradeTicket(_carType, eUpgradeType.Brake).upgradeLevel);
		handling.setLevel(Store.Instance.FindUpgradeTicket(_carType, eUpgradeType.Handling).upgradeLevel);
	}

	// Muestra la pintura pColor si la moto la tiene
	public bool setPlayerColor(int pColor) {
		if (pColor < 0 || pColor >= _colors.Length) {
			return false;
		}
		for (int i = 0; i < _colors.Length; i++) {
			_colors[i].SetActive(i == pColor);
		}
		return true;
	}
}
