/*
 * Drives a slow boss that drifts left, summons a random pack of group-5 monsters every 13 to 17
 * seconds, and may sweep a spear over nearby enemies when something other than a player bullet
 * touches it. Damage goes to the CMonster base first and then refreshes a child health gauge,
 * while tornado, frozen, slow and curse effects reach it at half strength.
 */
using UnityEngine;

public class CBossBeastMaster : CMonster
{
	/// <summary>
	/// Countdown in seconds to the next summon: the first pack comes after 15 seconds, and later
	/// packs after a random 13 to 17.
	/// </summary>
	private float			summonTime;
	private float			eatTime;
	protected CGaugeBase	gauge;

	protected override void Start()
	{
		base.Start();
		
		speed = 0.2f;
		pushFactor = 0.25f;
		summonTime = 15;

		gauge = transform.GetChild(0).gameObject.GetComponent<CGaugeBase>();
	}

	public override void SetDamage(CDamageData dd)
	{
		base.SetDamage(dd);

		// The gauge is the first child of the boss, found once in Start, and gets the remaining
		// health as a fraction; for example 300 of 1200 gives 0.25.
		gauge.UpdateGauge((float)(hp/maxHp));
	}
	
	protected override void Update_Custom()
	{
		position.x -= 1 * speed * Time.smoothDeltaTime;
		summonTime -= Time.smoothDeltaTime;

		if (summonTime <= 0)
		{
			summonTime = Random.Range(13f, 17f);
			// Integer Random.Range leaves out its upper bound, so each summon spawns 4 to 7
			// monsters.
			int cnt = Random.Range(4, 8);
			
			for (int i = 0; i < cnt; i++)
			{
				float size = Random.Range(0.8f, 1.2f);
				// One random size sets both height and depth, so size 1.0 gives y 1.0 and z -2.0,
				// up to one unit right of the boss.
				Vector3 pos = new Vector3(this.transform.position.x + Random.Range(0, 1f), size, size - 3);
				// The result runs from 0 to 9: case 0 is a one-in-ten chance, and each wolf colour
				// covers three values, a three-in-ten chance each.
				int type = Random.Range(0, 10);

				switch (type)
				{
				case 0:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/5/H_vet"), pos, Quaternion.identity);
					break;
				case 1:
				case 2:
				case 3:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/5/N_wolf_black"), pos, Quaternion.identity);
					break;
				case 4:
				case 5:
				case 6:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/5/N_wolf_brown"), pos, Quaternion.identity);
					break;
				case 7:
				case 8:
				case 9:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/5/N_wolf_gray"), pos, Quaternion.identity);
					break;
				}
			}
		}
	}

	protected override void OnTriggerEnter2D(Collider2D coll)
	{
		base.OnTriggerEnter2D(coll);

		if (coll.gameObject.CompareTag("PlayerBullet"))
			return;

		// Only half of the contacts that get past the bullet check start the spear.
		if (Random.Range(0, 2) == 0)
			SpearAttackBoss();
	}

	private void SpearAttackBoss()
	{
		Vector3 vec = this.transform.position;
		vec.x -= 0.8f;
		vec.y += 0.7f;
		CEffectManager.instance.CreateEffect(enumEffect.spear, vec, new Vector3(direction, 2, 1));

		GameObject[] enemies = GameObject.FindGameObjectsWithTag(enemyTag);

		for (int i = 0; i < enemies.Length; i++)
		{
			// Only horizontal distance is tested, so every enemy within 2.5 units on x is hit
			// whatever its height; the shared damageData is refilled before each send.
			if (Mathf.Abs(enemies[i].transform.position.x - this.transform.position.x) < 2.5f)
			{
				damageData.damage = damage;
				damageData.level = level;
				damageData.direction = direction;
				enemies[i].SendMessage("SetDamage", damageData);
			}
		}
	}

	protected override void Tornado(CDamageData dd)
	{
		// Halves the damage before the base applies the tornado; Frozen and Slow below do the
		// same.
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
		// A curse lasts half as long here, so the default 6 seconds becomes 3.
		base.Curse(_time / 2);
	}
}
