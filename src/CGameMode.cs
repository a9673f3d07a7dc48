/*
 * Runs one battle scene: it builds each wave, spawns enemies on a timer, spawns player units on
 * request, fires skills, and ends waves or the game. Update drives everything through three
 * timers: doEndGameTime wins over doEndWaveTime, and only when both are idle does the normal or
 * dungeon spawn loop run. A cleared wave flows ClearWave, then DoEndWave (popup), then SetEndWave
 * (popup closed), then waveReadyTime running out in Update_Normal, which raises the stage and
 * calls SetWave. Nearly all match data lives in static CCommon fields shared with the UI and
 * units, and Init must run before the first Update so curStageData and enemyGroup exist.
 */
using UnityEngine;

public class CGameMode : CModeObject  
{
	//Player
	public CUiManager uiManager;
	private Vector3 playerSpawnPos;
	/// <summary>
	/// Prefabs indexed by the unit's unitClass value, not by the slot in CCommon.unitList; Start
	/// fills only indices 0-4, 6, 8 and 9.
	/// </summary>
	private Object[] unitObject = new Object[10];

	//Enemy
	private Vector3 enemySpawnPos;
	/// <summary>
	/// All prefabs in the folder named after curStageData.monsterGroup; CreateMonster picks one at
	/// random for each normal spawn.
	/// </summary>
	private Object[] enemyGroup;
	/// <summary>
	/// Seconds left until the next spawn attempt; it is reset to 3 at every SetWave, so the first
	/// enemy of a wave comes after about three seconds.
	/// </summary>
	private float curMonsterCreateDelay = 3f;
	private Object treasureEnemyObj;
	
	//Skill
	private Object[] skillRes = new Object[4];
	private Object skillIceFieldSnd;

	//Game
	private float waveReadyTime;			//다음 스테이지 준비를 위한 시간 기달려준다
	private float doEndWaveTime;			//아군 성 파괴 체크
	private float doEndGameTime;			//적군 성 파괴 체크
	private bool nextWaveWndPopUp;			//다음 스테이지로 이동하시겠습니까? 표시?

	//Dungeon
	private float dungeonWaveUpTime;
	/// <summary>
	/// Successful spawns left before the dungeon loop forces a boss; it starts at 200 and goes back
	/// to 200 after each boss.
	/// </summary>
	private int dungeonModeBossCnt;

	//PlayerMaxX
	private float heroPosCheckTime;

	//Shadow
	private Object shadowObj;

	//Drag
	private bool isDrag;
	private float startDragX;
	
	
	/// <summary>
	/// Cached by the instance getter after the first successful lookup.
	/// </summary>
	private static CGameMode _instance = null;

	/// <summary>
	/// Lazy lookup: the first call searches the scene for an object named "GameMode" and caches its
	/// component. Later calls reuse the cache. It returns null while no such object exists, and
	/// assigning to the property has no effect.
	/// </summary>
	public static CGameMode instance
    { 
		get
		{
			if(_instance != null)
				return _instance;
			
			GameObject obj = GameObject.Find("GameMode");
			
			if(obj)
			{
				_instance = obj.GetComponent<CGameMode>();				
				return _instance;
			}
			
			return null;			
		}
		
		set
		{
		}
	}

	// Use this for initialization
	void Start() {
		// Shared prefab handles used for every spawn, loaded once here rather than on each
		// CreatePlayer, CreateMonster or UseSkill call.
		unitObject[0] = Resources.Load("Prefabs/Player/Player_Knight");
		unitObject[1] = Resources.Load("Prefabs/Player/Player_Archer");
		unitObject[2] = Resources.Load("Prefabs/Player/Player_Defender");
		unitObject[3] = Resources.Load("Prefabs/Player/Player_Dealer");
		unitObject[4] = Resources.Load("Prefabs/Player/Player_Healer");
		unitObject[6] = Resources.Load("Prefabs/Player/Player_Spearman");
		unitObject[8] = Resources.Load("Prefabs/Player/Player_Cannon");
		unitObject[9] = Resources.Load("Prefabs/Player/Player_Mage");
		
		treasureEnemyObj = Resources.Load("Prefabs/EnemyGroup/chest_trap");		
		shadowObj = Resources.Load("Prefabs/shadow");
		
		skillRes[(int)enumSkillType.ST_METEOR] = Resources.Load("effect/eftPrefab_meteor");
		skillRes[(int)enumSkillType.ST_ICEFIELD] = Resources.Load("effect/eftPrefab_iceFieldFloor");
		skillRes[(int)enumSkillType.ST_TORNADO] = Resources.Load("effect/eftPrefab_tornado");
		skillIceFieldSnd = Resources.Load("Sound/sfxPrefab_skillIceField");
	}
	
