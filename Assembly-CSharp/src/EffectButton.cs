using UnityEngine;

public class EffectButton : MonoBehaviour {

	private bool _btnEnable = true;

	public void setBtnEnable(bool pEnable) {
		_btnEnable = pEnable;
		GetComponent<SpriteRenderer>().color = pEnable ? new Color(1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f);
	}

	public bool getBtnEnable() {
		return _btnEnable;
	}
}
