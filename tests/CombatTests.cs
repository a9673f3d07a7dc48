/*
 * Drives combat through the stub engine: each test rebuilds the scene with GameScene.Build, sets a
 * stage, places prefabs or hand-built objects, advances time with Engine.Step or Engine.Run and
 * asserts hit points, positions, tags and CCommon counters. The helpers share one pattern: Put
 * clones a resource at height 1, Send wraps an amount in CDamageData and delivers it by
 * SendMessage, and Touch sends OnTriggerEnter2D by hand because the stub frame never reports
 * overlaps. A new script is started only inside a step, so most tests step once before sending
 * messages.
 */
using UnityEngine;
using Xunit;

public class CombatTests
{
	/// <summary>
	/// Every test calls this right after GameScene.Build, before placing anything.
	/// </summary>
	static void Stage(int s)
	{
		CCommon.curStage = s;
		CCommon.curStageData = CDataBase.GetStageData(s);
	}

	static GameObject Put(string path, float x)
	{
		return (GameObject)Object.Instantiate(Resources.Load(path), new Vector3(x, 1f, 0f), Quaternion.identity);
	}

	/// <summary>
	/// Direction and level default to 1; a direction of -1 hits from the other side, which decides
	/// the side a neutral tower joins.
	/// </summary>
	static void Send(Component c, string m, decimal d, float dir = 1, decimal lv = 1)
	{
		c.SendMessage(m, new CDamageData { damage = d, level = lv, direction = dir });
	}

	static CPlayer Knight(float x, float speed = 0)
	{
		CPlayer p = Put("Prefabs/Player/Player_Knight", x).GetComponent<CPlayer>();
		p.SetData(enumUnitClass.knight, 1, 10, 0, 100, speed, 0.5f);
		p.gameObject.AddComponent<BoxCollider2D>();
		return p;
	}

	static CMonster Mon(float x, float speed = 0)
	{
		CMonster m = Put("Prefabs/EnemyGroup/1/N_slime_blue", x).GetComponent<CMonster>();
		m.gameObject.AddComponent<BoxCollider2D>();
		m.speed = speed;
		return m;
	}

	/// <summary>
	/// A tagged object at (x, 1) with six named CGaugeBase children for components that look them
	/// up; t swaps in a subclass such as CNeutralTower while the result stays typed as T.
	/// </summary>
	static T Add<T>(string tag, float x, System.Type t = null) where T : Component
	{
		GameObject g = new GameObject(tag);
		g.tag = tag;
		g.transform.position = new Vector3(x, 1f, 0f);
		foreach (string c in new[] { "tower_0", "tower_1", "tower_2", "Gauge_summonGate", "Gauge_NeutralTower", "Gauge_Base" })
			new GameObject(c).AddComponent<CGaugeBase>().transform.parent = g.transform;
		return (T)g.AddComponent(t ?? typeof(T));
	}

	/// <summary>
	/// Fixed stats for the asserts: 100 hit points, so the gauge scale reads hp / 100, damage 10
	/// and the Arrow prefab as bullet.
	/// </summary>
	static CMonster Boss(System.Type t, float x)
	{
		CMonster b = Add<CMonster>("Monster", x, t);
		b.hp = 100;
		b.damage = 10;
		b.multi = 2;
		b.bullet = Put("Arrow", 0);
		return b;
	}

	static int N(string tag)
	{
		return GameObject.FindGameObjectsWithTag(tag).Length;
	}

	/// <summary>
	/// Contact is delivered as a message carrying b's Collider2D, which is why Knight and Mon add a
	/// BoxCollider2D.
	/// </summary>
	static void Touch(Component a, Component b)
	{
		a.SendMessage("OnTriggerEnter2D", b.GetComponent<Collider2D>());
	}

