/*
 * Exercises the screens layered on the game modes: daily-quest rows, the endless lobby and its
 * leaderboards, the minimap overlay, the wave buttons, the result screen and the artifact pop-up.
 * Each test builds the scene, writes static CCommon fields by hand, switches mode with
 * GameScene.modeControl.Set and steps a frame so the new screen starts. It then reads widget state
 * or calls button handlers directly. Escape presses are fed through Input.ReleaseKey before a
 * step, and time gates such as the result screen's one-second delay are crossed with Engine.Run.
 */
using UnityEngine;
using Xunit;

public class UiTests
{
	[Fact]
	public void DailyQuestRowSetBeforeItsFirstFrameKeepsItsState()
	{
		GameScene.Build();
		CDailyQuestItem done = Engine.Create<CDailyQuestItem>("done");
		CDailyQuestItem claim = Engine.Create<CDailyQuestItem>("claim");
		// Rows are set up before any frame runs; the step further down must leave these settings
		// in place instead of resetting them in the rows' first update.
		done.ChangeGetRewardBtnState(GetRewardBtnState.Done);
		claim.ChangeGetRewardBtnState(GetRewardBtnState.Get);
		CDailyQuestItem q = Engine.Create<CDailyQuestItem>("q");
		// The progress bar gets a slider so UpdateGauge has a value to write.
		UISlider bar = q.progressBar.AddComponent<UISlider>();
		q.SetIdx(2);
		q.SetRewardType(RewardType.gem);
		q.SetRewardValue(1500);
		CDailyQuestItem g = Engine.Create<CDailyQuestItem>("g");
		g.SetRewardType(RewardType.gold);
		g.SetRewardValue(300);
		CCommon.curGem = 1;
		CCommon.curGold = 0;
		Engine.Step(0.1f);

		Assert.True(done.DoneTxt.activeSelf);
		Assert.False(done.progressBar.activeSelf);
		Assert.True(claim.getReward.activeSelf);
		Assert.True(claim.getRewardBtn.isEnabled);
		// Reward values are shown with thousands separators, so 1500 reads 1,500.
		Assert.Equal("1,500", q.rewardValueTxt.text);
		Assert.True(q.gemSpr.activeSelf && g.goldSpr.activeSelf);
		Assert.False(q.goldSpr.activeSelf || g.gemSpr.activeSelf);
		// 3 of 5 gives a bar value of 0.6 and keeps the claim button hidden and disabled; 5 of 5
		// swaps the bar for the enabled claim button.
		q.UpdateGauge(3, 5);
		Assert.Equal(0.6f, bar.value, 0.001f);
		Assert.Equal("3/5", q.progressTxt.text);
		Assert.True(q.progressBar.activeSelf);
		Assert.False(q.getRewardBtn.isEnabled || q.getReward.activeSelf);
		q.UpdateGauge(5, 5);
		Assert.True(q.getReward.activeSelf && q.getRewardBtn.isEnabled);
		Assert.False(q.progressBar.activeSelf);
		// Claiming adds 1500 gems and 300 gold and marks each quest -1: quest 2 for q, and quest 0
		// for g, whose index was never set; quest 2 is also saved as -1 in PlayerPrefs.
		q.OnGetRewardBtn();
		g.OnGetRewardBtn();
		Assert.Equal(1501, CCommon.curGem);
		Assert.Equal(300m, CCommon.curGold);
		Assert.Equal(-1, CCommon.dailyQuestCur[2]);
		Assert.Equal(-1, PlayerPrefs.GetInt("dailyQuest2"));
		Assert.Equal(-1, CCommon.dailyQuestCur[0]);
		// In the Done state a count past the target still shows the done text and not the claim
		// button.
		q.ChangeGetRewardBtnState(GetRewardBtnState.Done);
		q.UpdateGauge(9, 5);
		Assert.True(q.DoneTxt.activeSelf);
		Assert.False(q.getReward.activeSelf);
	}