	/// <summary>
	/// Starts the skill's cooldown, plays its effect and applies it to every Monster-tagged object
	/// except summon gates. The skill table is indexed by skillType - 1 and skillRes by the enum
	/// value itself. Each target gets the effect through SendMessage with the same CDamageData,
	/// whose level is ten times the skill level.
	/// </summary>
	public void UseSkill(enumSkillType skillType) 
	{
		CCommon.skill[(int)skillType - 1].coolTime = CCommon.skill[(int)skillType - 1].coolTimeMax;
		GameObject go = null;
		GameObject[] targets = GameObject.FindGameObjectsWithTag("Monster");
		
		// Effects appear at the camera's current x and y with z -9, so they stay centred on what
		// the player is looking at.
		Vector3 pos = Camera.main.transform.position;
		pos.z = -9f;
		
		CDamageData damageData = new CDamageData();
		damageData.level       = CCommon.skill[(int)skillType - 1].level * 10;
		damageData.damage      = CCommon.skill[(int)skillType - 1].value;
		
		
        if (skillType == enumSkillType.ST_METEOR ) {
			Debug.Log ("USE METEOR");
            go = (GameObject)Instantiate(skillRes[(int)skillType], pos, Quaternion.identity);
            Destroy(go, 2f);
			
			for ( int i = 0; i < targets.Length; i++) {
				// Summon gates also carry the Monster tag; skipping them keeps skills from hitting
				// the enemy spawn building.
				if (targets[i].name.StartsWith("SummonGate"))
					continue;
				damageData.damage = CCommon.skill[(int)skillType - 1].value;
				targets[i].SendMessage("SetDamage", damageData);
			}
        }
		
        if (skillType == enumSkillType.ST_ICEFIELD ) {
			Debug.Log ("USE ICEFIELD");
			
			for ( int i = 0; i < targets.Length; i++) {
				if (targets[i].name.StartsWith("SummonGate"))
					continue;
				damageData.damage = CCommon.skill[(int)skillType - 1].value;
				targets[i].SendMessage("Frozen", damageData);
			}
			
            go = (GameObject)Instantiate(skillRes[(int)skillType], pos, Quaternion.identity);
            Destroy(go, 3f);
			
            go = (GameObject)Instantiate(skillIceFieldSnd, pos, Quaternion.identity);
            Destroy(go, 1f);
			
			// Blocks CreateMonster for 4 seconds; Update counts this value down.
			CCommon.frozenTimeForMonsterCreate = 4f;
        }
		
        if (skillType == enumSkillType.ST_TORNADO ) {
			Debug.Log ("USE TORNADO");
            go = (GameObject)Instantiate(skillRes[(int)skillType], pos, Quaternion.identity);
            Destroy(go, 2f);
			
			for ( int i = 0; i < targets.Length; i++) {
				if (targets[i].name.StartsWith("SummonGate"))
					continue;				
				damageData.damage = CCommon.skill[(int)skillType - 1].value;
				targets[i].SendMessage ("Tornado", damageData);
			}
        }
		
		// Counts one skill use toward the daily quest.
		CCommon.IncDailyQuest ( 2 );
	}	
	
	/// <summary>
	/// Finds the base and player towers by their clone names among Player-tagged objects and tells
	/// each one to recompute its stats, for example after an upgrade.
	/// </summary>
	public void CalcBaseAndTower ()
	{
		GameObject [] gos = GameObject.FindGameObjectsWithTag ("Player");
		
		for ( int i = 0; i < gos.Length; i++) {
			if ( gos[i].name.Equals ("GemStone(Clone)") || gos[i].name.Equals ("PlayerTowerArcher(Clone)") || gos[i].name.Equals ("PlayerTowerCannon(Clone)")) {
				gos[i].SendMessage ("Recalc");
			}
		}
	}

