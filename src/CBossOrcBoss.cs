/*
 * A slow boss monster with the same halved damage and gauge handling as the lizard boss, but with
 * a curse attack in place of the tornado. Three countdowns run in Update_Custom. The summon timer
 * spawns 8–11 units drawn from fifteen prefabs. The volley timer fires up to four homing bullets.
 * The curse timer sends "Curse" with 6 s to five random enemy-tagged picks and spawns an effect
 * above the boss for each one. Start seeds all three timers after base.Start, and each timer is
 * re-rolled when it fires.
 */
using UnityEngine;

public class CBossOrcBoss : CMonster
{
	/// <summary>
	/// Seconds remaining for the summon, volley and curse cycles, decremented by
	/// Time.smoothDeltaTime every Update_Custom.
	/// </summary>
	float summonTime;
	float arrowTime;
	float curseTime;
	protected CGaugeBase	gauge;

	public CBossOrcBoss()
	{

	}

	protected override void Start()
	{
		base.Start();

		speed = 0.2f;
		pushFactor = 0.25f;

		summonTime = Random.Range(13f, 17f);
		arrowTime = Random.Range(5f, 7f);
		curseTime = Random.Range(5f, 7f);

		// The first child must hold a CGaugeBase, because SetDamage uses it unconditionally.
		gauge = transform.GetChild(0).gameObject.GetComponent<CGaugeBase>();
	}

	public override void SetDamage(CDamageData dd)
	{
		base.SetDamage(dd);

		// Decimal hp divided by maxHp, cast to float, e.g. 300 of 1200 shows 0.25.
		gauge.UpdateGauge((float)(hp / maxHp));
	}

	protected override void Update_Custom()
	{
		// Writes the inherited position field, moving 0.2 units left per second at speed 0.2.
		position.x -= 1 * speed * Time.smoothDeltaTime;

		summonTime -= Time.smoothDeltaTime;
		if (summonTime <= 0f)
		{
			summonTime = Random.Range(13f, 17f);

			// The upper bound is exclusive, so a wave spawns 8 to 11 units.
			int cnt = Random.Range(8, 12);
			for (int i = 0; i < cnt; i++)
			{
				float	z = Random.Range(0.8f, 1.2f);
				// x is up to one unit right of the boss; y is 0.8–1.2, and z tracks y minus 3.
				Vector3 position = new Vector3(transform.position.x + Random.Range(0.0f, 1.0f), z, z - 3);

				// Random.Range(0, 15) yields 0–14, exactly the fifteen cases, each equally likely.
				switch (Random.Range(0, 15))
				{
				case 0:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/B_orc_archer"), position, Quaternion.identity);
					break;
				case 1:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/D_cyclops"), position, Quaternion.identity);
					break;
				case 2:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/D_cyclops_dark"), position, Quaternion.identity);
					break;
				case 3:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/D_orge_green"), position, Quaternion.identity);
					break;
				case 4:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/D_orge_red"), position, Quaternion.identity);
					break;
				case 5:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/E_darkorc_captain"), position, Quaternion.identity);
					break;
				case 6:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/E_orc_captain"), position, Quaternion.identity);
					break;
				case 7:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/E_orc_king"), position, Quaternion.identity);
					break;
				case 8:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/H_darkorc_elder"), position, Quaternion.identity);
					break;
				case 9:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/H_orc_elder"), position, Quaternion.identity);
					break;
				case 10:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/N_darkorc_fighter"), position, Quaternion.identity);
					break;
				case 11:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/N_orc_fighter"), position, Quaternion.identity);
					break;
				case 12:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/N_tauren"), position, Quaternion.identity);
					break;
				case 13:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/N_tauren_chief"), position, Quaternion.identity);
					break;
				case 14:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/9/N_tauren2"), position, Quaternion.identity);
					break;
				}
			}
		}

		arrowTime -= Time.smoothDeltaTime;
		if (arrowTime <= 0f)
		{
			// Later volleys come every 3–5 s, sooner than the 5–7 s first delay.
			arrowTime = Random.Range(3f, 5f);

			GameObject[]	objs = GameObject.FindGameObjectsWithTag(enemyTag);
			if (objs.Length > 0)
			{
				for (int i = 0; i < 4; i++)
				{
					// Each of the four picks is independent; picks left of x = -3 are dropped
					// without retry.
					int	index = Random.Range(0, objs.Length);
					if (objs[index].transform.position.x < -3f)
						continue;

					Vector3 position = transform.position;
					GameObject o = (GameObject)Instantiate(bullet, position, Quaternion.identity);
					CGuideBullet script = (CGuideBullet)o.AddComponent(typeof(CGuideBullet));
					// The trailing arguments are start angle -45°, critical rate 0.1 and critical
					// multiplier 1.5, per CGuideBullet.Init.
					script.Init(objs[index], level, damage, direction, -45.0f, 0.1f, 1.5f);
				}
			}
		}

		curseTime -= Time.smoothDeltaTime;
		if (curseTime <= 0f)
		{
			// Unlike the other two timers, the curse keeps the same 5–7 s range after its first
			// firing.
			curseTime = Random.Range(5f, 7f);

			GameObject[]	objs = GameObject.FindGameObjectsWithTag(enemyTag);
			if (objs.Length > 0)
			{
				// Five picks with replacement, so one target can be cursed several times in one
				// cycle; every pick also spawns its own effect.
				for (int i = 0; i < 5; i++)
				{
					objs[Random.Range(0, objs.Length)].SendMessage("Curse", 6f);

					Vector3 pos = transform.position;
					// The effect sits 1.2 units above the boss's own position, not at the target.
					pos.y += 1.2f;
					CEffectManager.instance.CreateEffect(enumEffect.curse, pos, Vector3.one);
				}
			}
		}
	}

	protected override void SetDamageByBullet(CDamageData damageData)
	{
		// Halves in place on the shared CDamageData, then calls SetDamage so the gauge refreshes.
		damageData.damage /= 2.0m;
		
		SetDamage(damageData);
	}

	protected override void Tornado(CDamageData dd)
	{
		dd.damage /= 2m;
		base.Tornado(dd);
	}

	protected override void Frozen(CDamageData dd)
	{
		dd.damage /= 2m;
		base.Frozen(dd);
	}

	protected override void Slow(CDamageData dd)
	{
		dd.damage /= 2m;
		base.Slow(dd);
	}

	protected override void Curse(float _time = 6f)
	{
		// Curse duration is halved, e.g. the default 6 s becomes 3 s.
		base.Curse(_time / 2);
	}
}