	[Fact]
	public void LobbyShowsALeaderboardThatAnswersDuringTheRequest()
	{
		GameScene.Build();
		// The leaderboard service is marked connected and a rival's 1200 plus the player's 800 are
		// submitted before the lobby opens.
		GooglePlayConnection.state = GPConnectionState.STATE_CONNECTED;
		SA_Singleton<GooglePlayManager>.instance.SubmitScore(CLBnAM.leaderboardId, "p2", "Kim", 1200);
		CLBnAM.SubmitScore(800);
		Engine.Step(0.1f);
		GameScene.modeControl.Set("DungeonLobbyMode");
		Engine.Step(0.1f);

		CDungeonLobbyUI ui = GameScene.Screen("DungeonLobbyUI").GetComponent<CDungeonLobbyUI>();
		CRankingItem row = GameObject.Find("UI Root/Camera/DungeonLobbyUI(Clone)/gridAll/rankingItem_1").GetComponent<CRankingItem>();
		// After a single frame the rows are already filled, so the board comes from a response
		// that arrives during the request.
		Assert.Equal("Kim1,200", row.nameTxt.text + row.scoreTxt.text);
		Assert.Equal("2800800", ui.myRankTxt.text + ui.myWaveTxt.text + ui.myScoreTxt.text);
		// Only two scores exist, so there is no third row.
		Assert.Null(GameObject.Find("UI Root/Camera/DungeonLobbyUI(Clone)/gridAll/rankingItem_3"));
		// Titles and tab labels come from the text table by index.
		Assert.Equal(CDataBase.getText(5) + CDataBase.getText(6) + CDataBase.getText(11) + CDataBase.getText(10) + CDataBase.getText(9), ui.leaderbordTitleTxt.text + ui.myRecordTitleTxt.text + ui.gameStartBtnTxt.text + ui.alltimeBtnTxt[1].text + ui.weeklyBtnTxt[1].text);
		string wk = "UI Root/Camera/DungeonLobbyUI(Clone)/gridWeek/rankingItem_";
		// The weekly grid is filled only when its tab is opened.
		Assert.Null(GameObject.Find(wk + 1));
		ui.OnWeeklyRankTabBtn();
		Assert.Equal("Kim", GameObject.Find(wk + 1).GetComponent<CRankingItem>().nameTxt.text);
		Assert.Equal("2", GameObject.Find(wk + 2).GetComponent<CRankingItem>().rankTxt.text);
	}

	[Fact]
	public void MinimapShowsTheScreenBoxAndOneMarkerPerObject()
	{
		GameScene.Build();
		// A 1280 by 720 screen fixes the minimap's sizes and marker positions.
		Screen.width = 1280;
		Screen.height = 720;
		CCommon.curStage = 51;
		CCommon.isDungeonMode = false;
		// Tower prefabs are tagged so the minimap sorts them into player, enemy and neutral
		// markers.
		GameScene.Prefab<CGaugeBase>("Prefabs/PlayerTowerCannon").tag = "Player";
		GameScene.Prefab<CGaugeBase>("Prefabs/MonsterTowerArcher").tag = "Monster";
		GameScene.Prefab<CGaugeBase>("Prefabs/NeutralTowerArcher").tag = "Neutral";
		Engine.Step(0.1f);
		GameScene.modeControl.Set("GameMode");
		Engine.Step(0.1f);
		CGameMode.instance.CreatePlayer(0);
		((GameObject)Object.Instantiate(Resources.Load("Prefabs/NeutralTowerArcher"))).tag = "Player";
		Object slime = Resources.Load("Prefabs/EnemyGroup/1/N_slime_blue");
		Object.Instantiate(slime);
		// The still slime with multi 2 is drawn as the boss marker at its fixed place, and the
		// plain slime as the enemy unit marker.
		CUnit b = ((GameObject)Object.Instantiate(slime, new Vector3(4f, 1f, 0f), Quaternion.identity)).GetComponent<CUnit>();
		b.multi = 2;
		b.speed = 0;
		// Two steps let the markers catch up with the objects spawned above.
		Engine.Step(0.1f);
		Engine.Step(0.1f);

		CGameMiniMap mm = GameObject.Find("Panel_minimap").GetComponent<CGameMiniMap>();
		Transform t = mm.transform;
		Assert.Equal(298, mm.screenObject.width);
		Assert.Equal(-100.75f, mm.screenObject.transform.localPosition.x, 0.1f);
		Assert.Equal(-201.5f, t.FindChild("basePrefab(Clone)").localPosition.x, 0.1f);
		Assert.Equal(201.5f, t.FindChild("summonGatePrefab(Clone)").localPosition.x, 0.1f);
		Vector3 p = t.FindChild("enemyBossPrefab(Clone)").localPosition;
		Assert.Equal(-33.6f, p.x, 0.1f);
		Assert.Equal(5f, p.y, 0.01f);
		string[] k = { "basePrefab", "towerPrefab", "unitPrefab", "summonGatePrefab", "enemyTowerPrefab", "enemyUnitPrefab", "enemyBossPrefab", "towerNeutral" };
		// Expected marker counts: two player towers (the stage's cannon plus the retagged tower)
		// and one of every other kind.
		int[] n = { 1, 2, 1, 1, 1, 1, 1, 1 };
		for (int i = 0; i < k.Length; i++)
		{
			int c = 0;
			for (int j = 0; j < t.childCount; j++)
				if (t.GetChild(j).name == k[i] + "(Clone)")
					c++;
			Assert.True(n[i] == c, k[i] + " " + c);
		}
	}

