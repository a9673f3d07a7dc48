/*
 * Drives the mode controller, save and restore, stage setup, monster spawning, hiring and skills
 * through the engine harness, then checks the shared static CCommon state. Every test rebuilds the
 * scene with GameScene.Build and advances simulated time with Engine.Step for one frame or
 * Engine.Run for a span, so each assert reads what earlier frames produced. Modes are switched
 * either by SendMessage to the ModeControl object or through GameScene.modeControl.Set. Spawned
 * objects are found by prefab name plus the "(Clone)" suffix that instantiation adds. StartGame is
 * the shared entry that lets the built scene run a frame before entering GameMode.
 */
using UnityEngine;
using Xunit;

public class GameModeTests
{
	/// <summary>
	/// Returns the world position of the spawned copy of prefab n; GameObject.Find yields null when
	/// no such copy exists and the transform access then throws, so callers use it only once the
	/// object must be present.
	/// </summary>
	static Vector3 P(string n)
	{
		return GameObject.Find(n + "(Clone)").transform.position;
	}

	/// <summary>
	/// Counts objects carrying the tag whose name is the clone of prefab n, leaving out same-tagged
	/// objects from other prefabs.
	/// </summary>
	static int N(string tag, string n)
	{
		return System.Array.FindAll(GameObject.FindGameObjectsWithTag(tag), g => g.name == n + "(Clone)").Length;
	}

	/// <summary>
	/// Steps one frame so the scene built by GameScene.Build starts before the mode switch, then
	/// hands back CGameMode.instance for direct calls such as CreatePlayer or UseSkill.
	/// </summary>
	static CGameMode StartGame()
	{
		Engine.Step(0.1f);
		GameScene.modeControl.Set("GameMode");
		return CGameMode.instance;
	}