	/// <summary>
	/// Rebuilds the battlefield for the current stage. It clears all units, bullets and ruins,
	/// places the base, loads or generates the stage data, sets up enemy groups, gold and food,
	/// then places the summon gate and towers. Finally it resets the camera, cooldowns, time scale,
	/// timers, minimap and background. Callers reset curMonsterCnt and the wave timers themselves.
	/// </summary>
	private void SetWave()
	{
		//캐릭터모두 삭제
		DestroyAllPlayer();
		//몬스터 모두 삭제
		DestroyAllMonster();
		//발사체 모두 삭제
		DestroyAllBullet();

		DestroyAllRuins ();

		CItemManager.instance.CalcBuyGoldData ();

		//아군 기지 생성
		playerSpawnPos.x = -6f;
		playerSpawnPos.y = 1.63f;
		playerSpawnPos.z = 0f;
		Object gs = Resources.Load("Prefabs/GemStone");
		Instantiate(gs, playerSpawnPos, Quaternion.identity);

		InitAchievement();
		
		if (CCommon.isDungeonMode)
		{
			// Dungeon mode makes its own stage data: 40 enemies at level 50 every 0.5 s from group
			// 1, no towers, no boss and a random background. Update_Dungeon then raises these
			// values over time.
			CCommon.curStageData = new CStageData();
			CCommon.curStageData.maxMonster = 40;
			CCommon.curStageData.monsterCreateDelay = 0.5f;
			CCommon.curStageData.monsterLevel = 50;		
			CCommon.curStageData.monsterGroup = 1;
			
			CCommon.curStageData.monsterObjectType[0] = 0;
			CCommon.curStageData.monsterObjectType[1] = 0;
	
			CCommon.curStageData.playerObjectType[0] = 0;
			CCommon.curStageData.playerObjectType[1] = 0;
	
			CCommon.curStageData.neuObjectType[0] = 0;
			CCommon.curStageData.neuObjectType[1] = 0;
	
			CCommon.curStageData.stageSize = 1f;
			CCommon.curStageData.bossPrefabName = string.Empty;
		
			string[] bgs = new string[] {"bg_area_1", "bg_area_2", "bg_area_3", "bg_area_5" };
		
			CCommon.curStageData.bgPrefabName =  bgs[Random.Range(0, bgs.Length )];
		
		
			// The dungeon always restarts at stage 1 with zero score, so Retry in dungeon mode is
			// a full restart.
			CCommon.curStage = 1;
			CCommon.dungeonScore = 0;
			
			dungeonWaveUpTime = 15f;
			dungeonModeBossCnt = 200;
		}
		else
		{
			//현재 스테이지 정보를 가져와 적군 상성 셋팅한다
			CCommon.curStageData = CDataBase.GetStageData(CCommon.curStage);
		}

		// A boss stage clears enemyGroup and spawns the boss after 3 seconds. If monsterGroup is
		// also above zero, the next step loads the group again.
		if (CCommon.curStageData.bossPrefabName.Length > 0)
		{
			enemyGroup = null;
			Invoke ("CreateBoss", 3f);
		}
		
		
		if (CCommon.curStageData.monsterGroup > 0)
		{
			enemyGroup = Resources.LoadAll("Prefabs/EnemyGroup/" + CCommon.curStageData.monsterGroup);
		}
		Resources.UnloadUnusedAssets();
		
		// Gold per kill grows with stage and the third upgrade's level. For example, stage 5 with
		// upgrade level 3 gives (4*5+4) * (0.1+0.03) = 3.12, which becomes 6.24 on normal and
		// 12.48 on hard.
		CCommon.goldDrop = (4 * CCommon.curStage + 4) * (0.1m + CCommon.upgrade[2].level * 0.01m);
		if (CCommon.difficulty == enumDifficulty.normal)
			CCommon.goldDrop *= 2;
		if (CCommon.difficulty == enumDifficulty.hard)
			CCommon.goldDrop *= 4;

		// Each wave starts with full food.
		CCommon.curMeat = CCommon.maxMeat;

		// The enemy gate sits 16 units per stageSize to the right of the base at x = -6; stageSize
		// 1 puts it at x = 10.
		enemySpawnPos.x = -6f + 16f * CCommon.curStageData.stageSize;
		enemySpawnPos.y = 1.8f;
		enemySpawnPos.z = 0f;
		Object ss = Resources.Load("Prefabs/SummonGate");
		Instantiate(ss, enemySpawnPos, Quaternion.identity);


		Vector3 pos = new Vector3();
		// Up to two towers per side. Type 1 is an archer, type 2 a cannon and 0 means none, and
		// each uses the x position stored in the same slot.
		for (int i = 0; i < 2; i++)
		{
			if (CCommon.curStageData.playerObjectType[i] != 0) 
			{
				pos.x = CCommon.curStageData.playerObjectX[i]; 
				pos.y = 2f; 
				pos.z = 1f; 
				if (CCommon.curStageData.playerObjectType[i] == 1)
					Instantiate(Resources.Load("Prefabs/PlayerTowerArcher"),pos, Quaternion.identity);	
				if (CCommon.curStageData.playerObjectType[i] == 2)
					Instantiate(Resources.Load("Prefabs/PlayerTowerCannon"),pos, Quaternion.identity);	
			}
			if (CCommon.curStageData.monsterObjectType[i] != 0) 
			{
				pos.x = CCommon.curStageData.monsterObjectX[i]; 
				pos.y = 2f; 
				pos.z = 1f; 
				if (CCommon.curStageData.monsterObjectType[i] == 1)
					Instantiate(Resources.Load("Prefabs/MonsterTowerArcher"),pos, Quaternion.identity);	
				if (CCommon.curStageData.monsterObjectType[i] == 2)
					Instantiate(Resources.Load("Prefabs/MonsterTowerCannon"),pos, Quaternion.identity);	
			}
			if (CCommon.curStageData.neuObjectType[i] != 0) 
			{
				pos.x = CCommon.curStageData.neuObjectX[i]; 
				pos.y = 2f; 
				pos.z = 1f; 
				if (CCommon.curStageData.neuObjectType[i] == 1)
					Instantiate(Resources.Load("Prefabs/NeutralTowerArcher"),pos, Quaternion.identity);	
				if (CCommon.curStageData.neuObjectType[i] == 2)
					Instantiate(Resources.Load("Prefabs/NeutralTowerCannon"),pos, Quaternion.identity);	
			}
		}

		// The camera's right limit for dragging: with the gate at x = 10 the camera may move from
		// 0 to 4.
		CCommon.stageRange = enemySpawnPos.x -6f;
		Camera.main.transform.position = new Vector3(0f, 0f, -10f);

		
		//유닛 초상화 쿨타임 초기화
		for ( int i = 0; i < CCommon.unitList.Count; i++) {
			CCommon.unitList[i].coolTime = 0f;
		}

		//스킬 쿨타임 초기화
		for ( int i = 0; i < CCommon.skill.Length; i++) {
			CCommon.skill[i].coolTime = 0f;
		}

		// Time scale was forced to 1 by SetEndWave or 0 by Pause, so it is set again here from the
		// speed setting.
		if (CCommon.isDoubleSpeed) {
			Time.timeScale = 2f;
		} else {
			Time.timeScale = 1f;
		}

        CCommon.foodTime = 0f;
        CCommon.gameTime = 0f;
		curMonsterCreateDelay = 3f;
		
		// The minimap is optional; it is reset only when its panel and component are present.
		GameObject go = GameObject.Find("Panel_minimap");
		if ( go ) {
			CGameMiniMap mg = go.GetComponent<CGameMiniMap>();
			if ( mg ) {
				mg.Init ();
			}
		}

		CBGManager.instance.SetBG ("Prefabs/Bg/"+CCommon.curStageData.bgPrefabName);
	}