	[Fact]
	public void WaveButtonsShowTheWorldAndStartTheChosenStage()
	{
		GameScene.Build();
		CCommon.maxStage = 14;
		CCommon.stageStar[11] = 2;
		CCommon.stageStar[12] = 5;
		// Dungeon mode and a paused banner are set here so the wave button can be seen resetting
		// both.
		CCommon.isDungeonMode = true;
		CADManager.mode = enumBannerMode.pause;
		Engine.Step(0.1f);
		GameScene.modeControl.Set("MiniMapMode");
		Engine.Step(0.1f);

		Transform m = GameScene.Screen("MiniMapUI").transform;
		string[] st = { "star,star,star_bg", "star,star,star", "star_bg,star_bg,star_bg" };
		// The page covers stages 11 to 20, labelled 10+i with the tenth shown as BOSS; with
		// maxStage 14, buttons 1 to 4 are open and the rest show the lock; saved stars 2 and 5
		// show as two and three filled stars.
		for (int i = 1; i <= 10; i++)
		{
			CWaveBtn b = m.FindChild("Button_" + i).GetComponent<CWaveBtn>();
			Assert.Equal(i < 10 ? "" + (10 + i) : "BOSS", b.waveNum.GetComponent<UILabel>().text);
			Assert.Equal(new[] { i <= 4, i <= 4, i > 4 }, new[] { b.GetComponent<UIButton>().isEnabled, b.waveNum.activeSelf, b.lockImg.activeSelf });
			if (i <= 3)
				Assert.Equal(st[i - 1], string.Join(",", System.Array.ConvertAll(b.star, x => x.spriteName)));
		}
		// Picking stage 13 loads its stage data, leaves dungeon mode and clears the banner mode
		// inside the handler, before any frame runs.
		m.FindChild("Button_3").SendMessage("OnWaveBtn");
		Assert.Equal(13, CCommon.curStageData.monsterLevel);
		Assert.False(CCommon.isDungeonMode);
		Assert.Equal(enumBannerMode.none, CADManager.mode);
		Engine.Step(0.1f);
		Assert.NotNull(GameScene.Screen("GameUI"));

		// With maxStage 20 the boss button starts stage 20.
		CCommon.maxStage = 20;
		GameScene.modeControl.Set("MiniMapMode");
		Engine.Step(0.1f);
		GameObject.Find("UI Root/Camera/MiniMapUI(Clone)/Button_10").SendMessage("OnWaveBtn");
		Assert.Equal(20, CCommon.curStage);
	}

