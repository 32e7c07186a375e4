// The start: one one-way round, played by the host at 60 frames a second until the time runs out;
// the revive offer is declined with Escape, and the end screen saves the coins.
using System;
using UnityEngine;
using Market;

public static class Program
{
	public static void Main()
	{
		Configuration.Instance.setInputSelectionShowed();
		Game game = RoundScene.Build().GetComponent<Game>();
		while (GameObject.Find("GuiRevive(Clone)") == null) Host.Frame(1 / 60f);
		Input.SetKeyDown(KeyCode.Escape);
		for (int i = 0; i < 3; i++) Host.Frame(1 / 60f);
		Console.WriteLine("Score: " + Mathf.Floor(game.getScore()));
		Console.WriteLine("Coins: " + Store.Instance.FindCoin().Stock);
	}
}
