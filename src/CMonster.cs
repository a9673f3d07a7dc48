using UnityEngine;

/// <summary>
/// The shared base for enemy units. Start sets the Monster/Player tags and the stage's monster
/// level before base.Start runs. After base.Start, it multiplies damage, defense and hp by a
/// difficulty factor and records maxHp. SetDamage adds death handling: a sound, a gold or gem drop,
/// counter and quest updates, and dungeon scoring. Update keeps the unit from going past stageRange
/// + 12 on the right.
/// </summary>
public class CMonster : CUnit
{
	bool isTreasure = false;
	
	public CMonster()
	{

	}

	// Use this for initialization
	protected override void Start()
	{
		gameObject.tag = "Monster";
		enemyTag = "Player";
		enemyBulletTag = "PlayerBullet";

		// Set before base.Start so the base initialisation sees the stage's monster level.
		level = CCommon.curStageData.monsterLevel;

		ourTag = "Monster";

		base.Start();

		decimal difficultyWeight = 1.0m;
		// Difficulties other than normal and hard keep a factor of 1; normal doubles and hard
		// quadruples, e.g. 100 hp becomes 400 on hard.
		if (CCommon.difficulty == enumDifficulty.normal)
			difficultyWeight = 2.0m;
		if (CCommon.difficulty == enumDifficulty.hard)
			difficultyWeight = 4.0m;
		damage *= difficultyWeight;
		defense *= difficultyWeight;
		hp *= difficultyWeight;

		// Captured after scaling, so a fresh monster's hp/maxHp ratio is 1.
		maxHp = hp;

		direction = -1;
	}

	/// <summary>
	/// Once set, the death branch below uses the treasure drop table instead of normal gold.
	/// </summary>
	void SetTreasure()
	{
		isTreasure = true;
	}

	public override void SetDamage(CDamageData damageData)
	{
		// Dead monsters ignore further hits, so drops, counters and score run at most once per
		// monster.
		if (hp <= 0)
			return;

		base.SetDamage(damageData);

		if (hp <= 0)
		{
			CSoundManager.instance.Create(enumSound.dieMonster, transform.position, 0.5f);
			
			if (isTreasure)
			{
				// Treasure monsters drop a gem about 9% of the time, otherwise ten times the
				// normal gold.
				if (Random.value <= 0.09f)
					CItemManager.instance.CreateGem(transform.position);
				else
					CItemManager.instance.CreateGold(transform.position, CCommon.goldDrop * 10);
			}
			else
				CItemManager.instance.CreateGold(transform.position, CCommon.goldDrop);

			CCommon.curMonsterCnt--;
			CCommon.IncDailyQuest(4);

			if (CCommon.isDungeonMode)
			{
				// Both factors are truncated to int before multiplying, e.g. level 3 and multi 2
				// add 6 points.
				CCommon.dungeonScore += (int)level * (int)multi;
				Debug.Log("CCommon.dungeonScore = " + CCommon.dungeonScore);
			}
		}
	}

	protected override bool CheckEndOfLine()
	{
		// A monster counts as past the end of the line once it is left of x = -10.
		return (position.x < -10);
	}

	public override void Update()
	{
		base.Update();

		if (position.x > CCommon.stageRange + 12)
			position.x = CCommon.stageRange + 12;
	}
}