	[Fact]
	public void MonsterKilledByHitsDropsGoldAndLeavesTheCount()
	{
		GameScene.Build();
		Stage(5);
		CCommon.goldDrop = 3.12m;
		CCommon.curMonsterCnt = 1;
		GameObject monster = (GameObject)Object.Instantiate(Resources.Load("Prefabs/EnemyGroup/1/N_slime_blue"), new Vector3(5f, 1f, -2f), Quaternion.identity);
		// One frame so the monster's Start runs before it is hit.
		Engine.Step(0.1f);

		CDamageData hit = new CDamageData { damage = 10, level = 1, direction = 1 };
		// Two hits of 10 leave the count at 1; after four, the removal shows only after the next
		// Step, since Destroy is carried out at the end of a frame.
		for (int i = 0; i < 2; i++)
			monster.SendMessage("SetDamage", hit);
		Assert.Equal(1, CCommon.curMonsterCnt);
		monster.SendMessage("SetDamage", hit);
		monster.SendMessage("SetDamage", hit);
		Engine.Step(0.1f);

		Assert.True(monster == null);
		Assert.Equal(3.12m, CCommon.curGold);
		Assert.Equal(0, CCommon.curMonsterCnt);
		Assert.Equal(1, CCommon.ar_killMonster);
		Assert.Equal(1, CCommon.dailyQuestCur[4]);
	}

	[Fact]
	public void UnitsWalkThenStrikeTheNearestEnemyInRangeByHandOrBullet()
	{
		GameScene.Build();
		Stage(1);
		CPlayer k = Knight(0, 1), a = Knight(-2);
		k.range = 2;
		a.range = 6;
		a.bullet = Put("Arrow", 0);
		// Run(1f) is ceil(1 / (1/30) - 1e-4) = 30 frames, so speed 1 carries the knight from 0 to
		// 1.
		Engine.Run(1f);
		Assert.Equal(1f, k.transform.position.x, 3);
		// From x = 1 with range 2, k strikes the nearest, m at 2.2 (30 to 20), pushing it 0.5 to
		// 2.7; the archer's one bullet is then applied to f by Touch.
		CMonster f = Mon(2.8f), m = Mon(2.2f), q = Mon(2.6f);
		m.pushFactor = 0.5f;
		Engine.Step(0.1f);
		Assert.Equal(20m, m.hp);
		Assert.Equal(30m, f.hp);
		Assert.Equal(2.7f, m.transform.position.x, 3);
		GameObject[] bs = GameObject.FindGameObjectsWithTag("PlayerBullet");
		Assert.Single(bs);
		Assert.Equal(15f, bs[0].GetComponent<Rigidbody2D>().velocity.x);
		Touch(bs[0].transform, f);
		Assert.Equal(20m, f.hp);
		Send(k, "SetDamage", 100);
		Engine.Step(0.1f);
		Assert.True(k == null);
		Assert.Equal(30m, q.hp);
	}

	[Fact]
	public void MonstersScaleWithDifficultyTakeHitsByTheDefenseRuleAndDropByKind()
	{
		GameScene.Build();
		Stage(5);
		CCommon.difficulty = enumDifficulty.normal;
		CMonster n = Mon(0);
		// n starts under normal and the rest under hard, where hit points are expected doubled, 60
		// to 120.
		Engine.Step(0.1f);
		CCommon.difficulty = enumDifficulty.hard;
		CCommon.isDungeonMode = true;
		CCommon.goldDrop = 2;
		CMonster m = Mon(0), t = Mon(1), g = Mon(2);
		m.defense = 2;
		m.pushFactor = 0.25f;
		t.multi = 2;
		Engine.Step(0.1f);
		Assert.Equal(60m, n.hp);
		Assert.Equal(120m, m.hp);
		Assert.Equal(16m, m.damage);

		// Three hits from direction 1 take 13 off 120 and push m 3 × 0.25 = 0.75 from x = 0.
		Send(m, "SetDamage", 10);
		Send(m, "SetDamage", 100, 1, 0.5m);
		Send(m, "SetDamage", 5, 1, 0.5m);
		Engine.Step(0.1f);
		Assert.Equal(107m, m.hp);
		Assert.Equal(0.75f, m.transform.position.x, 3);

		t.SendMessage("SetTreasure");
		g.SendMessage("SetTreasure");
		Random.InitState(14);
		Send(t, "SetDamage", 1000);
		Random.InitState(0);
		Send(g, "SetDamage", 1000);
		Assert.Equal(1, CCommon.curGem);
		Assert.Equal(20m, CCommon.curGold);
		Assert.Equal(15, CCommon.dungeonScore);
		Assert.Equal(2, CCommon.ar_killMonster);
		Assert.Equal(1, CCommon.ar_killBoss);
	}

