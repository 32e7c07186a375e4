using UnityEngine;

public class LevelBar : MonoBehaviour {

	[SerializeField] private Transform _barLevel;
	[SerializeField] private Transform _barMax;
	[SerializeField] private Transform _barNext;

	public void setLevel(float pLevel, float pMax, float pNext) {
		_barLevel.localScale = new Vector3(pLevel, 1, 1);
		_barMax.localScale = new Vector3(pMax, 1, 1);
		_barNext.localScale = new Vector3(pNext, 1, 1);
	}
}
