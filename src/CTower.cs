using UnityEngine;

/// <summary>
/// Tower that fires at the other side: +1 (Player-tagged) shoots monsters, -1 shoots players.
/// </summary>
public class CTower : MonoBehaviour
{
	public GameObject	bullet;
	public bool			bCannon;

	protected CGaugeBase	gauge;
	protected decimal		hp;
	protected decimal		maxHp;
	protected decimal		damage;
	protected float			fireDelay;
	protected float			direction;
	protected bool			bNeutral;

	// Use this for initialization
	protected virtual void Start()
	{
		if (CompareTag("Player"))
		{
			direction = 1;
			// Player towers follow the gem stone's rule: 1000 more per level of upgrade slot 3.
			hp = 100m + 100 * ((decimal)CCommon.upgrade[3].level * 10);
		}
		else
		{
			direction = -1;
			hp = 80 + 80 * (20 * CCommon.curStageData.monsterLevel);
		}
		maxHp = hp;

		damage = 10 * CCommon.curStageData.monsterLevel;

		gauge = transform.GetChild(0).gameObject.GetComponent<CGaugeBase>();
	}

	// Update is called once per frame
	protected virtual void Update()
	{
		if (fireDelay > 0)
		{
			fireDelay -= Time.smoothDeltaTime;
			return;
		}

		FireBullet(direction > 0 ? "Monster" : "Player");
	}

	protected void FireBullet(string tag)
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);
		for (int i = 0; i < objs.Length; i++)
		{
			// Fires at the first target within 6 units on x, then waits 1.5 s.
			if (Mathf.Abs(objs[i].transform.position.x - transform.position.x) < 6.0f)
			{
				Vector3 position = transform.position;
				position.y += 0.8f;
				position.z = 1.1f;
				GameObject o = (GameObject)Instantiate(bullet, position, Quaternion.identity);

				if (!bCannon)
				{
					CGuideBullet script = (CGuideBullet)o.AddComponent(typeof(CGuideBullet));
					script.Init(objs[i], CCommon.curStageData.monsterLevel, damage, direction, 0, 0.1f, 1.5f, bNeutral);
				}
				else
				{
					CCannonBullet script = o.AddComponent<CCannonBullet>();
					script.Init(objs[i].transform.position.x, CCommon.curStageData.monsterLevel, damage, direction, 0.1f, 1.5f, 0f, bNeutral);
				}
				fireDelay = 1.5f;
				break;
			}
		}
	}

	protected virtual void SetDamage(CDamageData damageData)
	{
		// Ignores hits after death so the ruin effect shows only once.
		if (hp <= 0)
			return;

		hp -= damageData.damage;
		if (hp <= 0)
		{
			Destroy(gameObject);
			CEffectManager.instance.CreateEffect(enumEffect.destroyBuilding, transform.position, new Vector3(4f, 4f, 4f));
		}

		gauge.UpdateGauge((float)(hp / maxHp));
	}

	void SetDamageByBullet(CDamageData damageData)
	{
		SetDamage(damageData);
	}

	void Recalc()
	{
		decimal curMaxHP = 100m + 100 * ((decimal)CCommon.upgrade[3].level * 10);
		// Keeps the same health percentage when the upgrade level changes.
		decimal percent = curMaxHP / maxHp;

		maxHp = curMaxHP;
		hp *= percent;
	}

	void Tornado(CDamageData dd)
	{

	}

	void Frozen(CDamageData dd)
	{

	}

	void Curse(float _time = 6)
	{

	}
}