	/// <summary>
	/// Between waves this counts down waveReadyTime, which is frozen while the popup is open; when
	/// it runs out it starts the next stage and saves. During a wave it spawns enemies after a
	/// random delay of 0.8 to 1.2 times the stage delay, so a 2 s stage delay gives 1.6 to 2.4 s.
	/// </summary>
	private void Update_Normal()
	{
		if (waveReadyTime > 0)
		{
			if (!nextWaveWndPopUp)
            	waveReadyTime -= Time.smoothDeltaTime;
            	
            if (waveReadyTime <= 0) {
            	CCommon.curStage ++;
				SetWave ();			
				CCommon.curMonsterCnt = 0;
				// Saves right after the stage number goes up, so the progress kept is the new
				// stage.
				CCommon.Save();
            }
		}
		else
		{
            curMonsterCreateDelay -= Time.smoothDeltaTime;
            if (curMonsterCreateDelay <= 0)
            {
                curMonsterCreateDelay = Random.Range(CCommon.curStageData.monsterCreateDelay * 0.8f,
                    CCommon.curStageData.monsterCreateDelay * 1.2f);
				CreateMonster();
            }
		}
	}

	/// <summary>
	/// Endless dungeon loop. Every 15 s the difficulty goes up one step, and enemies spawn at a
	/// fixed interval. Every 200 successful spawns a random boss appears without stopping normal
	/// spawns.
	/// </summary>
	private void Update_Dungeon()
	{
		dungeonWaveUpTime -= Time.smoothDeltaTime;
		if (dungeonWaveUpTime <= 0)
		{
			dungeonWaveUpTime = 15f;
			// Caps climb per step: maxMonster goes from 40 to at most 100 after 60 steps, and the
			// delay drops 0.05 s per step from 0.5 to zero after about ten steps.
			CCommon.curStageData.maxMonster++;
			if (CCommon.curStageData.maxMonster > 100)
				CCommon.curStageData.maxMonster = 100;
			CCommon.curStageData.monsterGroup++;
			// After group 8 the groups cycle through 4 to 8, so groups 1 to 3 only appear at the
			// start.
			if (CCommon.curStageData.monsterGroup > 8)
				CCommon.curStageData.monsterGroup = 4;
			CCommon.curStageData.monsterLevel++;
			CCommon.curStageData.monsterCreateDelay -= 0.05f;
			if (CCommon.curStageData.monsterCreateDelay < 0)
				CCommon.curStageData.monsterCreateDelay = 0f;
			CCommon.curStage++;
			// Same gold formula as SetWave but without the difficulty multiplier.
			CCommon.goldDrop = (4 * CCommon.curStage + 4) * (0.1m + CCommon.upgrade[2].level * 0.01m);

			enemyGroup = Resources.LoadAll("Prefabs/EnemyGroup/" + CCommon.curStageData.monsterGroup);
			Resources.UnloadUnusedAssets();
		}

        curMonsterCreateDelay -= Time.smoothDeltaTime;
        if (curMonsterCreateDelay <= 0)
        {
            curMonsterCreateDelay = CCommon.curStageData.monsterCreateDelay;
			// Only spawns that actually happen count toward the boss; frozen, capped or
			// empty-group attempts return false and are skipped.
			if (CreateMonster())
			{
				dungeonModeBossCnt--;
				
				if (dungeonModeBossCnt <= 0)
				{
					dungeonModeBossCnt = 200;
					
					// Random.Range with int bounds excludes 12, so the twelve cases are equally
					// likely.
					switch(Random.Range (0, 12))
					{
					case 0:
						CCommon.curStageData.bossPrefabName = "boss_giant_slime";
						break;
					case 1:
						CCommon.curStageData.bossPrefabName = "boss_giant_slime2";
						break;
					case 2:
						CCommon.curStageData.bossPrefabName = "boss_beast_master";
						break;
					case 3:
						CCommon.curStageData.bossPrefabName = "boss_beast_master2";
						break;
					case 4:
						CCommon.curStageData.bossPrefabName = "boss_lich";
						break;
					case 5:
						CCommon.curStageData.bossPrefabName = "boss_lich2";
						break;
					case 6:
						CCommon.curStageData.bossPrefabName = "boss_lizardman";
						break;
					case 7:
						CCommon.curStageData.bossPrefabName = "boss_lizardman2";
						break;
					case 8:
						CCommon.curStageData.bossPrefabName = "boss_darkarmor";
						break;
					case 9:
						CCommon.curStageData.bossPrefabName = "boss_darkarmor2";
						break;
					case 10:
						CCommon.curStageData.bossPrefabName = "boss_orcking";
						break;
					case 11:
						CCommon.curStageData.bossPrefabName = "boss_orcking2";
						break;
					}
					CreateBoss();
				}
			}
        }

	}

	/// <summary>
	/// Stores the largest x among all Player-tagged objects, or -99 when there are none. The base
	/// and player towers carry that tag too, so while the base stands the value is at least its x
	/// of -6.
	/// </summary>
	private void heroPosCheck()
	{
		GameObject []gos = GameObject.FindGameObjectsWithTag("Player");
		CCommon.playerMaxX = -99f;
		for ( int i = 0; i < gos.Length; i++) {
			if (CCommon.playerMaxX < gos[i].transform.position.x)
				CCommon.playerMaxX = gos[i].transform.position.x;
		}
	}