	[Fact]
	public void TornadoFrozenSlowAndCurseStopSlowOrWeakenAUnitForTheirTime()
	{
		GameScene.Build();
		Stage(1);
		CMonster m = Mon(5, 0.5f);
		Engine.Step(0.1f);
		float x = m.transform.position.x;
		// Repeats do not stack: one Tornado's 3 damage (30 to 27), speed halved once to 0.25,
		// damage 2.
		Send(m, "Tornado", 3);
		m.SendMessage("Tornado");
		Send(m, "Slow", 4);
		Send(m, "Slow", 3);
		m.SendMessage("Curse");
		m.SendMessage("Curse", 6);
		Assert.Equal(27m, m.hp);
		Assert.Equal(0.25f, m.speed);
		Assert.Equal(2m, m.damage);
		// 1.9 s is 57 frames with the tornado still holding m; 0.2 s more and it walks toward
		// smaller x.
		Engine.Run(1.9f);
		Assert.Equal(x, m.transform.position.x);
		Engine.Run(0.2f);
		Assert.True(m.transform.position.x < x);

		// Frozen 3 costs 3 (27 to 24) and holds m through 2.9 s, when the slow is over but the
		// curse lasts into the next 1.1 s.
		Send(m, "Frozen", 3);
		x = m.transform.position.x;
		Engine.Run(2.9f);
		Assert.Equal(x, m.transform.position.x);
		Assert.Equal(24m, m.hp);
		Assert.Equal(0.5f, m.speed);
		Assert.Equal(2m, m.damage);
		Engine.Run(1.1f);
		Assert.True(m.transform.position.x < x);
		Assert.Equal(4m, m.damage);
	}

	[Fact]
	public void EachBossSummonsItsGroupAndHalvesBulletsEffectsAndCurses()
	{
		System.Type[] ts = { typeof(CBossGiantSlime), typeof(CBossBeastMaster), typeof(CBossLich), typeof(CBossLizardKing), typeof(CBossDarkArmor), typeof(CBossOrcBoss) };
		int[] lo = { 4, 4, 4, 5, 7, 8 }, hi = { 9, 7, 9, 11, 11, 11 };
		for (int i = 0; i < 6; i++)
		{
			GameScene.Build();
			Stage(1);
			Random.InitState(i);
			CMonster b = Boss(ts[i], 8);
			Engine.Run(12.9f);
			int n = N("Untagged") + N("Monster");
			Engine.Run(4.2f);
			Assert.InRange(N("Untagged") + N("Monster") - n, lo[i], hi[i]);

			// Bullet, Frozen and Tornado of 20 cost a boss 10 each: 100 - 3 × 10 = 70, with 10
			// more expected off the Beast Master.
			Send(b, "SetDamageByBullet", 20);
			Send(b, "Frozen", 20);
			Send(b, "Tornado", 20);
			Assert.Equal(i == 1 ? 60m : 70m, b.hp);
			Assert.Equal((float)b.hp / 100, b.transform.GetChild(0).localScale.x, 3);
			// Slow 4 and Curse 6 halve speed to 0.1 and damage to 5; recoveries by 2.1 s and 3.1 s
			// fit durations halved to 2 and 3 s.
			Send(b, "Slow", 4);
			b.SendMessage("Curse", 6);
			Assert.Equal(0.1f, b.speed);
			Assert.Equal(5m, b.damage);
			Engine.Run(2.1f);
			Assert.Equal(0.2f, b.speed);
			Engine.Run(1f);
			Assert.Equal(10m, b.damage);
		}
	}

