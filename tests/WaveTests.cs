/*
 * Plays waves through GameMode and checks clears, star ratings, unlocks, defeat, the endless mode,
 * pause, camera drag, teardown and upgrades. Play sets the mode flag, steps once, then writes the
 * stage and enters GameMode. Hit sends SetDamage the way combat does, and Clear sets gameTime so
 * the clear is rated from that time before breaking the gate. Drag feeds a press, a move and a
 * release one frame each, so the camera sees a full gesture.
 */
using UnityEngine;
using Xunit;

public class WaveTests
{
	// GameScene.Build does not reset CCommon, so the state read here is set by hand
	static void Play(int stage, bool endless = false)
	{
		CCommon.isDungeonMode = endless;
		Engine.Step(0.1f);
		// curStage is written after the first step, just before GameMode reads it at the switch.
		CCommon.curStage = stage;
		GameScene.modeControl.Set("GameMode");
		Engine.Step(0.1f);
	}

	static void Hit(string name, decimal d)
	{
		GameObject.Find(name).SendMessage("SetDamage", new CDamageData { damage = d });
	}

	static void Clear(float t)
	{
		// The gameTime set just before the gate falls decides the rating: in these tests 90 s
		// gives three stars, 119 s two and 121 s one; the 2.1 s run lets the clear sequence
		// finish.
		CCommon.gameTime = t;
		Hit("SummonGate(Clone)", 100000);
		Engine.Run(2.1f);
	}

	static void Drag(float from, float to)
	{
		// Only x changes between press and release, so the drag is purely horizontal.
		Input.mousePosition = new Vector3(from, 9f, 0f);
		Input.PressMouse(0);
		Engine.Step(0.03f);
		Input.mousePosition = new Vector3(to, 9f, 0f);
		Engine.Step(0.03f);
		Input.ReleaseMouse(0);
		Engine.Step(0.03f);
	}

	[Fact]
	public void FallenGateRatesTheClearUnlocksWorldsAndStartsTheNextSavedStage()
	{
		GameScene.Build();
		// maxStage starts below the stage played, and clearing raises it to the next stage, 21.
		CCommon.maxStage = 5;
		Play(20);
		Engine.Run(3.5f);
		Clear(119f);
		CGameUI ui = GameScene.Screen("GameUI").GetComponent<CGameUI>();
		Assert.True(ui.popNextWnd.activeSelf);
		Assert.Equal("20", ui.stageTxt.text);
		Assert.Equal("star", ui.star[1].spriteName);
		Assert.Equal("star_bg", ui.star[2].spriteName);
		Assert.Equal(2, CCommon.stageStar[20]);
		Assert.Equal(21, CCommon.maxStage);
		// Clearing stage 20 completes world two and unlocks Clear2World only; daily quest 0 counts
		// one clear.
		var got = SA_Singleton<GooglePlayManager>.instance.unlockedAchievements;
		Assert.Contains("Clear2World", got);
		Assert.DoesNotContain("Clear3World", got);
		Assert.Equal(1, CCommon.dailyQuestCur[0]);
		// The stage does not advance by itself within a second; SetEndWave moves to 21, shows its
		// wave banner, resets the count, saves 21 and places the gate at 14.
		Engine.Run(1f);
		Assert.Equal(20, CCommon.curStage);

		CGameMode.instance.SetEndWave();
		Engine.Run(0.5f);
		Assert.False(ui.popNextWnd.activeSelf);
		Assert.Equal("WAVE 21", GameObject.Find("UI Root/Camera/EftPrefab_NewWave(Clone)/waveTxt").GetComponent<UILabel>().text);
		Assert.Equal(21, CCommon.curStage);
		Assert.Equal(0, CCommon.curMonsterCnt);
		Assert.Equal(21, PlayerPrefs.GetInt("curStage"));
		Assert.Equal(14f, GameObject.Find("SummonGate(Clone)").transform.position.x);
	}

