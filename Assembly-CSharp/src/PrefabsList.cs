using UnityEngine;

public class PrefabsList : MonoBehaviour {

	[SerializeField] private GameObject[] _playerCars;
	[SerializeField] private GameObject[] _playerConductors;
	[SerializeField] private GameObject[] _iaCars;
	[SerializeField] private GameObject _cow;

	[SerializeField] private GameObject[] _roadsField;
	[SerializeField] private GameObject[] _roadsFieldSem;
	[SerializeField] private GameObject[] _roadsDesert2;
	[SerializeField] private GameObject[] _roadsCity;
	[SerializeField] private GameObject[] _roadsForest;

	public GameObject getPlayerCar(ePlayerCarType pType) {
		foreach (GameObject car in _playerCars) {
			if (car.GetComponent<CarController>().getCarType() == pType) {
				return car;
			}
		}
		return null;
	}

	public GameObject getPlayerConductor(ePlayerConductorType pType) {
		return _playerConductors[(int)pType];
	}

	public GameObject getRandomIACar() {
		return _iaCars[Random.Range(0, _iaCars.Length)];
	}

	public GameObject getCow() {
		return _cow;
	}

	public GameObject getRandomRoad(eRoadType pType) {
		GameObject[] roads = _roadsField;
		switch (pType) {
		case eRoadType.RoadFieldSem:
			roads = _roadsFieldSem;
			break;
		case eRoadType.RoadDesert2:
			roads = _roadsDesert2;
			break;
		case eRoadType.RoadCity:
			roads = _roadsCity;
			break;
		case eRoadType.RoadForest:
			roads = _roadsForest;
			break;
		}
		return roads[Random.Range(0, roads.Length)];
	}
}