	// Update is called once per frame
	void Update() 
	{
		// Throttles the scan to about once a second, since it searches the scene by tag.
		heroPosCheckTime += Time.smoothDeltaTime;
		if (heroPosCheckTime > 1)
		{
			heroPosCheckTime = 0;
			heroPosCheck();
		}
		
		// Game end takes priority: while its delay runs, wave end and spawning are paused, and
		// wave end in turn pauses spawning.
		if (doEndGameTime > 0)
		{
			doEndGameTime -= Time.smoothDeltaTime;
			if (doEndGameTime <= 0)
				DoEndGame();
		}
		else
		if (doEndWaveTime > 0)
		{
			doEndWaveTime -= Time.smoothDeltaTime;
			if (doEndWaveTime <= 0)
				DoEndWave ();
		}
		else
		{
			if (!CCommon.isDungeonMode)
				Update_Normal();
			else
				Update_Dungeon ();				
		}
		
		//고기 찼는지 순환 체크
		if (CCommon.curMeat < CCommon.maxMeat) {
			CCommon.foodTime -= Time.smoothDeltaTime;
			if (CCommon.foodTime <= 0f) {
				CCommon.curMeat ++;
				CCommon.foodTime = CCommon.maxFoodTime;
			}
		}

		//각 유닛 쿨타임 체크		
		for ( int i = 0; i < CCommon.unitList.Count; i++) {
			if ( CCommon.unitList[i].coolTime > 0f ) {
				CCommon.unitList[i].coolTime -= Time.smoothDeltaTime;
			}
		}

		//스킬 쿨타임 체크
		for ( int i = 0; i < CCommon.skill.Length; i++) {
			if ( CCommon.skill[i].coolTime > 0f ) {
				CCommon.skill[i].coolTime -= Time.smoothDeltaTime;
			}
		}
		
		// Counts down the spawn freeze set by the ice field skill; CreateMonster refuses to spawn
		// while it is above zero.
		if (CCommon.frozenTimeForMonsterCreate > 0) {
			CCommon.frozenTimeForMonsterCreate -= Time.smoothDeltaTime;
		}
		
		// The clear timer used for stars stops while the popup is open and during the two-second
		// clear delay.
		if (!nextWaveWndPopUp && doEndWaveTime <= 0)
			CCommon.gameTime += Time.smoothDeltaTime;
		
		UpdateDrag();
	}

	/// <summary>
	/// Dungeon mode restarts a fresh run in place; normal mode moves on as if the next-stage button
	/// was pressed.
	/// </summary>
	public void Retry ()
	{
		if (CCommon.isDungeonMode)
		{
			SetWave();
			CCommon.curMonsterCnt = 0;
			waveReadyTime = 0;
			doEndWaveTime = 0;
			doEndGameTime = 0;
			nextWaveWndPopUp = false;
			CADManager.mode = enumBannerMode.none;
		}
		else
			SetEndWave(); //이동
	}

	/// <summary>
	/// Closes the stage-clear popup and schedules the next stage: waveReadyTime = 0.3 lets
	/// Update_Normal raise the stage and call SetWave. At stage 300 it raises the stage once more
	/// and ends the game instead.
	/// </summary>
	public void SetEndWave()
	{
		GameObject go = GameObject.Find("GameUI(Clone)");
		if (go)
		{
			CGameUI gameUI = go.GetComponent<CGameUI>();
			gameUI.SetActivePopNextWnd(false, CCommon.curStage, 1);
			nextWaveWndPopUp = false;
			
			CADManager.mode = enumBannerMode.none;
		}

		// Runs even when the game UI is missing.
		CADManager.instance.ShowCount(3);
		
		if (CCommon.curStage == 300) {
			CCommon.curStage ++;
			GameOver();
			return;
		}
		waveReadyTime = 0.3f;

		// Frees time from pause or double speed and lifts any spawn freeze before the next wave.
		Time.timeScale = 1f;
		CCommon.frozenTimeForMonsterCreate = 0f;
		
		go = (GameObject) Instantiate(Resources.Load("UI/Prefabs/EftPrefab_NewWave"));
		GameObject rc = GameObject.Find ("UI Root/Camera");
		
		go.transform.parent = rc.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = new Vector3 (1f, 1f, 1f);
		// Shows curStage + 1 because the stage number itself only goes up when waveReadyTime runs
		// out.
		go.SendMessage("SetText", CCommon.curStage + 1);
		Destroy (go, 3f);
	}

	
	/// <summary>
	/// 스테이지 클리어이동
	/// </summary>
	private void DoEndWave()
	{
		// A stage already waiting to start ignores repeated end calls.
		if (waveReadyTime > 0)
			return;
		
		GameObject go = GameObject.Find("GameUI(Clone)");
		if (go)
		{
			// Stars come from the clear time: up to 90 s gives 3, up to 120 s gives 2, anything
			// longer gives 1; for example, 100 s gives 2 stars.
			int star = 1;
			if ( CCommon.gameTime <= 90 )
				star = 3 ;
			else if ( CCommon.gameTime <= 120 )
				star = 2 ;
			
			Debug.Log ("star : " + star);
			CCommon.SetStageStar (star);
			
			CGameUI gameUI = go.GetComponent<CGameUI>();
			gameUI.SetActivePopNextWnd(true, CCommon.curStage, star);
			CCommon.playCnt++;
			nextWaveWndPopUp = true;
			
			// Also true when the current best stage is cleared again, so the unlock calls may
			// repeat. Each world is ten stages: clearing stage 25 makes maxStage 26 and triggers
			// the first two world unlocks.
			if (CCommon.maxStage <= CCommon.curStage + 1)
			{
				CCommon.maxStage = CCommon.curStage + 1;
				if (CCommon.maxStage > 10)
					CLBnAM.UnlockAchievement(enumAchievement.Clear1World);
				if (CCommon.maxStage > 20)
					CLBnAM.UnlockAchievement(enumAchievement.Clear2World);
				if (CCommon.maxStage > 30)
					CLBnAM.UnlockAchievement(enumAchievement.Clear3World);
				if (CCommon.maxStage > 40)
					CLBnAM.UnlockAchievement(enumAchievement.Clear4World);
				if (CCommon.maxStage > 50)
					CLBnAM.UnlockAchievement(enumAchievement.Clear5World);
				if (CCommon.maxStage > 60)
					CLBnAM.UnlockAchievement(enumAchievement.Clear6World);
				if (CCommon.maxStage > 70)
					CLBnAM.UnlockAchievement(enumAchievement.Clear7World);
				if (CCommon.maxStage > 80)
					CLBnAM.UnlockAchievement(enumAchievement.Clear8World);
				if (CCommon.maxStage > 90)
					CLBnAM.UnlockAchievement(enumAchievement.Clear9World);
				if (CCommon.maxStage > 100)
					CLBnAM.UnlockAchievement(enumAchievement.Clear10World);
				if (CCommon.maxStage > 110)
					CLBnAM.UnlockAchievement(enumAchievement.Clear11World);
				if (CCommon.maxStage > 120)
					CLBnAM.UnlockAchievement(enumAchievement.Clear12World);
			}

			CADManager.mode = enumBannerMode.pause;
		}
		
		// Set even without the UI so the stage still advances. The popup flag stays false in that
		// case, so the countdown is not frozen.
		waveReadyTime = 0.3f;		
		
		// Reports this wave's counters to CLBnAM and then zeroes them, so no count is sent twice.
		UpdateAchievement();
		
		CCommon.IncDailyQuest ( 0 );
	}
	