	[Fact]
	public void ReplayUnlocksNothingAndClearingStage300EndsTheGame()
	{
		GameScene.Build();
		CCommon.maxStage = 301;
		// Replaying 299 with maxStage 301 earns three stars but unlocks nothing; stage 300 at 121
		// s earns one star and Clear12World.
		Play(299);
		Clear(90f);
		Assert.Equal(3, CCommon.stageStar[299]);
		Assert.Empty(SA_Singleton<GooglePlayManager>.instance.unlockedAchievements);
		CGameMode.instance.SetEndWave();
		Engine.Run(0.5f);
		Clear(121f);
		Assert.Equal(1, CCommon.stageStar[300]);
		Assert.Contains("Clear12World", SA_Singleton<GooglePlayManager>.instance.unlockedAchievements);

		// Ending after 300 sets curStage to 301 and leads to the result screen; home from there
		// opens the minimap on its last page, which starts at 291.
		CGameMode.instance.SetEndWave();
		Assert.Equal(301, CCommon.curStage);
		Engine.Run(2.1f);
		Engine.Run(1f);
		GameScene.Screen("ResultUI").SendMessage("OnHomBtn");
		Engine.Step(0.1f);
		Assert.Equal("291", GameObject.Find("UI Root/Camera/MiniMapUI(Clone)/Button_1").GetComponent<CWaveBtn>().waveNum.GetComponent<UILabel>().text);
		// Quest 0 counts the two clears and quest 1 counts no defeats.
		Assert.Equal(2, CCommon.dailyQuestCur[0]);
		Assert.Equal(0, CCommon.dailyQuestCur[1]);
	}