	[Fact]
	public void ResultShowsDefeatOrFullClearWithTipsAndLeavesOnlyAfterASecond()
	{
		GameScene.Build();
		UnityEngine.Random.InitState(3);
		CCommon.curStage = 7;
		CCommon.isDungeonMode = false;
		CCommon.maxStage = 9;
		Engine.Step(0.1f);
		var tips = new System.Collections.Generic.HashSet<string>();
		ResultUI r = null;
		// Opening the result 40 times with a seeded generator collects its tips, which must
		// include all of texts 56 to 61.
		for (int i = 0; i < 40; i++)
		{
			GameScene.modeControl.Set("ResultMode");
			Engine.Step(0.1f);
			r = GameScene.Screen("ResultUI").GetComponent<ResultUI>();
			tips.Add(r.tipTxt.text);
		}
		for (int i = 56; i <= 61; i++)
			Assert.Contains(CDataBase.getText(i), tips);
		// A normal stage short of the end shows defeat along with the stage reached and the best
		// stage.
		Assert.True(r.defeat.activeSelf);
		Assert.False(r.congratulation.activeSelf || r.result.activeSelf);
		Assert.Equal(CDataBase.getText(51) + "7" + CDataBase.getText(52) + "9", r.clearWaveTxt.text + r.clearWave.text + r.maxWaveTxt.text + r.maxWave.text);
		// Home and Escape are ignored in the first second; after Engine.Run(1), Escape returns to
		// the minimap and one ad is requested.
		r.OnHomBtn();
		Input.ReleaseKey(KeyCode.Escape);
		Engine.Step(0.1f);
		Assert.NotNull(GameScene.Screen("ResultUI"));
		Engine.Run(1f);
		Input.ReleaseKey(KeyCode.Escape);
		Engine.Step(0.1f);
		Assert.NotNull(GameScene.Screen("MiniMapUI"));
		Assert.Equal(1, CADManager.instance.requestCount);

		// Stage 120 still counts as defeat, while 301 means all 300 stages are cleared, so
		// congratulation shows with 300 for both numbers.
		CCommon.curStage = 120;
		GameScene.modeControl.Set("ResultMode");
		Engine.Step(0.1f);
		Assert.True(GameScene.Screen("ResultUI").GetComponent<ResultUI>().defeat.activeSelf);
		CCommon.curStage = 301;
		GameScene.modeControl.Set("ResultMode");
		Engine.Step(0.1f);
		r = GameScene.Screen("ResultUI").GetComponent<ResultUI>();
		Assert.True(r.congratulation.activeSelf);
		Assert.False(r.defeat.activeSelf);
		Assert.Equal(CDataBase.getText(122) + "300300", r.clearWaveTxt.text + r.clearWave.text + r.maxWave.text);
		// Try again is gated by the same second, then restarts GameMode and adds a second ad
		// request.
		r.OnTryAgainBtn();
		Assert.Null(GameScene.Screen("GameUI"));
		Engine.Run(1f);
		r.OnTryAgainBtn();
		Assert.NotNull(GameScene.Screen("GameUI"));
		Assert.Equal(2, CADManager.instance.requestCount);
	}

	[Fact]
	public void EndlessResultSubmitsTheBestScoreAndPaysOneShareTicketPer180Minutes()
	{
		GameScene.Build();
		CCommon.isDungeonMode = true;
		CCommon.curStage = 12;
		CCommon.curGem = 0;
		CCommon.dungeonScore = 500;
		CCommon.maxDungeonScore = 300;
		// A last share 181 minutes ago lies outside the 180-minute window, so a ticket is due.
		CCommon.lastShareTicketTime = System.DateTime.Now.AddMinutes(-181).Ticks;
		UM_ShareUtility.lastMessage = null;
		Engine.Step(0.1f);
		GameScene.modeControl.Set("ResultMode");
		Engine.Step(0.1f);

		ResultUI r = GameScene.Screen("ResultUI").GetComponent<ResultUI>();
		Assert.True(r.result.activeSelf);
		Assert.False(r.defeat.activeSelf || r.congratulation.activeSelf);
		// Score 500 beats the best of 300, so both labels read 500, and 500 is submitted as the
		// player's all-time score.
		Assert.Equal("500500", r.clearWave.text + r.maxWave.text);
		Assert.Equal(500, SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(CLBnAM.leaderboardId).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score);
		Assert.True(r.shareTipObj.activeSelf);
		// Share is ignored in the first second; after that, two presses send a message with the
		// stage and pay only one gem, because the first share stamps a fresh time.
		r.OnShareBtn();
		Assert.Null(UM_ShareUtility.lastMessage);
		Engine.Run(1f);
		r.OnShareBtn();
		r.OnShareBtn();
		Assert.Contains("12", UM_ShareUtility.lastMessage);
		Assert.Equal(1, CCommon.curGem);
		Assert.False(r.shareTipObj.activeSelf);

		// 179 minutes is inside the window, so no tip and no gem; the best stays 500 over the new
		// 200.
		CCommon.dungeonScore = 200;
		CCommon.lastShareTicketTime = System.DateTime.Now.AddMinutes(-179).Ticks;
		GameScene.modeControl.Set("ResultMode");
		Engine.Run(1.1f);
		r = GameScene.Screen("ResultUI").GetComponent<ResultUI>();
		Assert.Equal("200500", r.clearWave.text + r.maxWave.text);
		Assert.False(r.shareTipObj.activeSelf);
		r.OnShareBtn();
		Assert.Equal(1, CCommon.curGem);
		// Home from an endless result goes to the lobby, not the minimap.
		r.OnHomBtn();
		Engine.Step(0.1f);
		Assert.NotNull(GameScene.Screen("DungeonLobbyUI"));
	}

