public enum ePlayerCarType {
	None,
	CarXV750,
	CarXR600r,
	CarVespa,
	CarT100,
	CarDucati,
	CarRoadGlide,
	CarDucati1199,
	Total
}

public enum ePlayerConductorType {
	Conductor
}

public enum eGameMode {
	OneWay,
	TwoWay,
	Race
}

public enum eGameState {
	begin,
	play,
	inGame,
	pause,
	revive,
	end
}

public enum eRoadType {
	RoadField,
	RoadFieldSem,
	RoadDesert2,
	RoadCity,
	RoadForest
}

public enum eInputMode {
	turnAccelerometer,
	turnTouchButton,
	turnTouchArea,
	accelerateTouchArea,
	accelerateTouchButton,
	accelerateAutomatic
}

public struct sInputMode {
	public eInputMode turnMode;
	public eInputMode accelerateMode;
}

public enum eUpgradeType {
	Engine,
	Brake,
	Handling
}