	[Fact]
	public void LichCursesAndDropsMeteorsLizardKingShootsAndBlowsOrcCurses()
	{
		GameScene.Build();
		Stage(1);
		Random.InitState(1);
		CMonster l = Boss(typeof(CBossLich), 8), z = Boss(typeof(CBossLizardKing), 8);
		l.damage = 50;
		CPlayer k = Knight(-2, 0.1f);
		GameObject gem = Put("Prefabs/GemStone", -6);
		Engine.Step(0.1f);
		l.speed = z.speed = 0;
		Engine.Run(7f);
		Assert.Equal(5m, k.damage);
		Assert.InRange(N("MonsterBullet"), 1, 3);
		Engine.Run(54f);
		Assert.Equal(90m, k.hp);
		Assert.Equal(1f, gem.transform.GetChild(0).localScale.x);
		Assert.Equal(3.9f, k.transform.position.x, 1);

		GameScene.Build();
		Stage(1);
		Boss(typeof(CBossOrcBoss), 8);
		k = Knight(-4);
		Engine.Run(7.1f);
		Assert.Equal(5m, k.damage);
		Assert.Equal(0, N("MonsterBullet"));
	}

	[Fact]
	public void BeastMasterSpearsOnContactAndGiantSlimeSwallowsOneAtATime()
	{
		GameScene.Build();
		Stage(1);
		CMonster bm = Boss(typeof(CBossBeastMaster), 3), gs = Boss(typeof(CBossGiantSlime), 11);
		CPlayer k = Knight(1), far = Knight(-0.5f), v = Knight(-8), w = Knight(-8);
		Engine.Step(0.1f);
		Random.InitState(2);
		Collider2D o = new GameObject("o").AddComponent<BoxCollider2D>();
		// The collider is fed untagged, then tagged PlayerBullet; of k's two touches only one
		// spear is expected to land (100 to 90).
		Touch(gs, o);
		o.tag = "PlayerBullet";
		Touch(gs, o);
		Touch(bm, o);
		Touch(bm, k);
		Touch(bm, k);
		Assert.Equal(90m, k.hp);
		Assert.Equal(100m, far.hp);

		GameObject g = v.gameObject;
		// One unit at a time: v loses its CPlayer, turns half transparent and becomes the slime's
		// child, while w, touched in the same frame, stays whole until v is gone after 15 s.
		Touch(gs, v);
		Touch(gs, w);
		Engine.Step(0.1f);
		Assert.Null(g.GetComponent<CPlayer>());
		Assert.NotNull(w.GetComponent<CPlayer>());
		Assert.Equal(0.5f, g.GetComponent<SpriteRenderer>().color.a);
		Assert.Equal(gs.transform, g.transform.parent);
		Engine.Run(15f);
		Assert.True(g == null);
		Touch(gs, w);
		Engine.Step(0.1f);
		Assert.True(w == null);
	}

	[Fact]
	public void TowersFireOnTheirSideAndTheNeutralTowerJoinsWhoeverPushesItOver()
	{
		GameScene.Build();
		Stage(1);
		GameObject b = Put("Arrow", 0);
		Add<CTower>("Player", 0).bullet = b;
		CTower c = Add<CTower>("Monster", 10), t = Add<CTower>("Neutral", 4, typeof(CNeutralTower)), u = Add<CTower>("Neutral", 30, typeof(CNeutralTower));
		c.bullet = t.bullet = u.bullet = b;
		c.bCannon = true;
		Mon(2);
		Knight(4.5f);
		Engine.Step(0.1f);
		Assert.Equal(1, N("PlayerBullet"));
		Assert.NotNull(GameObject.FindGameObjectsWithTag("MonsterBullet")[0].GetComponent<CCannonBullet>());
		Assert.Equal(2, N("NeutralBullet"));

		// The blow's direction picks the side: t, pushed over from direction 1, turns Player; u
		// holds Neutral after 200 from 1 and 2299 from -1, and 1 more from -1 turns it Monster.
		Send(t, "SetDamage", 2100);
		Send(u, "SetDamage", 200);
		Assert.Equal(920f / 1680, u.transform.FindChild("Gauge_NeutralTower").localScale.x, 4);
		Send(u, "SetDamage", 2299, -1);
		Assert.Equal("Neutral", u.tag);
		Send(u, "SetDamage", 1, -1);
		Assert.Equal("Player", t.tag);
		Assert.Equal("Monster", u.tag);
		Engine.Run(1.6f);
		Assert.Equal(0, N("NeutralBullet"));
		Assert.Equal(2, N("PlayerBullet"));
	}

