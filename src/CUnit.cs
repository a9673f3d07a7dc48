using UnityEngine;

/// <summary>
/// Walking unit: moves along direction until an enemy or neutral object is in range on x, then
/// attacks it every attackDelay, in melee or with its bullet.
/// </summary>
public class CUnit : MonoBehaviour
{
	public decimal		hp;
	public decimal		damage;
	public decimal		defense;
	public float		speed;
	public float		pushFactor;
	// Above 1 marks a boss.
	public float		multi = 1;
	public float		range = 1;
	public float		attackDelay = 1;
	public GameObject	bullet;

	protected decimal		maxHp;
	protected decimal		level;
	protected float			direction;
	protected string		enemyTag;
	protected string		enemyBulletTag;
	protected string		ourTag;
	// Master copy of the position, written to the transform each frame.
	protected Vector3		position;
	protected CDamageData	damageData = new CDamageData();

	float	attackTime;
	float	stopTime;
	float	slowTime;
	float	curseTime;

	// Use this for initialization
	protected virtual void Start()
	{
		position = transform.position;
		maxHp = hp;
	}

	// Update is called once per frame
	public virtual void Update()
	{
		// Slow halves speed and curse halves damage until their timers run out.
		if (slowTime > 0)
		{
			slowTime -= Time.smoothDeltaTime;
			if (slowTime <= 0)
				speed *= 2;
		}
		if (curseTime > 0)
		{
			curseTime -= Time.smoothDeltaTime;
			if (curseTime <= 0)
				damage *= 2;
		}

		if (stopTime > 0)
			stopTime -= Time.smoothDeltaTime;
		else
			Update_Custom();

		if (CheckEndOfLine())
			Destroy(gameObject);

		transform.position = position;
	}

	protected virtual void Update_Custom()
	{
		if (attackTime > 0)
			attackTime -= Time.smoothDeltaTime;

		// Nearest enemy or neutral object within range on x.
		GameObject target = null;
		float nearest = range;
		string[] tags = { enemyTag, "Neutral" };
		for (int t = 0; t < tags.Length; t++)
		{
			GameObject[] objs = GameObject.FindGameObjectsWithTag(tags[t]);
			for (int i = 0; i < objs.Length; i++)
			{
				float dist = Mathf.Abs(objs[i].transform.position.x - position.x);
				if (dist <= nearest)
				{
					nearest = dist;
					target = objs[i];
				}
			}
		}

		if (target == null)
		{
			position.x += direction * speed * Time.smoothDeltaTime;
			return;
		}

		if (attackTime > 0)
			return;
		attackTime = attackDelay;

		if (bullet != null)
		{
			GameObject o = (GameObject)Instantiate(bullet, transform.position, Quaternion.identity);
			if (o.GetComponent<Rigidbody2D>() == null)
				o.AddComponent<Rigidbody2D>();
			o.AddComponent<CBullet>().Init(level, damage, direction);
		}
		else
		{
			damageData.damage = damage;
			damageData.level = level;
			damageData.direction = direction;
			target.SendMessage("SetDamage", damageData);
		}
	}

	protected virtual bool CheckEndOfLine()
	{
		return false;
	}

	public float GetMulti()
	{
		return multi;
	}

	public virtual void SetDamage(CDamageData damageData)
	{
		// Defense counts against the attacker's level, e.g. defense 5 against level 1 takes half.
		decimal damageRate = 1 - defense / (damageData.level * 10);
		if (damageRate < 0.1m)
			damageRate = 0.1m;
		if (damageRate > 1)
			damageRate = 1;

		decimal takenDamage = damageData.damage * damageRate;
		if (takenDamage < 1)
			takenDamage = 1;

		hp -= takenDamage;
		position.x += damageData.direction * pushFactor;

		if (hp <= 0)
		{
			Destroy(gameObject);

			if (ourTag == "Monster")
			{
				CCommon.ar_killMonster++;
				if (multi > 1)
					CCommon.ar_killBoss++;
			}
		}
	}

	protected virtual void SetDamageByBullet(CDamageData damageData)
	{
		SetDamage(damageData);
	}

	protected virtual void Tornado(CDamageData dd)
	{
		// The lizard king's tornado carries no damage; the skill's tornado lasts 2 s.
		if (dd != null)
			SetDamage(dd);
		stopTime = 2;
	}

	protected virtual void Frozen(CDamageData dd)
	{
		SetDamage(dd);
		stopTime = 3;
	}

	protected virtual void Slow(CDamageData dd)
	{
		// The slow duration travels in the damage field.
		if (slowTime <= 0)
			speed /= 2;
		slowTime = (float)dd.damage;
	}

	protected virtual void Curse(float _time = 6)
	{
		if (curseTime <= 0)
			damage /= 2;
		curseTime = _time;
	}

	protected virtual void OnTriggerEnter2D(Collider2D coll)
	{

	}
}
