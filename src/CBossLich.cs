/*
 * Drives a slow boss that moves left, with three separate timers in Update_Custom. One summons 4
 * to 9 group-6 monsters every 13 to 17 seconds, one curses five randomly picked enemies every 5 to
 * 7 seconds, and one drops a meteor every 40 to 60 seconds. The meteor deals a fifth of the boss's
 * damage to each Player-tagged object except gem stones. Bullet and status damage reaching the
 * boss is halved, its own curses last half as long, and SetDamage refreshes the child health
 * gauge.
 */
using UnityEngine;

public class CBossLich : CMonster 
{
	private float			summonTime;
	private float			curseTime;
	private float			skillTime;
	protected CGaugeBase	gauge;

	protected override void Start()
	{
		base.Start();

		speed = 0.2f;
		pushFactor = 0.25f;
		summonTime	= Random.Range(13f, 17f);
		curseTime	= Random.Range(5f, 7f);
		skillTime	= Random.Range(40f, 60f);

		gauge = transform.GetChild(0).gameObject.GetComponent<CGaugeBase>();
	}

	public override void SetDamage(CDamageData dd)
	{
		base.SetDamage(dd);

		// Sends the remaining health as a 0-to-1 fraction to the gauge found in Start.
		gauge.UpdateGauge((float)(hp/maxHp));
	}

	protected override void Update_Custom()
	{
		position.x -= 1 * speed * Time.smoothDeltaTime;

		summonTime -= Time.smoothDeltaTime;
		if (summonTime <= 0)
		{
			summonTime = Random.Range(13f, 17f);

			int cnt = Random.Range(4, 10);

			for (int i = 0; i < cnt; i++)
			{
				float size = Random.Range(0.8f, 1.2f);
				Vector3 pos = new Vector3(this.transform.position.x + Random.Range(0, 1f), size, size - 3);
				// Values 0 to 2 map to the three prefabs with equal chance.
				int type = Random.Range(0, 3);

				switch (type)
				{
				case 0:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/6/B_lich"), pos, Quaternion.identity);
					break;
				case 1:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/6/D_golem_rock"), pos, Quaternion.identity);
					break;
				case 2:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/6/E_godofdeath"), pos, Quaternion.identity);
					break;
				}
			}
		}

		curseTime -= Time.smoothDeltaTime;
		if (curseTime <= 0)
		{
			curseTime = Random.Range(5f, 7f);

			GameObject[] enemies = GameObject.FindGameObjectsWithTag(enemyTag);
			// With no enemies the curse is skipped, since no index can be picked from an empty
			// array.
			if (enemies.Length > 0)
			{
				for (int i = 0; i < 5; i++)
				{
					// The five picks can repeat, so one enemy may be cursed more than once in a
					// round; each pick sends 6 seconds.
					enemies[Random.Range(0, enemies.Length)].SendMessage("Curse", 6f);

					Vector3 pos = this.transform.position;
					pos.y += 1.2f;
					// Each pick makes a curse effect at the same spot 1.2 units above the boss.
					CEffectManager.instance.CreateEffect(enumEffect.curse, pos, Vector3.one);
				}
			}
		}

		skillTime -= Time.smoothDeltaTime;
		if (skillTime <= 0)
		{
			skillTime = Random.Range(40f, 60f);

			GameObject skill = null;
			GameObject[] targets = GameObject.FindGameObjectsWithTag("Player");

			Vector3 vec = Camera.main.transform.position;
			// The meteor is centred on the camera with z forced to -9 and is removed after 2
			// seconds.
			vec.z = -9;
			skill = (GameObject)Instantiate(Resources.Load("effect/eftPrefab_meteor_lich"), vec, Quaternion.identity);
			Destroy(skill, 2.0f);

			// Damage is a fifth of the boss's damage, so 100 sends 20 to each target through the
			// shared damageData.
			damageData.damage = damage/5;
			damageData.level = level;

			for (int i = 0; i < targets.Length; i++)
			{
				// Player-tagged objects whose names start with GemStone are left out of the
				// meteor.
				if (targets[i].name.StartsWith("GemStone"))
					continue;

				targets[i].SendMessage("SetDamage", damageData);
			}
		}
	}

	protected override void SetDamageByBullet(CDamageData damageData)
	{
		// Bullet damage is halved and then sent through SetDamage, so the gauge also updates.
		damageData.damage /= 2.0m;
		SetDamage(damageData);
	}

	protected override void Tornado(CDamageData dd)
	{
		dd.damage /= 2;
		base.Tornado(dd);
	}
	
	protected override void Frozen(CDamageData dd)
	{
		dd.damage /= 2;
		base.Frozen(dd);
	}
	
	protected override void Slow(CDamageData dd)
	{
		dd.damage /= 2;
		base.Slow(dd);
	}
	
	protected override void Curse(float _time = 6)
	{
		// Halves the curse time, so 6 seconds becomes 3.
		base.Curse(_time / 2);
	}
}