	[Fact]
	public void ModeControlStartsOnTitleSwitchesModesAndPausesTheGame()
	{
		GameScene.Build();
		Engine.Step(0.1f);
		Assert.NotNull(GameScene.Screen("TitleUI"));
		// No GameMode object exists until a mode switch asks for one.
		Assert.Null(GameObject.Find("GameMode"));

		GameObject mc = GameObject.Find("ModeControl");
		mc.SendMessage("Set", "GameMode");
		Engine.Step(0.1f);
		Assert.Null(GameScene.Screen("TitleUI"));
		Assert.NotNull(GameScene.Screen("GameUI"));
		Assert.Null(GameObject.Find("TitleMode"));

		// Pausing sets the paused flag, stops time with scale 0 and saves progress, which the
		// curStage key in PlayerPrefs shows; resuming restores scale 1.
		mc.SendMessage("OnApplicationPause", true);
		Assert.True(CCommon.isPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(PlayerPrefs.HasKey("curStage"));
		mc.SendMessage("OnApplicationPause", false);
		Assert.Equal(1f, Time.timeScale);

		// Leaving GameMode reports the current stage to the real-time rank, so a stage of 7 set
		// just before the switch shows up as score 7, and the mode object and its screen are torn
		// down.
		CCommon.curStage = 7;
		mc.SendMessage("Set", "MiniMapMode");
		Engine.Step(0.1f);
		Assert.Equal(7, CRealTimeRank.score);
		Assert.Null(GameObject.Find("GameMode"));
		Assert.Null(GameScene.Screen("GameUI"));
		Assert.NotNull(GameScene.Screen("MiniMapUI"));
	}

	[Fact]
	public void StartBringsBackTheSavedGameAndItsWorldMap()
	{
		GameScene.Build();
		// These fields, plus the share time stamped by the result screen's share button, make up
		// the save that the second Build reloads.
		CCommon.curStage = 5;
		CCommon.maxStage = 12;
		CCommon.curGold = 12.5m;
		CCommon.stageStar[11] = 2;
		CCommon.dailyQuestCur[3] = -1;
		CCommon.maxDungeonScore = 700;
		Engine.Step(0.1f);
		GameScene.modeControl.Set("ResultMode");
		Engine.Run(1.1f);
		GameScene.Screen("ResultUI").SendMessage("OnShareBtn");
		long shared = CCommon.lastShareTicketTime;

		// Build(true) rebuilds the scene while keeping saved data, so every field must come back
		// as set; curGem is expected at 1 after the share.
		GameScene.Build(true);
		Engine.Step(0.1f);
		Assert.Equal(new object[] { 5, 12, 12.5m, 1, 2, -1, 700, shared }, new object[] { CCommon.curStage, CCommon.maxStage, CCommon.curGold, CCommon.curGem, CCommon.stageStar[11], CCommon.dailyQuestCur[3], CCommon.maxDungeonScore, CCommon.lastShareTicketTime });
		GameScene.modeControl.Set("MiniMapMode");
		Engine.Step(0.1f);
		Transform m = GameScene.Screen("MiniMapUI").transform;
		// With maxStage 12 the map shows stages 11 to 20: Button_1 is stage 11 with two saved
		// stars, Button_2 is the frontier stage 12, and Button_3 (stage 13) is past maxStage and
		// locked.
		Assert.Equal("star,star,star_bg", string.Join(",", System.Array.ConvertAll(m.FindChild("Button_1").GetComponent<CWaveBtn>().star, x => x.spriteName)));
		Assert.Equal("12", m.FindChild("Button_2").GetComponent<CWaveBtn>().waveNum.GetComponent<UILabel>().text);
		Assert.True(m.FindChild("Button_3").GetComponent<CWaveBtn>().lockImg.activeSelf);
	}

	[Fact]
	public void WaveButtonStartsTheStageWithItsBaseGateTowersCameraAndGold()
	{
		GameScene.Build();
		CCommon.maxStage = 60;
		CCommon.difficulty = enumDifficulty.normal;
		CCommon.upgrade[2].level = 3;
		CCommon.unitList[0].coolTime = CCommon.skill[0].coolTime = 5f;
		CCommon.curMeat = 0;
		Camera.main.transform.position = new Vector3(3f, 0f, -10f);
		Engine.Step(0.1f);
		GameObject mc = GameObject.Find("ModeControl");
		mc.SendMessage("Set", "MiniMapMode");
		Engine.Step(0.1f);
		// maxStage 60 puts the map on stages 51 to 60, so Button_3 picks stage 53.
		GameObject.Find("UI Root/Camera/MiniMapUI(Clone)/Button_3").SendMessage("OnWaveBtn");
		Engine.Run(0.2f);

		Assert.Equal(53, CCommon.curStage);
		Assert.Equal(new Vector3(-6f, 1.63f, 0f), P("GemStone"));
		Assert.Equal(18f, P("SummonGate").x);
		Assert.Equal(-3f, P("PlayerTowerCannon").x);
		Assert.Equal(15f, P("MonsterTowerArcher").x);
		Assert.Equal(6f, P("NeutralTowerArcher").x);
		Assert.NotNull(GameObject.Find("bg_area_3(Clone)"));
		// The stage also sets the field range to 12 and moves the camera back from x 3 to x 0.
		Assert.Equal(12f, CCommon.stageRange);
		Assert.Equal(0f, Camera.main.transform.position.x);
		// Starting a stage clears the cooldowns set to 5 and refills meat from 0 to 10.
		Assert.Equal(0f, CCommon.unitList[0].coolTime);
		Assert.Equal(0f, CCommon.skill[0].coolTime);
		Assert.Equal(10, CCommon.curMeat);
		Assert.Equal(298, GameObject.Find("Panel_minimap").GetComponent<CGameMiniMap>().screenObject.width);
		Assert.Equal(56.16m, CCommon.goldDrop);

		// The goldDrop assert runs right after the click with no frame stepped, so the value for
		// hard on Button_10 is computed inside the button handler.
		CCommon.difficulty = enumDifficulty.hard;
		mc.SendMessage("Set", "MiniMapMode");
		Engine.Step(0.1f);
		GameObject.Find("UI Root/Camera/MiniMapUI(Clone)/Button_10").SendMessage("OnWaveBtn");
		Assert.Equal(126.88m, CCommon.goldDrop);
	}

	[Fact]
	public void MonstersSpawnAtTheGateAfterAJitteredDelayUpToTheCap()
	{
		GameScene.Build();
		// Seeding the generator makes the jittered spawn delays repeatable.
		UnityEngine.Random.InitState(5);
		StartGame();
		var t = new System.Collections.Generic.List<float>();
		float now = 0f;
		// Steps in 1/30 s frames and records the time each new monster is counted, stopping after
		// five spawns or 30 s.
		while (t.Count < 5 && now < 30f)
		{
			Engine.Step(1 / 30f);
			now += 1 / 30f;
			if (CCommon.curMonsterCnt > t.Count)
			{
				t.Add(now);
				if (t.Count == 1)
					Assert.Equal(10f, P("N_slime_blue").x);
			}
		}
		// The first spawn comes about 3 s in and each later gap lies between 2.38 and 3.64 s; the
		// spread check shows the delay varies instead of being fixed.
		Assert.InRange(t[0], 2.95f, 3.05f);
		float lo = 9f, hi = 0f;
		for (int i = 1; i < 5; i++)
		{
			float d = t[i] - t[i - 1];
			Assert.InRange(d, 2.38f, 3.64f);
			lo = Mathf.Min(lo, d);
			hi = Mathf.Max(hi, d);
		}
		Assert.True(hi - lo > 0.1f);
		Assert.NotNull(GameObject.Find("N_slime_blue(Clone)/shadow(Clone)"));

		// Raising the cap to 6 mid-game and running 12 s stops spawning at exactly six.
		CCommon.curStageData.maxMonster = 6;
		Engine.Run(12f);
		Assert.Equal(6, CCommon.curMonsterCnt);
	}

	[Fact]
	public void BossComes3sIntoABossWaveAndVampiresOnlyOnNormalAndHard()
	{
		GameScene.Build();
		UnityEngine.Random.InitState(3);
		foreach (string n in new[] { "Vampire", "Vampire_Captain", "Vampire_Hunter", "B_Witch_Blue", "B_Witch_Dark" })
			Resources.Add("Prefabs/EnemyGroup/VampireClan/" + n, new GameObject(n) { tag = n[0] == 'B' ? "W" : "V" });
		CCommon.curStage = 10;
		StartGame();
		// Stage 10 is a boss wave: at 2.9 s there is no boss yet, and by 3.1 s it stands at the
		// gate x of 10 with its first child scaled by 2.
		Engine.Run(2.9f);
		Assert.Null(GameObject.Find("boss_giant_slime(Clone)"));
		Engine.Run(0.2f);
		GameObject b = GameObject.Find("boss_giant_slime(Clone)");
		Assert.Equal(10f, b.transform.position.x);
		Assert.Equal(2f, b.transform.GetChild(0).localScale.x);

		// A near-zero delay and a huge cap let each 3 s run spawn plenty; counts are cumulative
		// because nothing is cleared between the loops.
		CCommon.curStageData.monsterCreateDelay = 0.001f;
		CCommon.curStageData.maxMonster = 999;
		int[] v = new int[3], w = new int[3];
		for (int d = 0; d < 3; d++)
		{
			CCommon.difficulty = (enumDifficulty)d;
			Engine.Run(3f);
			v[d] = GameObject.FindGameObjectsWithTag("V").Length;
			w[d] = GameObject.FindGameObjectsWithTag("W").Length;
		}
		// Difficulty 0 spawns neither kind and 1 spawns no witches; 1 and 2 each add 9 to 27 of
		// the V kind, and witches appear only on 2.
		Assert.Equal(0, v[0] + w[0] + w[1]);
		Assert.InRange(v[1], 9, 27);
		Assert.InRange(v[2] - v[1], 9, 27);
		Assert.InRange(w[2], 9, 27);
	}

	[Fact]
	public void HiringTakesMeatUnlessShortOrCountingDownAndMeatRefills()
	{
		GameScene.Build();
		// Registers the cannon prefab so unit 6 can be hired.
		GameScene.Prefab<CPlayer>("Prefabs/Player/Player_Cannon");
		CGameMode gm = StartGame();
		Engine.Step(0.1f);
		// Hiring unit 0 costs 2 of the 10 meat, counts toward daily quest 3 and places a knight at
		// the base's x of -6.
		gm.CreatePlayer(0);
		Assert.Equal(8, CCommon.curMeat);
		Assert.Equal(1, CCommon.dailyQuestCur[3]);
		Assert.Equal(-6f, P("Player_Knight").x);
		// Meat climbs back one per tick to 10 and stops there.
		Engine.Step(0.1f);
		Assert.Equal(1, N("Player", "Player_Knight"));
		Assert.Equal(100m, GameObject.Find("Player_Knight(Clone)").GetComponent<CPlayer>().hp);
		Assert.Equal(9, CCommon.curMeat);
		Engine.Run(1.1f);
		Assert.Equal(10, CCommon.curMeat);
		Engine.Run(1.1f);
		Assert.Equal(10, CCommon.curMeat);

		// Unit 6 is the cannon and costs 8, leaving 2; its shadow is scaled 1.5.
		gm.CreatePlayer(6);
		Assert.Equal(2, CCommon.curMeat);
		Assert.Equal(1.5f, GameObject.Find("Player_Cannon(Clone)/shadow(Clone)").transform.localScale.x);

		// With 1 meat the knight is not hired and no meat is taken.
		CCommon.curMeat = 1;
		gm.CreatePlayer(0);
		Assert.Equal(1, CCommon.curMeat);

		CCommon.curMeat = 10;
		// A doublechance artifact at 100 makes this hire produce two knights, taking the count
		// from one to three.
		CCommon.artifacts["doublechance"] = 100f;
		gm.CreatePlayer(0);
		Engine.Step(0.01f);
		Assert.Equal(3, N("Player", "Player_Knight"));

		// After SetEndWave the end-of-wave countdown blocks hiring, so meat stays at 10.
		gm.SetEndWave();
		CCommon.curMeat = 10;
		gm.CreatePlayer(0);
		Assert.Equal(10, CCommon.curMeat);
	}

	[Fact]
	public void SkillsHitEveryMonsterButTheGateFreezeSpawningAndStartTheirCooldown()
	{
		GameScene.Build();
		UnityEngine.Random.InitState(1);
		GameScene.Monster<CMonster>("Prefabs/EnemyGroup/1/N_slime_blue", 1000, 4);
		CGameMode gm = StartGame();
		CBossLich lich = GameScene.Building<CBossLich>("Lich", "Monster");
		lich.hp = 1000;
		Object.Instantiate(lich);
		Engine.Run(3.1f);
		CMonster m = GameObject.Find("N_slime_blue(Clone)").GetComponent<CMonster>();
		// Four meteor casts in a row take 200 hp off the slime in total, and the meteor cooldown
		// then reads 10.
		for (int i = 0; i < 4; i++)
			gm.UseSkill(enumSkillType.ST_METEOR);
		Assert.Equal(800m, m.hp);
		Assert.Equal(10f, CCommon.skill[0].coolTime);
		Engine.Step(0.01f);
		// The gate survives the meteors, since skills skip it.
		Assert.NotNull(GameObject.Find("SummonGate(Clone)"));

		// Icefield takes 20 more (800 to 780) and freezes the field: the slime's x holds for 2.9 s
		// and moves by 3.9 s, and spawning stays at one monster until the freeze ends.
		gm.UseSkill(enumSkillType.ST_ICEFIELD);
		Assert.Equal(780m, m.hp);
		Assert.Equal(15f, CCommon.skill[1].coolTime);
		CCommon.curStageData.monsterCreateDelay = 0.1f;
		float x = m.transform.position.x;
		Engine.Run(2.9f);
		Assert.Equal(x, m.transform.position.x);
		Engine.Run(1f);
		Assert.True(m.transform.position.x < x);
		Assert.Equal(1, CCommon.curMonsterCnt);
		Engine.Run(0.3f);
		Assert.True(CCommon.curMonsterCnt > 1);

		// Tornado takes 30 more (780 to 750); a slime spawned after the icefield sits at 970, a
		// full 1000 minus only the tornado's 30, which shows the skill hits every monster.
		gm.UseSkill(enumSkillType.ST_TORNADO);
		Assert.Equal(750m, m.hp);
		Assert.Equal(12f, CCommon.skill[2].coolTime);
		Assert.NotEmpty(System.Array.FindAll(GameObject.FindGameObjectsWithTag("Monster"), g => g.name[0] == 'N' && g.GetComponent<CMonster>().hp == 970m));
		x = m.transform.position.x;
		Engine.Run(1.9f);
		Assert.Equal(x, m.transform.position.x);
		Engine.Run(0.2f);
		Assert.True(m.transform.position.x < x);
		// Daily quest 2 counts the six casts.
		Assert.Equal(6, CCommon.dailyQuestCur[2]);
	}
}
