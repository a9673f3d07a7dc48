/*
 * A player-side objective whose hp scales with upgrade[3]. Damage lowers the hp and updates the
 * gauge on the first child. At zero hp the stone destroys itself, calls game over and leaves a
 * short-lived ruins prefab. Bullet hits are halved. Recalc rescales hp when the upgrade changes.
 * The status handlers have empty bodies, so those messages have no effect on the stone.
 */
using UnityEngine;

public class CGemStone : MonoBehaviour
{
	decimal	hp;
	decimal	maxHp;

	CGaugeBase		gauge;

	// Use this for initialization
	void Start()
	{
		// With upgrade level 2: 100 + 100 × 20 = 2100 hp.
		hp = (100m + 100 * ((decimal)CCommon.upgrade[3].level * 10));
		maxHp = hp;
		Debug.Log("GEMSTONE HP = " + hp);

		gauge = transform.GetChild(0).gameObject.GetComponent<CGaugeBase>();
	}

	// Update is called once per frame
	void Update()
	{

	}

	void SetDamage(CDamageData damageData)
	{
		// Once at or below zero, further hits are ignored, so game over is triggered only once.
		if (hp <= 0)
			return;

		hp -= damageData.damage;
		if (hp <= 0)
		{
			Destroy(gameObject);
			CGameMode.instance.GameOver();

			GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/GenStone_ruins"), transform.position, Quaternion.identity);
			Destroy(o, 2.1f);
		}

		gauge.UpdateGauge((float)(hp / maxHp));
	}

	void SetDamageByBullet(CDamageData damageData)
	{
		damageData.damage /= 2.0m;

		SetDamage(damageData);
	}

	public void OnTriggerEnter2D(Collider2D coll)
	{

	}

	void Recalc()
	{
		// Keeps the same fraction of health, e.g. maxHp 1100 rising to 2100 with hp 550 gives a
		// factor of 2100/1100, so hp becomes 1050, still half.
		decimal curMaxHP = 100m + 100 * ((decimal)CCommon.upgrade[3].level * 10);
		decimal percent = curMaxHP / maxHp;
		
		maxHp = curMaxHP;
		hp *= percent;
	}

	void TurnVampire()
	{
		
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

	void Slow(CDamageData dd)
	{

	}
}