	private void InitAchievement()
	{
		for (int i = 0; i < CCommon.ar_createUnit.Length; i++)
		{
			CCommon.ar_createUnit[i] = 0;
		}
		CCommon.ar_killMonster = 0;
		CCommon.ar_killBoss = 0;
	}
	
	private void UpdateAchievement()
	{
		// Slot indices follow the CreatePlayer idx argument, which also indexes CCommon.unitList.
		if (CCommon.ar_createUnit[0] > 0)
			CLBnAM.IncreaseAchievement(enumAchievement.HireKnight10000, CCommon.ar_createUnit[0]);
		if (CCommon.ar_createUnit[1] > 0)
			CLBnAM.IncreaseAchievement(enumAchievement.HireArcher10000, CCommon.ar_createUnit[1]);
		if (CCommon.ar_createUnit[2] > 0)
			CLBnAM.IncreaseAchievement(enumAchievement.HireDefender10000, CCommon.ar_createUnit[2]);
		if (CCommon.ar_createUnit[3] > 0)
			CLBnAM.IncreaseAchievement(enumAchievement.HireDealer10000, CCommon.ar_createUnit[3]);
		if (CCommon.ar_createUnit[4] > 0)
			CLBnAM.IncreaseAchievement(enumAchievement.HireHealer10000, CCommon.ar_createUnit[4]);
		if (CCommon.ar_createUnit[5] > 0)
			CLBnAM.IncreaseAchievement(enumAchievement.HireSpearman10000, CCommon.ar_createUnit[5]);
		if (CCommon.ar_createUnit[6] > 0)
			CLBnAM.IncreaseAchievement(enumAchievement.HireCannon10000, CCommon.ar_createUnit[6]);
		if (CCommon.ar_killMonster > 0)
			CLBnAM.IncreaseAchievement(enumAchievement.KillMonster10000, CCommon.ar_killMonster);
		if (CCommon.ar_killBoss > 0)
			CLBnAM.IncreaseAchievement(enumAchievement.KillBoss2000, CCommon.ar_killBoss);
			
		InitAchievement();
	}
	
	/// <summary>
	/// Arms the two-second delay before DoEndWave; calls while it is already running do nothing, so
	/// the delay is not restarted.
	/// </summary>
	public void ClearWave()
	{
		if (doEndWaveTime > 0)
			return;
		doEndWaveTime = 2f;
	}

	/// <summary>
	/// Same guard as ClearWave: only the first call starts the two-second countdown to DoEndGame.
	/// </summary>
	public void GameOver()
	{
		if (doEndGameTime > 0)
			
			
			return;
		doEndGameTime = 2f;
	}
	
	private void DoEndGame()
	{
		// While double speed is on, the game UI gets an OnSpeedBtn message before the switch to
		// the result screen.
		if (CCommon.isDoubleSpeed) {
			GameObject go = GameObject.Find("GameUI(Clone)");
			if (go) {
				go.SendMessage("OnSpeedBtn");
			}
		}
		// Switching to the result screen depends on a "ModeControl" object; without it the game
		// stays on this screen.
		GameObject modeControl = GameObject.Find("ModeControl");
		
		if (modeControl != null)
			modeControl.SendMessage("Set", "ResultMode");
		
		if (CCommon.isDungeonMode)
			CCommon.IncDailyQuest ( 1 );
	}
	
	private void CreateBoss()
	{
		// Bosses spawn at the gate, slightly lower and closer to the camera than normal enemies.
		Vector3 monsterStart = new Vector3(enemySpawnPos.x, 1.2f, -1.5f);
		GameObject boss = (GameObject)Instantiate(Resources.Load("Prefabs/EnemyGroup/Boss/" + CCommon.curStageData.bossPrefabName), monsterStart, Quaternion.identity);
		Vector3 pos = monsterStart;
		pos.y += 0.14f;
		pos.z += 0.1f;
		
		// The shadow is parented to the boss so it follows the boss, and is drawn at twice the
		// normal size.
		GameObject obj = (GameObject)Instantiate(shadowObj, pos, Quaternion.identity);
		obj.transform.parent = boss.transform;
		Vector3 shadowScale = obj.transform.localScale;
		shadowScale *= 2.0f;
		obj.transform.localScale = shadowScale;

	}