	[Fact]
	public void LobbyButtonsReachTheirScreensAndEscapeClosesTheShopFirst()
	{
		GameScene.Build();
		CCommon.curGem = 7;
		CCommon.isDungeonMode = false;
		Engine.Step(0.1f);
		GameScene.modeControl.Set("DungeonLobbyMode");
		Engine.Step(0.1f);

		CDungeonLobbyUI ui = GameScene.Screen("DungeonLobbyUI").GetComponent<CDungeonLobbyUI>();
		// The ranking and achievement buttons follow the connection state and change on the next
		// frame.
		Assert.False(ui.rankingBtn.isEnabled || ui.achieveBtn.isEnabled);
		GooglePlayConnection.state = GPConnectionState.STATE_CONNECTED;
		Engine.Step(0.1f);
		Assert.True(ui.rankingBtn.isEnabled && ui.achieveBtn.isEnabled);
		GooglePlayManager gp = SA_Singleton<GooglePlayManager>.instance;
		gp.SubmitScore(CLBnAM.leaderboardId, "p2", "Kim", 1200);
		ui.OnWeeklyRankTabBtn();
		Assert.NotNull(GameObject.Find("UI Root/Camera/DungeonLobbyUI(Clone)/gridWeek/rankingItem_1"));
		ui.OnRankBtn();
		ui.OnAchieveBtn();
		Assert.Equal((1, 1), (gp.leaderBoardsShown, gp.achievementsShown));
		ui.OnShopPopBtn();
		string pop = "UI Root/Camera/DungeonLobbyUI(Clone)/ShopPop(Clone)";
		Assert.Equal("7", GameObject.Find(pop).GetComponent<CShopPop>().gemTxt.text);
		Assert.True(CCommon.isActiveShopPop);
		// Escape is ignored while the daily quest pop-up flag is set; once it is clear, Escape
		// closes the shop first, and only the next Escape leaves the lobby for the title.
		CCommon.isActiveDailyQuestPop = true;
		Input.ReleaseKey(KeyCode.Escape);
		Engine.Step(0.1f);
		Assert.NotNull(GameObject.Find(pop));
		CCommon.isActiveDailyQuestPop = false;
		Input.ReleaseKey(KeyCode.Escape);
		Engine.Step(0.1f);
		Assert.Null(GameObject.Find(pop));
		Assert.False(CCommon.isActiveShopPop);
		Assert.NotNull(GameScene.Screen("DungeonLobbyUI"));
		Input.ReleaseKey(KeyCode.Escape);
		Engine.Step(0.1f);
		Assert.NotNull(GameScene.Screen("TitleUI"));

		GameScene.modeControl.Set("DungeonLobbyMode");
		Engine.Step(0.1f);
		// Game start from the lobby enters dungeon mode and the game screen.
		GameScene.Screen("DungeonLobbyUI").SendMessage("OnGameStartBtn");
		Engine.Step(0.1f);
		Assert.True(CCommon.isDungeonMode);
		Assert.NotNull(GameScene.Screen("GameUI"));
	}

	[Fact]
	public void ArtifactPopUpShowsTheNameAndIcon()
	{
		GameScene.Build();
		// SetArtifactData fills the label and sprite at once, without a frame.
		CEftGetArtifact a = Engine.Create<CEftGetArtifact>("a");
		Sprite icon = new Sprite();
		a.SetArtifactData("Ring", icon);
		Assert.Equal("Ring", a.artifactName.text);
		Assert.Same(icon, a.icon.sprite2D);
	}
}
