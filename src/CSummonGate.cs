using UnityEngine;

public class CSummonGate : MonoBehaviour
{
	decimal	hp;
	decimal	maxHp;

	CGaugeBase		gauge;

	// Use this for initialization
	void Start()
	{
		// Gate health grows by 100 per monster level, e.g. level 3 gives 100 + 300 = 400.
		hp = 100m + 100 * CCommon.curStageData.monsterLevel;
		maxHp = hp;

		gauge = transform.GetChild(0).gameObject.GetComponent<CGaugeBase>();
	}

	void SetDamage(CDamageData damageData)
	{
		// Ignores hits after death so ClearWave runs only once.
		if (hp <= 0)
			return;

		hp -= damageData.damage;
		if (hp <= 0)
		{
			Destroy(gameObject);
			CGameMode.instance.ClearWave();
		}

		gauge.UpdateGauge((float)(hp / maxHp));
	}

	void SetDamageByBullet(CDamageData damageData)
	{
		damageData.damage /= 2.0m;

		SetDamage(damageData);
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
