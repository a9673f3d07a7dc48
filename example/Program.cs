// The example: plays the game as a person would, doing the Unity player's part and no more.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		// Build here does not keep saved progress, so the run starts from empty prefs. The seed
		// makes every run play the same.
		GameScene.Build();
		UnityEngine.Random.InitState(7);
		// Set after Build, because Build's plug-in reset signs the player out.
		GooglePlayConnection.state = GPConnectionState.STATE_CONNECTED;

		Engine.Run(0.5f);
		Print("1. start", "title screen: " + Shown());
		Tap("ModeControl", "Set", "MiniMapMode");
		Engine.Run(0.5f);
		Print("1. world map", "screen: " + Shown() + ", wave 1 button: " + Label("MiniMapUI(Clone)/Button_1/waveNum"));
		Tap("UI Root/Camera/MiniMapUI(Clone)/Button_1", "OnWaveBtn");
		Engine.Run(10f);
		Print("1. stage " + CCommon.curStage, "monsters alive " + CCommon.curMonsterCnt + ", meat " + CCommon.curMeat + ", gold " + CCommon.curGold);

		// Hire slot 0 five times in a row, then cast the meteor skill.
		for (int i = 0; i < 5; i++)
			CGameMode.instance.CreatePlayer(0);
		CGameMode.instance.UseSkill(enumSkillType.ST_METEOR);
		Engine.Run(0.5f);
		Print("2. hire 5 knights, meteor", "knights " + Count("Player_Knight(Clone)") + ", meat " + CCommon.curMeat + ", monsters alive " + CCommon.curMonsterCnt + ", gold " + CCommon.curGold);
		while (!GameScene.Screen("GameUI").GetComponent<CGameUI>().popNextWnd.activeSelf)
			Engine.Run(1f);
		// stageStar[1] is the best rating of stage 1.
		Print("2. gate down", "clear time " + CCommon.gameTime.ToString("0.0") + " s, stars " + CCommon.stageStar[1] + ", next-wave window: stage " + Label("GameUI(Clone)/stageTxt") + ", best stage " + CCommon.maxStage);
		CGameMode.instance.SetEndWave();
		Engine.Run(1f);
		Print("2. next wave", "stage " + CCommon.curStage + ", banner " + Label("EftPrefab_NewWave(Clone)/waveTxt") + ", saved stage " + PlayerPrefs.GetInt("curStage"));

		ResultThenHome("3. gem stone down");
		Print("3. home", "screen: " + Shown() + ", wave 1 button: " + Label("MiniMapUI(Clone)/Button_1/waveNum"));

		// Adds a second player's score of 1000 to the board before the lobby opens, so the ranking
		// shows two rows.
		SA_Singleton<GooglePlayManager>.instance.SubmitScore(CLBnAM.leaderboardId, "p2", "Kim", 1000);
		Tap("ModeControl", "Set", "DungeonLobbyMode");
		Engine.Run(0.5f);
		Print("4. dungeon lobby", Label("DungeonLobbyUI(Clone)/leaderbordTitleTxt") + ", " + Label("DungeonLobbyUI(Clone)/gameStartBtnTxt") + ", rank 1: " + Rank(1));
		Tap("UI Root/Camera/DungeonLobbyUI(Clone)", "OnGameStartBtn");
		Engine.Run(3f);
		for (int i = 0; i < 3; i++)
			CGameMode.instance.CreatePlayer(0);
		Engine.Run(3f);
		CGameMode.instance.UseSkill(enumSkillType.ST_METEOR);
		Print("4. endless run", "stage " + CCommon.curStage + ", monsters alive " + CCommon.curMonsterCnt + ", score " + CCommon.dungeonScore);
		ResultThenHome("4. base down");
		Print("4. lobby", "screen: " + Shown() + ", rank 1: " + Rank(1) + ", rank 2: " + Rank(2)
			+ ", my record: rank " + Label("DungeonLobbyUI(Clone)/myRankTxt") + ", score " + Label("DungeonLobbyUI(Clone)/myScoreTxt"));
	}

	// Plays on until the base falls, shows the result screen, then taps home once the buttons take taps
	static void ResultThenHome(string step)
	{
		while (Shown() != "ResultUI(Clone)")
			Engine.Run(1f);
		Print(step, "result: " + Label("ResultUI(Clone)/clearWaveTxt") + " " + Label("ResultUI(Clone)/clearWave") + ", " + Label("ResultUI(Clone)/maxWaveTxt") + " " + Label("ResultUI(Clone)/maxWave"));
		// Waits 1.5 s before the home tap.
		Engine.Run(1.5f);
		Tap("UI Root/Camera/ResultUI(Clone)", "OnHomBtn");
		Engine.Run(0.5f);
	}

	static void Tap(string path, string method, object value = null)
	{
		// Find gives null for a missing path, so a mistyped path fails here with a
		// NullReferenceException.
		GameObject.Find(path).SendMessage(method, value);
	}

	static string Shown()
	{
		Transform ui = GameScene.uiManager.transform;
		// The screen shown is taken to be the last child of the UI camera; with no children the
		// result is "none".
		return ui.childCount > 0 ? ui.GetChild(ui.childCount - 1).name : "none";
	}

	static string Label(string path)
	{
		return GameObject.Find("UI Root/Camera/" + path).GetComponent<UILabel>().text;
	}

	static string Rank(int rank)
	{
		string row = "DungeonLobbyUI(Clone)/gridAll/rankingItem_" + rank + "/";
		// Reads one gridAll row as "name score".
		return Label(row + "nameTxt") + " " + Label(row + "scoreTxt");
	}

	static int Count(string name)
	{
		int n = 0;
		// Counts only Player-tagged objects named exactly this; the prefab itself, named
		// "Player_Knight", does not count.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Player"))
			if (go.name == name)
				n++;
		return n;
	}

	static void Print(string step, string what)
	{
		// Pads the step to 28 characters so the details line up in one column.
		Console.WriteLine(step.PadRight(28) + what);
	}
}
