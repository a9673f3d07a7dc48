/*
 * Drives a slow boss that moves left and every 13 to 17 seconds summons 7 to 11 monsters from
 * enemy group 8, each picked with equal chance from eight prefabs. Bullet damage and tornado,
 * frozen and slow damage reach it halved, curses last half as long, and each hit through SetDamage
 * refreshes the child health gauge.
 */
using UnityEngine;

public class CBossDarkArmor : CMonster
{
	private float			summonTime;
	private float			arrowTime;
	private float			skillTime;
	protected CGaugeBase	gauge;

	protected override void Start()
	{
		base.Start();
		
		speed = 0.2f;
		pushFactor = 0.25f;
		// Here the first summon delay is random as well, unlike a fixed start value.
		summonTime	= Random.Range(13f, 17f);
		arrowTime	= Random.Range(5f, 7f);
		skillTime	= Random.Range(40f, 60f);

		gauge = transform.GetChild(0).gameObject.GetComponent<CGaugeBase>();
	}
	
	public override void SetDamage(CDamageData dd)
	{
		base.SetDamage(dd);

		// Sends the remaining health as a 0-to-1 fraction to the gauge on the first child.
		gauge.UpdateGauge((float)(hp/maxHp));
	}
	
	protected override void Update_Custom()
	{
		position.x -= 1 * speed * Time.smoothDeltaTime;
		
		summonTime -= Time.smoothDeltaTime;
		if (summonTime <= 0)
		{
			summonTime = Random.Range(13f, 17f);
			
			// The integer upper bound is left out, so each summon spawns 7 to 11 monsters.
			int cnt = Random.Range(7, 12);
			
			for (int i = 0; i < cnt; i++)
			{
				float size = Random.Range(0.8f, 1.2f);
				// One random size sets y and z together, so 0.9 gives y 0.9 and z -2.1, up to one
				// unit right of the boss.
				Vector3 pos = new Vector3(this.transform.position.x + Random.Range(0, 1f), size, size - 3);
				// Values 0 to 7 match the eight cases one to one, so each prefab has an equal
				// chance.
				int type = Random.Range(0, 8);

				switch (type)
				{
				case 0:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/8/B_darkmage"), pos, Quaternion.identity);
					break;
				case 1:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/8/D_armorknight_blue"), pos, Quaternion.identity);
					break;
				case 2:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/8/D_armorknight_red"), pos, Quaternion.identity);
					break;
				case 3:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/8/D_armorknight_yellow"), pos, Quaternion.identity);
					break;
				case 4:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/8/H_DarkHealer"), pos, Quaternion.identity);
					break;
				case 5:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/8/N_gargoyle"), pos, Quaternion.identity);
					break;
				case 6:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/8/N_gargoyle_chief"), pos, Quaternion.identity);
					break;
				case 7:
					Instantiate(Resources.Load("Prefabs/EnemyGroup/8/N_gargoyle_red"), pos, Quaternion.identity);
					break;
				}
			}
		}
	}

	protected override void SetDamageByBullet(CDamageData damageData)
	{
		// Halves bullet damage with a decimal division and then sends it through this class's
		// SetDamage, so the gauge also updates; for example 50 becomes 25.
		damageData.damage /= 2.0m;
		SetDamage(damageData);
	}

	protected override void Tornado(CDamageData dd)
	{
		// Halves the damage before the base effect runs; Frozen and Slow do the same.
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
		// Halves the curse time, so the default 6 seconds becomes 3.
		base.Curse(_time / 2);
	}
}