	/// <summary>
	/// Spawns one enemy at the gate and returns whether it did. It returns false while frozen, when
	/// monsterGroup is 0, or once curMonsterCnt reaches maxMonster. On normal and hard difficulty
	/// extra vampires or witches may also appear; they do not count toward the limit.
	/// </summary>
	private bool CreateMonster()
	{
		if (CCommon.frozenTimeForMonsterCreate > 0)
			return false;

		if (CCommon.curStageData.monsterGroup == 0)
			return false;

		if (CCommon.curMonsterCnt >= CCommon.curStageData.maxMonster)
			return false;

		
        // The same random value sets y and z (z = y - 3), so units lower on screen are also nearer
        // the camera and sort in front.
        float FloatZ = (Random.Range(0.8f, 1.2f));
        Vector3 monsterStart = new Vector3(enemySpawnPos.x, FloatZ, FloatZ -3);

       	if (CCommon.difficulty >= enumDifficulty.normal && Random.value < 0.2f)
		{
			string [] vampires = {
				"Prefabs/EnemyGroup/VampireClan/Vampire",
				"Prefabs/EnemyGroup/VampireClan/Vampire_Captain",
				"Prefabs/EnemyGroup/VampireClan/Vampire_Hunter"};
			
			Instantiate(Resources.Load(vampires[Random.Range (0, vampires.Length)]), monsterStart, Quaternion.identity);		
		}

       	if (CCommon.difficulty >= enumDifficulty.hard && Random.value < 0.2f)
		{
			string [] witches = {
				"Prefabs/EnemyGroup/VampireClan/B_Witch_Blue",
				"Prefabs/EnemyGroup/VampireClan/B_Witch_Dark" };
			
			Instantiate(Resources.Load(witches[Random.Range (0, witches.Length)]), monsterStart, Quaternion.identity);		
		}
		
		GameObject monster = null;
		// Treasure chests replace the group enemy on this spawn rather than adding to it.
		if (Random.value < 0.009f) // 0.9 %
		{
			monster = (GameObject)Instantiate(treasureEnemyObj, monsterStart, Quaternion.identity);
			monster.SendMessage("SetTreasure");
		}
		else
			monster = (GameObject)Instantiate(enemyGroup[Random.Range(0, enemyGroup.Length)], monsterStart, Quaternion.identity);


		// Only the main spawn counts toward maxMonster.
		CCommon.curMonsterCnt++;
        Vector3 pos = monsterStart;
        pos.y -= 0.144f;
        pos.z += 0.1f;

        GameObject obj = (GameObject)Instantiate(shadowObj, pos, Quaternion.identity);
        obj.transform.parent = monster.transform;

		return true;
	}

	/// <summary>
	/// Spends food and creates the unit in slot idx of CCommon.unitList at the base, with stats
	/// copied from that slot. It may add a twin, chosen by the "doublechance" artifact value as a
	/// percentage: a value of 15 gives a 15% chance. It does nothing while the next stage is
	/// loading or when food is short.
	/// </summary>
	public void CreatePlayer(int idx)
	{
		if (waveReadyTime > 0)
			return;
        
		if (CCommon.unitList[idx].food > CCommon.curMeat)
		{
			return;
		}
		
		CCommon.IncDailyQuest ( 3 );
		
		CCommon.curMeat -= CCommon.unitList[idx].food;
		
		CCommon.ar_createUnit[idx]++;

		float FloatZ = (Random.Range(0.8f, 1.2f));
		Vector3 pos = new Vector3(playerSpawnPos.x, FloatZ, FloatZ - 3);
		// The prefab array is indexed by unitClass, while the cost and counters use idx.
		GameObject go = (GameObject)Instantiate(unitObject[(int)CCommon.unitList[idx].unitClass], pos, Quaternion.identity);
		CPlayer player = (CPlayer)go.GetComponent(typeof(CPlayer));
		player.SetData (CCommon.unitList[idx].unitClass, CCommon.unitList[idx].level, 
			CCommon.unitList[idx].damage, CCommon.unitList[idx].defense, 
			CCommon.unitList[idx].hp, CCommon.unitList[idx].speed, CCommon.unitList[idx].pushFactor);

			
		//쌍둥이 여부 체크
		if (Random.value < CCommon.GetArtifactValue("doublechance")/ 100f)
		{
			FloatZ = (Random.Range(0.8f, 1.2f));
			pos = new Vector3(playerSpawnPos.x + Random.Range(-0.2f, 0.2f), FloatZ, FloatZ -3);
			go = (GameObject)Instantiate(unitObject[(int)CCommon.unitList[idx].unitClass], pos, Quaternion.identity);
			player = (CPlayer)go.GetComponent(typeof(CPlayer));
			player.SetData (CCommon.unitList[idx].unitClass, CCommon.unitList[idx].level, 
				CCommon.unitList[idx].damage, CCommon.unitList[idx].defense, 
				CCommon.unitList[idx].hp, CCommon.unitList[idx].speed, CCommon.unitList[idx].pushFactor);
		}

        // The shadow uses the position and object from the last spawn, which is the twin when one
        // was made.
        Vector3 Shadowpos = pos;
        Shadowpos.y -= 0.144f;
        Shadowpos.z += 0.1f;

        GameObject obj = (GameObject)Instantiate(shadowObj, Shadowpos, Quaternion.identity);
        obj.transform.parent = go.transform;

		// The unit in slot 6 gets a shadow 1.5 times larger.
		if (idx == 6)
		{
			Vector3 scale = obj.transform.localScale;
			scale *= 1.5f;
			obj.transform.localScale = scale;
		}

	}

