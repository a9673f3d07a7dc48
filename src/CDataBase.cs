/*
 * Builds a stage's settings from a table with one row per world and looks up game texts in the
 * current language. A stage's number decides its world, its monster count and spawn delay, its
 * tower types and places, and whether it has a boss.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stage and text tables.
/// </summary>
public static class CDataBase
{
	/// <summary>
	/// Indexed by world, 0 to 11, and used only on each world's tenth stage.
	/// </summary>
	static readonly string[] bossName = {
		"boss_giant_slime", "boss_giant_slime2", "boss_beast_master", "boss_beast_master2",
		"boss_lich", "boss_lich2", "boss_lizardman", "boss_lizardman2",
		"boss_darkarmor", "boss_darkarmor2", "boss_orcking", "boss_orcking2" };

	// One row per world: monster group, background, stage size, player / monster / neutral tower type.
	static readonly object[,] world = {
		{ 1, "bg_area_1", 1f, 0, 0, 0 },
		{ 2, "bg_area_1", 1f, 1, 0, 0 },
		{ 3, "bg_area_2", 1.25f, 0, 1, 0 },
		{ 4, "bg_area_2", 1.25f, 0, 0, 1 },
		{ 5, "bg_area_3", 1.5f, 1, 1, 0 },
		{ 6, "bg_area_3", 1.5f, 2, 1, 1 },
		{ 7, "bg_area_5", 1.5f, 1, 2, 2 },
		{ 8, "bg_area_5", 1.75f, 2, 2, 1 },
		{ 9, "bg_area_1", 1.75f, 1, 1, 2 },
		{ 5, "bg_area_2", 2f, 2, 2, 2 },
		{ 7, "bg_area_3", 2f, 1, 2, 1 },
		{ 9, "bg_area_5", 2f, 2, 1, 2 },
	};

	/// <summary>
	/// Each entry holds one text per enumLanguage value (kr at 0, en at 1); an id missing from the
	/// table throws KeyNotFoundException in getText.
	/// </summary>
	static readonly Dictionary<int, string[]> text = new Dictionary<int, string[]>
	{
		{ 5, new string[] { "리더보드", "Leaderboard" } },
		{ 6, new string[] { "내 기록", "My Record" } },
		{ 7, new string[] { "순위", "Rank" } },
		{ 8, new string[] { "점수", "Score" } },
		{ 9, new string[] { "주간", "Weekly" } },
		{ 10, new string[] { "전체", "All Time" } },
		{ 11, new string[] { "게임 시작", "Start" } },
		{ 45, new string[] { "다시 하기", "Retry" } },
		{ 51, new string[] { "도달한 웨이브", "Wave Reached" } },
		{ 52, new string[] { "최고 웨이브", "Best Wave" } },
		{ 56, new string[] { "고기가 모이면 유닛을 고용하세요.", "Hire units when the meat is ready." } },
		{ 57, new string[] { "스킬로 몰려오는 몬스터를 막으세요.", "Use skills to stop a crowd of monsters." } },
		{ 58, new string[] { "얼음 필드는 몬스터 소환도 멈춥니다.", "The ice field also stops monsters from spawning." } },
		{ 59, new string[] { "90초 안에 클리어하면 별 3개를 얻습니다.", "Clear a wave within 90 seconds for three stars." } },
		{ 60, new string[] { "중립 타워를 먼저 차지하세요.", "Capture the neutral tower first." } },
		{ 61, new string[] { "업그레이드로 기지를 튼튼하게 하세요.", "Upgrade the base to make it last longer." } },
		{ 120, new string[] { "홈", "Home" } },
		{ 121, new string[] { "최고 점수", "Best Score" } },
		{ 122, new string[] { "모든 웨이브 클리어", "All Waves Cleared" } },
	};

	/// <summary>
	/// Twelve worlds of ten stages; the tenth stage of a world is its boss wave. Stages past 120 keep
	/// the twelfth world.
	/// </summary>
	public static CStageData GetStageData(int stage)
	{
		// World index: stages 1–10 give 0, 11–20 give 1, and every stage from 111 up gives 11. For
		// example, stage 25 gives w = 2, so 14 monsters, a 2.7 s spawn delay, monster group 3,
		// bg_area_2 and size 1.25.
		int w = Mathf.Min((stage - 1) / 10, 11);
		CStageData data = new CStageData();
		data.maxMonster = 10 + 2 * w;
		data.monsterCreateDelay = 3f - 0.15f * w;
		data.monsterLevel = stage;
		data.monsterGroup = (int)world[w, 0];
		data.bgPrefabName = (string)world[w, 1];
		// The casts unbox, so a table cell must hold exactly that type: 1.25f as a float, not a
		// double or int.
		data.stageSize = (float)world[w, 2];

		// The gate lies 16 units per stage size to the right of -6. At size 1, gateX is 10, the
		// monster tower is at 7 and the neutral tower at 2. At size 1.25, gateX is 14, with the
		// towers at 11 and 4.
		float gateX = -6f + 16f * data.stageSize;
		data.playerObjectType[0] = (int)world[w, 3];
		data.playerObjectX[0] = -3f;
		data.monsterObjectType[0] = (int)world[w, 4];
		data.monsterObjectX[0] = gateX - 3f;
		data.neuObjectType[0] = (int)world[w, 5];
		data.neuObjectX[0] = (gateX - 6f) / 2f;

		// For example, stage 10 gives boss_giant_slime and stage 130 gives boss_orcking2; other
		// stages keep an empty bossPrefabName.
		if (stage % 10 == 0)
			data.bossPrefabName = bossName[w];
		return data;
	}

	public static string getText(int id)
	{
		return text[id][(int)CCommon.language];
	}
}
