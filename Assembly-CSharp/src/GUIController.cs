using UnityEngine;

public class GUIController : MonoBehaviour {

	[SerializeField] private GameObject _guiInGameOptions;
	[SerializeField] private GameObject _guiRevive;
	[SerializeField] private GameObject _guiEndGame;
	[SerializeField] private float _endDelay = 1f;

	private GameObject _screen;

	public void setGameState(eGameState pState) {
		switch (pState) {
		case eGameState.begin:
			closeScreen();
			break;
		case eGameState.play:
			GameObject.Find("Game").GetComponent<Game>().setGameState(eGameState.inGame);
			break;
		case eGameState.pause:
			openScreen(_guiInGameOptions);
			break;
		case eGameState.revive:
			openScreen(_guiRevive);
			break;
		case eGameState.end:
			Invoke("llamarEndSinDelay", _endDelay);
			break;
		}
	}

	public void llamarEndSinDelay() {
		openScreen(_guiEndGame);
	}

	void openScreen(GameObject pScreen) {
		closeScreen();
		_screen = (GameObject)Instantiate(pScreen);
	}

	void closeScreen() {
		if (_screen != null) {
			Destroy(_screen);
		}
	}
}
