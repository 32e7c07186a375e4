using UnityEngine;

public class LabelsGuiEndGame : MonoBehaviour {

	[SerializeField] private TextMesh _score;
	[SerializeField] private TextMesh _distance;
	[SerializeField] private TextMesh _coins;

	void Start() {
		Game game = GameObject.Find("Game").GetComponent<Game>();
		_score.text = Mathf.Floor(game.getScore()).ToString();
		_distance.text = Mathf.Floor(game.getDistance()).ToString();
		_coins.text = game.getEarnedCoins().ToString();
	}

	public void doubleCoins() {
		_coins.text = (GameObject.Find("Game").GetComponent<Game>().getEarnedCoins() * 2).ToString();
	}
}
