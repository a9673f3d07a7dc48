/*
 * A slow boss monster that walks left and runs three independent countdown timers each frame. The
 * timers summon a random wave of prefabs, fire homing bullets at random enemy-tagged objects, and
 * periodically spawn a tornado effect that messages every Player-tagged object. Start seeds the
 * timers after base.Start, and each timer is re-rolled when it fires. Bullet hits and status
 * damage are halved before reaching CMonster. SetDamage keeps the gauge on the first child in step
 * with the hp ratio.
 */
using UnityEngine;

public class CBossLizardKing : CMonster
{
	/// <summary>
	/// Seconds left until the next summon wave, homing volley and tornado skill; each counts down
	/// by Time.smoothDeltaTime in Update_Custom and fires at or below zero.
	/// </summary>
	float summonTime;
	float arrowTime;
	float skillTime;
	protected CGaugeBase	gauge;

	public CBossLizardKing()
	{

	}

	protected override void Start()
	{
		base.Start();

		speed = 0.2f;
		pushFactor = 0.25f;

		summonTime = Random.Range(13f, 17f);
		arrowTime = Random.Range(5f, 7f);
		skillTime = Random.Range(40f, 60f);

		// Requires the first child to carry a CGaugeBase; SetDamage dereferences it, so Start must
		// have run before any damage arrives.
		gauge = transform.GetChild(0).gameObject.GetComponent<CGaugeBase>();
	}

	public override void SetDamage(CDamageData dd)
	{
		base.SetDamage(dd);

		// The ratio is computed in decimal and then cast, e.g. hp 50 of maxHp 200 gives 0.25 on
		// the gauge.
		gauge.UpdateGauge((float)(hp / maxHp));
	}

	protected override void Update_Custom()
	{
		// Moves the inherited position field, not the local of the same name below; at speed 0.2
		// the boss drifts 0.2 units left per second.
		position.x -= 1 * speed * Time.smoothDeltaTime;

		summonTime -= Time.smoothDeltaTime;
		if (summonTime <= 0f)
		{
			summonTime = Random.Range(13f, 17f);

			// The integer overload excludes the upper bound, so each wave has 5 to 11 units.
			int	cnt = Random.Range(5, 12);
			for (int i = 0; i < cnt; i++)
			{
				float	z = Random.Range(0.8f, 1.2f);
				// One random value drives both height and depth, so y is 0.8–1.2 and z is -2.2 to
				// -1.8; x lands up to one unit right of the boss.
				Vector3 position = new Vector3(transform.position.x + Random.Range(0.0f, 1.0f), z, z - 3);

				// Values 0 to 8 map one-to-one onto the nine cases, so each prefab has an equal
				// chance.
				switch (Random.Range(0, 9))
				{
				case 0:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/7/B_lizardman_archer"), position, Quaternion.identity);
					break;
				case 1:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/7/B_lizardman_shaman"), position, Quaternion.identity);
					break;
				case 2:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/7/B_lizardman_shaman2"), position, Quaternion.identity);
					break;
				case 3:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/7/D_lizardman_captain"), position, Quaternion.identity);
					break;
				case 4:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/7/D_warewolf_captain"), position, Quaternion.identity);
					break;
				case 5:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/7/E_warewolf2"), position, Quaternion.identity);
					break;
				case 6:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/7/H_warewolf_chief"), position, Quaternion.identity);
					break;
				case 7:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/7/N_lizardman"), position, Quaternion.identity);
					break;
				case 8:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/7/N_warewolf"), position, Quaternion.identity);
					break;
				}
			}
		}

		// Arrow
		arrowTime -= Time.smoothDeltaTime;
		if (arrowTime <= 0f)
		{
			// Only the first volley uses the 5–7 s range from Start; after that the interval is
			// 3–5 s.
			arrowTime = Random.Range(3f, 5f);

			GameObject[]	objs = GameObject.FindGameObjectsWithTag(enemyTag);
			if (objs.Length > 0)
			{
				// Makes four independent picks; a pick left of x = -3 is skipped rather than
				// re-rolled, so a volley can fire fewer than four bullets, and one target can be
				// picked twice.
				for (int i = 0; i < 4; i++)
				{
					int	index = Random.Range(0, objs.Length);
					if (objs[index].transform.position.x < -3f)
						continue;

					Vector3 position = transform.position;
					GameObject o = (GameObject)Instantiate(bullet, position, Quaternion.identity);
					CGuideBullet script = (CGuideBullet)o.AddComponent(typeof(CGuideBullet));
					// By CGuideBullet.Init's order, the trailing values are a -45° start angle, a
					// 0.1 critical rate and a 1.5 critical multiplier.
					script.Init(objs[index], level, damage, direction, -45.0f, 0.1f, 1.5f);
				}
			}
		}

		// Skill
		skillTime -= Time.smoothDeltaTime;
		if (skillTime <= 0f)
		{
			skillTime = Random.Range(40f, 60f);

			GameObject		eft = null;
			// Every Player-tagged object is hit regardless of distance.
			GameObject[]	objs = GameObject.FindGameObjectsWithTag("Player");

			Vector3 pos = Camera.main.transform.position;
			// Only the effect's depth is overridden; it keeps the camera's x and y, so it appears
			// centred on screen.
			pos.z = -9;
			eft = (GameObject)Instantiate(Resources.Load("effect/eftPrefab_tornado"), pos, Quaternion.identity);
			Destroy(eft, 2.0f);

			for (int i = 0; i < objs.Length; i++)
				objs[i].SendMessage("Tornado");
		}
	}

	protected override void SetDamageByBullet(CDamageData damageData)
	{
		// The halved value is written into the caller's CDamageData object, then routed through
		// this class's SetDamage so the gauge also updates.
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
		// Halves the duration, e.g. the default 6 s becomes 3 s.
		base.Curse(_time / 2);
	}
}