	/// <summary>
	/// Entry point when this mode becomes active: the game UI is shown first, then the wave is
	/// built and the end and ready timers are cleared so Update starts spawning at once.
	/// </summary>
	public override void Init()
	{
		uiManager.SetUI(UiMode.UM_GAME);
        SetWave();
		CCommon.curMonsterCnt = 0;
        waveReadyTime = 0f;
        doEndWaveTime = 0f;
		doEndGameTime = 0f;
		nextWaveWndPopUp = false;
	}
	
	/// <summary>
	/// Pans the camera horizontally while the left mouse button is held, unless the pointer is over
	/// a UI widget other than uiManager's own object.
	/// </summary>
	private void UpdateDrag()
	{
		if (UICamera.hoveredObject != null && UICamera.hoveredObject != uiManager.gameObject)
		{
			// A release over a widget still ends the drag.
			if (Input.GetMouseButtonUp(0))
				isDrag = false;
			return;
		}
	
		if (Input.GetMouseButtonDown(0))
		{
			isDrag = true;
			startDragX = Input.mousePosition.x;
		}
		
		if (Input.GetMouseButtonUp(0))
			isDrag = false;
		
		if (isDrag)
		{
			// Pixel movement since the last frame, divided by 16, by Screen.dpi / 250 and by 4. On
			// a 500 dpi screen, dragging 64 px left moves the camera 64 / 16 / 2 / 4 = 0.5 units
			// right. A dpi reported as 0 uses a scale of 1 to avoid dividing by zero.
			float moveX = (startDragX - Input.mousePosition.x) / 16f;
			float dpiScale = Screen.dpi / 250f;
			if (dpiScale == 0.0f) dpiScale = 1.0f;
			
			Vector3 pos = Camera.main.transform.position;
			pos.x += moveX / dpiScale / 4;
			
			// The start point moves every frame, so movement is incremental and never counted
			// twice.
			startDragX = Input.mousePosition.x;
			
			// Keeps the camera between x = 0 and the stage range set by SetWave.
			if (pos.x < 0.0f)
				pos.x = 0.0f;
			if (pos.x > CCommon.stageRange)
				pos.x = CCommon.stageRange;

			Camera.main.transform.position = pos;
		}
		

	}

	/// <summary>
	/// Neutral units are cleared here along with the player's units.
	/// </summary>
	private void DestroyAllPlayer()
	{
		GameObject[] playerUnits = GameObject.FindGameObjectsWithTag("Player");
		
        foreach (GameObject obj in playerUnits)
        {
            Destroy(obj);
        }		
		
		playerUnits = GameObject.FindGameObjectsWithTag("Neutral");
		
        foreach (GameObject obj in playerUnits)
        {
            Destroy(obj);
        }		
	}

	private void DestroyAllMonster()
	{
		GameObject[] monsters = GameObject.FindGameObjectsWithTag("Monster");
		
		foreach (GameObject monster in monsters)
		{
			Destroy(monster);
		}
	}

	private void DestroyAllBullet()
	{
		GameObject[] bullets = GameObject.FindGameObjectsWithTag("MonsterBullet");
		
		foreach (GameObject bullet in bullets)
		{
			Destroy(bullet);
		}
		
		bullets = GameObject.FindGameObjectsWithTag("PlayerBullet");
		foreach (GameObject bullet in bullets)
		{
			Destroy(bullet);
		}

		bullets = GameObject.FindGameObjectsWithTag("NeutralBullet");
		foreach (GameObject bullet in bullets)
		{
			Destroy(bullet);
		}
		
	}

	private void DestroyAllRuins()
	{
		GameObject[] ruins = GameObject.FindGameObjectsWithTag("Ruins");
		
		foreach (GameObject ruin in ruins)
		{
			Destroy(ruin);
		}
	}


	/// <summary>
	/// Records the reached stage for the real-time ranking and asks for it to be sent right away,
	/// then clears the battlefield the same way SetWave does.
	/// </summary>
	public override void Close()
	{
		CRealTimeRank.score = CCommon.curStage;
		CRealTimeRank.forcePush = true;

		DestroyAllPlayer();
		//몬스터 모두 삭제
		DestroyAllMonster();
		//발사체 모두 삭제
		DestroyAllBullet();
		
		DestroyAllRuins ();
		
		CADManager.mode = enumBannerMode.none;
	}

	/// <summary>
	/// Pausing is ignored while the next stage is loading. Resuming restores the chosen speed, and
	/// either way the state is saved.
	/// </summary>
	public override void Pause(bool isPause)
	{
		if (waveReadyTime > 0)
			return;
			
		CCommon.isPaused = isPause;
		Debug.Log ("pause " + CCommon.isPaused);
		if (isPause) {
			Time.timeScale = 0.0f;
			CADManager.mode = enumBannerMode.pause;
		} else {
			if (CCommon.isDoubleSpeed) {
				Time.timeScale = 2;
			} else {
				Time.timeScale = 1;
			}
			
			CADManager.mode = enumBannerMode.none;
		}
		CCommon.Save();
	}
}
