using UnityEngine;

public class GameState {

	// Escala de tiempo de la cuenta regresiva: Game.updateCountDown cuenta un paso cada vez que el
	// tiempo escalado pasa de 0.000005, es decir un paso por segundo real
	private const float CountDownTimeScale = 0.000005f;

	private eGameState _gameState;

	public void setGameState(eGameState pState, bool pNotify) {
		_gameState = pState;

		if (pState == eGameState.begin) {
			Time.timeScale = CountDownTimeScale;
		}
		else {
			Time.timeScale = 1f;
		}

		if (pNotify) {
			GameObject.Find("GUI Camera").GetComponent<GUIController>().setGameState(pState);
		}
	}

	public eGameState getGameState() {
		return _gameState;
	}
}
