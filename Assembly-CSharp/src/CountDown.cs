using UnityEngine;

public class CountDown : MonoBehaviour {

	// Un sprite por paso de la cuenta: 3, 2, 1, YA
	[SerializeField] private Sprite[] _sprites;

	public void setCount(int pCount) {
		GetComponent<SpriteRenderer>().sprite = pCount > 0 ? _sprites[pCount - 1] : null;
	}
}
