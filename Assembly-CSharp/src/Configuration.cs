using UnityEngine;

public class Configuration {

	// Tamaño de pantalla para el que se diseñó el GUI
	private const float DesignWidth = 1280f;
	private const float DesignHeight = 720f;

	private static Configuration _instance;

	public static Configuration Instance {
		get {
			if (_instance == null) {
				_instance = new Configuration();
			}
			return _instance;
		}
	}

	public float getScaleXFactor() {
		return Screen.width / DesignWidth;
	}

	public float getScaleYFactor() {
		return Screen.height / DesignHeight;
	}

	public bool getSound() {
		return PlayerPrefs.GetInt("Sound", 1) == 1;
	}

	public void changeSound() {
		PlayerPrefs.SetInt("Sound", getSound() ? 0 : 1);
	}

	public bool getMusic() {
		return PlayerPrefs.GetInt("Music", 1) == 1;
	}

	public void changeMusic() {
		PlayerPrefs.SetInt("Music", getMusic() ? 0 : 1);
	}

	public ePlayerCarType getPlayerCarType() {
		return (ePlayerCarType)PlayerPrefs.GetInt("PlayerCarType", (int)ePlayerCarType.CarXV750);
	}

	public void setPlayerCarType(ePlayerCarType pType) {
		PlayerPrefs.SetInt("PlayerCarType", (int)pType);
	}

	public int getIndexCarSelect() {
		return PlayerPrefs.GetInt("IndexCarSelect", 0);
	}

	public void setIndexCarSelected(int pIndex) {
		PlayerPrefs.SetInt("IndexCarSelect", pIndex);
	}

	public int getPlayerCarColor(ePlayerCarType pType) {
		return PlayerPrefs.GetInt("PlayerCarColor" + pType, 0);
	}

	public void setPlayerCarColor(ePlayerCarType pType, int pColor) {
		PlayerPrefs.SetInt("PlayerCarColor" + pType, pColor);
	}

	public ePlayerConductorType getPlayerConductorType() {
		return (ePlayerConductorType)PlayerPrefs.GetInt("PlayerConductorType", (int)ePlayerConductorType.Conductor);
	}

	public eGameMode getGameMode() {
		return (eGameMode)PlayerPrefs.GetInt("GameMode", (int)eGameMode.OneWay);
	}

	public void setGameMode(eGameMode pMode) {
		PlayerPrefs.SetInt("GameMode", (int)pMode);
	}

	public bool getNightMode() {
		return PlayerPrefs.GetInt("NightMode", 0) == 1;
	}

	public bool getTutorialShowed() {
		return PlayerPrefs.GetInt("InputSelectionShowed", 0) == 1;
	}

	public void setInputSelectionShowed() {
		PlayerPrefs.SetInt("InputSelectionShowed", 1);
	}

	public bool getLoginLeaderboardShowed() {
		return PlayerPrefs.GetInt("LoginLeaderboardShowed", 0) == 1;
	}

	public void setLoginLeaderboardShowed() {
		PlayerPrefs.SetInt("LoginLeaderboardShowed", 1);
	}

	public sInputMode getInputMode() {
		sInputMode inputMode;
		inputMode.turnMode = (eInputMode)PlayerPrefs.GetInt("TurnMode", (int)eInputMode.turnTouchButton);
		inputMode.accelerateMode = (eInputMode)PlayerPrefs.GetInt("AccelerationMode", (int)eInputMode.accelerateTouchButton);
		return inputMode;
	}

	public void setTurnMode(eInputMode pMode) {
		PlayerPrefs.SetInt("TurnMode", (int)pMode);
	}

	public void setAccelerationMode(eInputMode pMode) {
		PlayerPrefs.SetInt("AccelerationMode", (int)pMode);
	}

	public void loadIngame() {
		Application.LoadLevel("SceneGame");
	}
}
