using UnityEngine;
using System.Collections.Generic;

public class IACarsPool {

	private List<GameObject> _iaCars = new List<GameObject>();

	public IACarsPool(int pSize) {
		PrefabsList prefabs = GameObject.FindWithTag("PrefabsList").GetComponent<PrefabsList>();
		GameObject pool = new GameObject("IACarsPool");

		for (int i = 0; i < pSize; i++) {
			GameObject iacar = (GameObject)Object.Instantiate(prefabs.getRandomIACar());
			iacar.tag = "IACar";
			iacar.transform.parent = pool.transform;
			iacar.SetActive(false);
			_iaCars.Add(iacar);
		}
	}

	public void init() {
		foreach (GameObject iacar in _iaCars) {
			iacar.SetActive(false);
		}
	}

	public GameObject getIACar() {
		foreach (GameObject iacar in _iaCars) {
			if (!iacar.activeSelf) {
				iacar.SetActive(true);
				return iacar;
			}
		}
		return null;
	}

	public int cantIACarActive() {
		int cant = 0;
		foreach (GameObject iacar in _iaCars) {
			if (iacar.activeSelf) {
				cant++;
			}
		}
		return cant;
	}
}