	[Fact]
	public void FallenGemStoneShowsTheResultTwoSecondsLaterAtNormalSpeed()
	{
		GameScene.Build();
		Play(1, true);
		// At double speed the fallen gem stone waits 2 s of game time, just over 1 s of Run at
		// scale 2, then shows the result and resets speed; quest 1 counts the defeat.
		GameScene.Screen("GameUI").SendMessage("OnSpeedBtn");
		Hit("GemStone(Clone)", 100000);
		Engine.Run(0.9f);
		Assert.NotNull(GameScene.Screen("GameUI"));
		Assert.Equal(2f, Time.timeScale);
		Engine.Run(0.2f);
		Assert.NotNull(GameScene.Screen("ResultUI"));
		Assert.False(CCommon.isDoubleSpeed);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, CCommon.dailyQuestCur[1]);
	}

	[Fact]
	public void EndlessRunStartsFixedGetsHarderToItsCapsBringsABossAndRetriesInPlace()
	{
		GameScene.Build();
		UnityEngine.Random.InitState(3);
		Engine.Step(0.1f);
		GameScene.modeControl.Set("DungeonLobbyMode");
		Engine.Step(0.1f);
		// The lobby start gives fixed endless values: cap 40, delay 0.5, level 50, no boss, and
		// the gate at 10.
		GameScene.Screen("DungeonLobbyUI").SendMessage("OnGameStartBtn");
		float t0 = Time.time;
		Engine.Step(0.1f);
		CStageData d = CCommon.curStageData;
		Assert.Equal(40, d.maxMonster);
		Assert.Equal(0.5f, d.monsterCreateDelay);
		Assert.Equal(50, d.monsterLevel);
		Assert.Equal("", d.bossPrefabName);
		Assert.Equal(10f, GameObject.Find("SummonGate(Clone)").transform.position.x);

		// Cap, delay and group are raised so monsters pile up fast; the boss name stays empty
		// through the 199th count and is set on the next step, which spawns the boss.
		d.maxMonster = 1000;
		d.monsterCreateDelay = 0.01f;
		d.monsterGroup = 8;
		for (int i = 0; i < 400 && CCommon.curMonsterCnt < 199; i++)
			Engine.Step(0.03f);
		Assert.Equal(199, CCommon.curMonsterCnt);
		Assert.Equal("", d.bossPrefabName);
		Engine.Step(0.03f);
		Assert.NotNull(GameObject.Find(d.bossPrefabName + "(Clone)"));

		// At 14.9 s from the start it is still stage 1; by 15.1 s stage 2 begins, and the raised
		// values come back clamped to cap 100, delay 0 and group 4, with level 51.
		Engine.Run(14.9f - (Time.time - t0));
		Assert.Equal(1, CCommon.curStage);
		Engine.Run(0.2f);
		Assert.Equal(2, CCommon.curStage);
		Assert.Equal(100, d.maxMonster);
		Assert.Equal(0f, d.monsterCreateDelay);
		Assert.Equal(4, d.monsterGroup);
		Assert.Equal(51, d.monsterLevel);
		Assert.Equal(1.2m, CCommon.goldDrop);

		// Retry restarts stage 1 in place with fresh stage data and no monsters counted, leaving
		// one monster-tagged object and the game screen.
		CGameMode.instance.Retry();
		Engine.Step(0.03f);
		Assert.Equal(1, CCommon.curStage);
		Assert.Equal(40, CCommon.curStageData.maxMonster);
		Assert.Equal(0, CCommon.curMonsterCnt);
		Assert.Single(GameObject.FindGameObjectsWithTag("Monster"));
		Assert.NotNull(GameScene.Screen("GameUI"));
	}

	[Fact]
	public void PauseStopsTimeAndSavesButNotInTheCountdownAndDoubleSpeedReturns()
	{
		GameScene.Build();
		Play(1);
		GameObject mc = GameScene.modeControl.gameObject;
		GameScene.Screen("GameUI").SendMessage("OnSpeedBtn");
		// Pause freezes gameTime, sets the flag and saves stage 1; resuming brings back the
		// doubled speed.
		mc.SendMessage("OnApplicationPause", true);
		float t = CCommon.gameTime;
		Engine.Run(1f);
		Assert.Equal(t, CCommon.gameTime);
		Assert.True(CCommon.isPaused);
		Assert.Equal(1, PlayerPrefs.GetInt("curStage"));
		mc.SendMessage("OnApplicationPause", false);
		Assert.Equal(2f, Time.timeScale);
		Assert.False(CCommon.isPaused);

		// During the countdown after the gate falls, pause neither sets the flag nor changes
		// speed; SetEndWave drops speed to 1 for the switch, and stage 2 restores 2.
		Hit("SummonGate(Clone)", 100000);
		Engine.Run(1.1f);
		mc.SendMessage("OnApplicationPause", true);
		Assert.False(CCommon.isPaused);
		Assert.Equal(2f, Time.timeScale);
		CGameMode.instance.SetEndWave();
		Assert.Equal(1f, Time.timeScale);
		Engine.Run(0.5f);
		Assert.Equal(2, CCommon.curStage);
		Assert.Equal(2f, Time.timeScale);
	}

	[Fact]
	public void DragScrollsTheCameraWithinTheStageUnlessItStartsOverAWidget()
	{
		GameScene.Build();
		// The dpi sets how far the camera moves per pixel dragged.
		Screen.dpi = 250;
		Play(1);
		Transform cam = Camera.main.transform;
		UICamera.hoveredObject = null;
		// Dragging 64 px left with nothing hovered moves the camera to x 1.
		Drag(640, 576);
		Assert.Equal(1f, cam.position.x, 3);
		// A drag over the UI root still scrolls, and long drags clamp the camera between 0 and 4.
		UICamera.hoveredObject = GameScene.uiManager.gameObject;
		Drag(576, -2000);
		Assert.Equal(4f, cam.position.x);
		Drag(0, 3000);
		Assert.Equal(0f, cam.position.x);
		// A drag that starts over the game screen widget leaves the camera where it is.
		UICamera.hoveredObject = GameScene.Screen("GameUI");
		Drag(640, 0);
		UICamera.hoveredObject = null;
		Assert.Equal(0f, cam.position.x);
	}

	[Fact]
	public void ClosingTheGameRanksTheStageAndClearsTheField()
	{
		GameScene.Build();
		CRealTimeRank.score = 0;
		CRealTimeRank.forcePush = false;
		Play(7);
		string[] tags = { "Player", "Monster", "Neutral", "PlayerBullet", "MonsterBullet", "NeutralBullet", "Ruins" };
		// Objects with the remaining tags are made by hand so teardown is checked for every tag.
		for (int i = 2; i < tags.Length; i++)
			new GameObject(tags[i]).tag = tags[i];
		Engine.Step(0.1f);
		GameScene.modeControl.Set("MiniMapMode");
		Engine.Step(0.1f);
		// Leaving GameMode pushes stage 7 to the real-time rank and destroys every tagged object.
		Assert.Equal(7, CRealTimeRank.score);
		Assert.True(CRealTimeRank.forcePush);
		foreach (string tag in tags)
			Assert.Empty(GameObject.FindGameObjectsWithTag(tag));
	}

	[Fact]
	public void UpgradeKeepsTheHealthShareOfBaseAndPlayerTowers()
	{
		GameScene.Build();
		GameScene.Building<CTower>("Prefabs/PlayerTowerArcher", "Player");
		Play(11);
		string[] names = { "GemStone(Clone)", "PlayerTowerArcher(Clone)" };
		foreach (string n in names)
			Hit(n, 50);
		CCommon.upgrade[3].level = 1;
		// After upgrade 3 rises, CalcBaseAndTower keeps each one's health share; 549 more leaves
		// both standing and 1 more destroys them, so each had exactly 550 left after the rescale.
		CGameMode.instance.CalcBaseAndTower();
		foreach (string n in names)
			Hit(n, 549);
		Engine.Step(0.1f);
		foreach (string n in names)
			Assert.NotNull(GameObject.Find(n));
		foreach (string n in names)
			Hit(n, 1);
		Engine.Step(0.1f);
		foreach (string n in names)
			Assert.Null(GameObject.Find(n));
	}
}