	[Fact]
	public void GemStoneAndGateTakeHalfFromBulletsAndEndTheGameOrWaveOnce()
	{
		GameScene.Build();
		Stage(1);
		Engine.Step(0.1f);
		GameScene.modeControl.Set("GameMode");
		Engine.Step(0.1f);
		Transform gem = GameObject.Find("GemStone(Clone)").transform, gate = GameObject.Find("SummonGate(Clone)").transform;
		// Bullets count half, so 100 on the gem and 200 on the gate each leave a gauge of 0.5; two
		// lethal hits on the gate add only one to dailyQuestCur[0].
		Send(gem, "SetDamageByBullet", 100);
		Send(gate, "SetDamageByBullet", 200);
		Assert.Equal(0.5f, gem.GetChild(0).localScale.x);
		Assert.Equal(0.5f, gate.GetChild(0).localScale.x);
		Send(gate, "SetDamage", 100);
		Send(gate, "SetDamage", 100);
		Engine.Run(2.1f);
		Assert.True(gate == null);
		Assert.Equal(1, CCommon.dailyQuestCur[0]);
		Send(gem, "SetDamage", 50);
		Send(gem, "SetDamage", 50);
		Engine.Run(2.1f);
		Assert.NotNull(GameScene.Screen("ResultUI"));
	}

	[Fact]
	public void BulletsFlyForTheirSideSlowBeforeDamageSplashAndHome()
	{
		GameScene.Build();
		Stage(1);
		CMonster m = Mon(4, 0.5f);
		Put("Prefabs/GemStone", -5);
		CPlayer k = Knight(-5), j = Knight(-6.3f);
		Engine.Step(0.1f);
		GameObject s = Put("s", 0), e = Put("e", 0), c = Put("c", -4), l = Put("l", 20), g = Put("g", 0), h = Put("h", 0), t = Put("t", 3);
		// s and e get a Rigidbody2D before CBullet.Init; e's Init with direction -1 is expected to
		// leave velocity -15.
		s.AddComponent<Rigidbody2D>();
		e.AddComponent<Rigidbody2D>();
		s.AddComponent<CBullet>().Init(1, 10, 1, 1, 2, 3);
		e.AddComponent<CBullet>().Init(1, 10, -1);
		Assert.Equal(-15f, e.GetComponent<Rigidbody2D>().velocity.x);
		Touch(s.transform, m);
		Assert.Equal(10m, m.hp);
		Assert.Equal(0.25f, m.speed);

		c.AddComponent<CCannonBullet>().Init(-5, 1, 10, -1);
		l.AddComponent<CCannonBullet>().Init(20, 1, 10, 1, 0, 0, 1);
		t.transform.position = new Vector3(3, 4, 0);
		g.AddComponent<CGuideBullet>().Init(t, 1, 10, 1);
		h.AddComponent<CGuideBullet>().Init(Put("u", 40), 1, 10, 1);
		Engine.Run(0.2f);
		Assert.True(c.transform.position.y > 1);
		Assert.True(g.transform.position.y > 1.1f);
		// t is destroyed while g homes on it; within 2.6 s c and g are expected gone, k hit once
		// for 10 and j untouched, while l and h, sent toward 20 and 40, need 0.3 s more.
		Object.Destroy(t);
		Engine.Run(2.6f);
		Assert.True(c == null && g == null);
		Assert.Equal(90m, k.hp);
		Assert.Equal(100m, j.hp);
		Assert.True(l != null && h != null);
		Assert.Equal(0.25f, m.speed);
		Engine.Run(0.3f);
		Assert.True(l == null && h == null);
		Assert.Equal(0.5f, m.speed);
		GameObject d = Put("d", -5), f = Put("f", -5), u = Put("u", -5);
		d.AddComponent<CCannonBullet>().Init(-5, 1, 10, -1);
		f.AddComponent<Rigidbody2D>();
		f.AddComponent<CBullet>().Init(1, 10, -1);
		u.AddComponent<CGuideBullet>().Init(k.gameObject, 1, 10, -1);
		// Each of d, f and u touches k, then j: k loses 3 × 10 (90 to 60) and j nothing.
		foreach (GameObject o in new[] { d, f, u })
		{
			Touch(o.transform, k);
			Touch(o.transform, j);
		}
		Assert.Equal((60m, 100m), (k.hp, j.hp));
	}
}
