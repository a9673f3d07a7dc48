/*
 * Holds the game's shared state as static fields that every mode and screen reads and writes, and
 * stores part of it in PlayerPrefs. Save writes the current and best stage, gold, gems, daily
 * quests, stage stars and best dungeon score. Load reads the same keys back, plus the share-ticket
 * time, which Save never writes. Gold is a decimal, so it goes through a string, because
 * PlayerPrefs holds only ints, floats and strings.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game-wide state shared by every mode and screen.
/// </summary>
public static class CCommon
{
	//Stage
	public static int curStage = 1;
	public static int maxStage = 1;
	public static CStageData curStageData = new CStageData();
	/// <summary>
	/// Indexed by stage number with no offset, so the 301 slots cover stages 1 to 300 and slot 0 is
	/// never rated; a curStage above 300 would throw in SetStageStar.
	/// </summary>
	public static int[] stageStar = new int[301];
	public static float stageRange;
	public static float gameTime;
	public static int playCnt;

	//Option
	public static enumDifficulty difficulty = enumDifficulty.easy;
	public static enumLanguage language = enumLanguage.kr;
	public static bool isDungeonMode;
	public static bool isDoubleSpeed;
	public static bool isPaused;
	public static bool isFree;
	public static bool isActiveShopPop;
	public static bool isActiveDailyQuestPop;

	//Wealth
	public static decimal curGold;
	public static int curGem;
	public static decimal goldDrop;
	public static long lastShareTicketTime;
	public static Dictionary<string, float> artifacts = new Dictionary<string, float>();

	//Meat
	public static int curMeat;
	public static int maxMeat = 10;
	public static float foodTime;
	public static float maxFoodTime = 1f;

	//Battle
	public static int curMonsterCnt;
	public static float playerMaxX;
	public static float frozenTimeForMonsterCreate;
	public static int dungeonScore;
	public static int maxDungeonScore;

	/// <summary>
	/// Arguments in order: class, damage, defense, hp, speed, push factor and food (meat) cost; for
	/// example, a knight costs 2 meat and a cannon costs 8.
	/// </summary>
	public static List<CUnitInfo> unitList = new List<CUnitInfo>
	{
		new CUnitInfo(enumUnitClass.knight, 10, 5, 100, 1f, 0.1f, 2),
		new CUnitInfo(enumUnitClass.archer, 8, 2, 60, 0.8f, 0.05f, 3),
		new CUnitInfo(enumUnitClass.defender, 5, 15, 200, 0.6f, 0.05f, 4),
		new CUnitInfo(enumUnitClass.dealer, 20, 3, 80, 1.2f, 0.1f, 4),
		new CUnitInfo(enumUnitClass.healer, 4, 2, 70, 0.8f, 0.05f, 5),
		new CUnitInfo(enumUnitClass.spearman, 14, 6, 110, 1f, 0.2f, 4),
		new CUnitInfo(enumUnitClass.cannon, 30, 4, 90, 0.5f, 0.3f, 8),
		new CUnitInfo(enumUnitClass.mage, 25, 2, 70, 0.8f, 0.1f, 6),
	};

	public static CSkillData[] skill = new CSkillData[]
	{
		new CSkillData { value = 50, coolTimeMax = 10f },
		new CSkillData { value = 20, coolTimeMax = 15f },
		new CSkillData { value = 30, coolTimeMax = 12f },
	};

	public static CUpgradeData[] upgrade = new CUpgradeData[]
	{
		new CUpgradeData(), new CUpgradeData(), new CUpgradeData(), new CUpgradeData(),
	};

	//Achievement
	public static int[] ar_createUnit = new int[8];
	public static int ar_killMonster;
	public static int ar_killBoss;

	// 0 clear a wave, 1 finish a dungeon run, 2 use a skill, 3 hire, 4 kill; -1 = reward taken
	public static int[] dailyQuestCur = new int[5];

	public static void Save()
	{
		PlayerPrefs.SetInt("curStage", curStage);
		PlayerPrefs.SetInt("maxStage", maxStage);
		PlayerPrefs.SetString("curGold", curGold.ToString());
		PlayerPrefs.SetInt("curGem", curGem);
		for (int i = 0; i < dailyQuestCur.Length; i++)
			PlayerPrefs.SetInt("dailyQuest" + i, dailyQuestCur[i]);
		// Stored as one comma-separated string of all 301 numbers, for example "0,3,2,0,…"; Load
		// splits it back, and the array it builds replaces the current one at whatever length was
		// saved.
		PlayerPrefs.SetString("stageStar", string.Join(",", stageStar));
		PlayerPrefs.SetInt("maxDungeonScore", maxDungeonScore);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reads back what Save and the share ticket wrote; a missing key keeps the current value.
	/// </summary>
	public static void Load()
	{
		// GetInt is given the current value as its default, so a missing key leaves the field
		// unchanged; the HasKey checks below do the same for string keys.
		curStage = PlayerPrefs.GetInt("curStage", curStage);
		maxStage = PlayerPrefs.GetInt("maxStage", maxStage);
		if (PlayerPrefs.HasKey("curGold"))
			curGold = decimal.Parse(PlayerPrefs.GetString("curGold"));
		curGem = PlayerPrefs.GetInt("curGem", curGem);
		for (int i = 0; i < dailyQuestCur.Length; i++)
			dailyQuestCur[i] = PlayerPrefs.GetInt("dailyQuest" + i, dailyQuestCur[i]);
		if (PlayerPrefs.HasKey("stageStar"))
			stageStar = System.Array.ConvertAll(PlayerPrefs.GetString("stageStar").Split(','), int.Parse);
		maxDungeonScore = PlayerPrefs.GetInt("maxDungeonScore", maxDungeonScore);
		if (PlayerPrefs.HasKey("sharetime"))
			lastShareTicketTime = long.Parse(PlayerPrefs.GetString("sharetime"));
	}

	public static Font SetFont()
	{
		if (language == enumLanguage.kr)
			return (Font)Resources.Load("Font/kr", typeof(Font));
		return (Font)Resources.Load("Font/en", typeof(Font));
	}

	public static void IncDailyQuest(int idx)
	{
		// A quest whose reward has been taken holds -1, which this check leaves alone, so it never
		// starts counting again.
		if (dailyQuestCur[idx] >= 0)
			dailyQuestCur[idx]++;
	}

	/// <summary>
	/// Keeps the best star rating of the current stage.
	/// </summary>
	public static void SetStageStar(int star)
	{
		// For example, stageStar[3] = 2: a new rating of 1 leaves it at 2, and a rating of 3
		// raises it to 3.
		if (stageStar[curStage] < star)
			stageStar[curStage] = star;
	}

	public static float GetArtifactValue(string key)
	{
		float value;
		// A missing key leaves value at 0, so an artifact the player does not own counts as 0.
		artifacts.TryGetValue(key, out value);
		return value;
	}
}
