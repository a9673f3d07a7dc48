/// <summary>
/// Enums and plain data classes shared by the whole game: skill, unit, effect, sound and UI ids,
/// plus stage, unit, skill and upgrade records.
/// </summary>
public enum enumSkillType
{
	ST_NONE = 0,
	ST_METEOR = 1,
	ST_ICEFIELD = 2,
	ST_TORNADO = 3,
}

public enum enumDifficulty
{
	easy = 0,
	normal = 1,
	hard = 2,
}

public enum enumLanguage
{
	/// <summary>
	/// The order matters: kr is 0 and en is 1, the column indexes of CDataBase's text table.
	/// </summary>
	kr,
	en,
}

/// <summary>
/// CLBnAM sends a member's name as the Google Play achievement id, so renaming a member changes the
/// id that is sent.
/// </summary>
public enum enumAchievement
{
	Clear1World,
	Clear2World,
	Clear3World,
	Clear4World,
	Clear5World,
	Clear6World,
	Clear7World,
	Clear8World,
	Clear9World,
	Clear10World,
	Clear11World,
	Clear12World,
	HireKnight10000,
	HireArcher10000,
	HireDefender10000,
	HireDealer10000,
	HireHealer10000,
	HireSpearman10000,
	HireCannon10000,
	KillMonster10000,
	KillBoss2000,
}

public enum enumEffect
{
	/// <summary>
	/// The names are part of prefab paths: CEffectManager loads "effect/eftPrefab_" plus the name,
	/// as CSoundManager does with "Sound/sfxPrefab_".
	/// </summary>
	boom,
	criticalhit,
	curse,
	destroyBuilding,
	spear,
}

public enum enumSound
{
	dieMonster,
}

public enum RewardType
{
	gem,
	gold,
}

public enum GetRewardBtnState
{
	Yet,
	Get,
	Done,
}

public enum UiMode
{
	UM_GAME,
	UM_RESULT,
	UM_MINIMAP,
	UM_DUNGEONLOBBY,
	UM_TITLE,
}

/// <summary>
/// Unit classes; the values are the prefab indexes of CGameMode.Start.
/// </summary>
public enum enumUnitClass
{
	knight = 0,
	archer = 1,
	defender = 2,
	dealer = 3,
	healer = 4,
	spearman = 6,
	cannon = 8,
	mage = 9,
}

public class CDamageData
{
	public decimal damage;
	public decimal level;
	public float direction;
}

public class CStageData
{
	public int maxMonster;
	public float monsterCreateDelay;
	public int monsterLevel;
	public int monsterGroup;

	// Tower slots: type 0 none, 1 archer, 2 cannon.
	public int[] monsterObjectType = new int[2];
	/// <summary>
	/// CDataBase.GetStageData fills only slot 0 of each pair; slot 1 keeps type 0 and position 0.
	/// </summary>
	public float[] monsterObjectX = new float[2];
	public int[] playerObjectType = new int[2];
	public float[] playerObjectX = new float[2];
	public int[] neuObjectType = new int[2];
	public float[] neuObjectX = new float[2];

	public float stageSize = 1f;
	public string bossPrefabName = "";
	public string bgPrefabName = "";
}

/// <summary>
/// One slot of the hire roster.
/// </summary>
public class CUnitInfo
{
	public enumUnitClass unitClass;
	public decimal level;
	public decimal damage;
	public decimal defense;
	public decimal hp;
	public float speed;
	public float pushFactor;
	public int food;
	public float coolTime;

	/// <summary>
	/// Every unit starts at level 1, and coolTime starts at 0.
	/// </summary>
	public CUnitInfo(enumUnitClass _unitClass, decimal _damage, decimal _defense, decimal _hp, float _speed, float _pushFactor, int _food)
	{
		unitClass = _unitClass;
		level = 1;
		damage = _damage;
		defense = _defense;
		hp = _hp;
		speed = _speed;
		pushFactor = _pushFactor;
		food = _food;
	}
}

public class CSkillData
{
	public int level = 1;
	public decimal value;
	public float coolTime;
	public float coolTimeMax;
}

public class CUpgradeData
{
	public int level;
}
