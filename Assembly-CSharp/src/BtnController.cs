using UnityEngine;

public class BtnController : MonoBehaviour {

	[SerializeField] private Sprite _spriteOn;
	[SerializeField] private Sprite _spriteOff;

	public void changeSprite(bool pOn) {
		GetComponent<SpriteRenderer>().sprite = pOn ? _spriteOn : _spriteOff;
	}
}
