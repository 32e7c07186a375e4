using UnityEngine;

public class HUD : MonoBehaviour {

	[SerializeField] private GameObject _crashGlass;

	public void setCrashGlass(bool pValue) {
		_crashGlass.SetActive(pValue);
	}
}
