using UnityEngine;

/// <summary>
/// A tower that starts neutral at half hp and fires toward both sides. While neutral, player-side
/// hits (direction &gt; 0) raise its hp and monster-side hits lower it. Falling to zero or rising
/// above maxHp captures the tower for the side that landed the hit. Capturing calls Reset to switch
/// its tag, layer, visible tower child and hp. Once captured, every hit lowers hp, and reaching
/// zero flips ownership to the attacker. All three gauges show the same hp ratio.
/// </summary>
public class CNeutralTower : CTower
{
	CGaugeBase		neutralGauge;
	CGaugeBase		monsterGauge;
	GameObject[]	child = new GameObject[6];

	public CNeutralTower()
	{

	}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		// Indices 0–2 are the tower_ children and 3–5 the three gauges; SetDamage and Reset switch
		// them on and off by these indices.
		child[0] = transform.FindChild("tower_0").gameObject;
		child[1] = transform.FindChild("tower_1").gameObject;
		child[2] = transform.FindChild("tower_2").gameObject;
		child[3] = transform.FindChild("Gauge_summonGate").gameObject;
		child[4] = transform.FindChild("Gauge_NeutralTower").gameObject;
		child[5] = transform.FindChild("Gauge_Base").gameObject;
		monsterGauge = child[5].GetComponent<CGaugeBase>();
		gauge = child[3].GetComponent<CGaugeBase>();
		neutralGauge = child[4].GetComponent<CGaugeBase>();

		// Half health puts the neutral tower midway between the two capture thresholds.
		hp = maxHp / 2;

		child[3].SetActive(false);
		child[5].SetActive(false);
		child[0].SetActive(false);
		child[1].SetActive(false);

		bNeutral = true;
	}

	// Update is called once per frame
	protected override void Update()
	{
		// No shots are fired while fireDelay is positive; it only counts down here.
		if (fireDelay > 0)
		{
			fireDelay -= Time.smoothDeltaTime;
			return;
		}

		if (bNeutral)
		{
			// direction is set before each call and left at -1 afterwards; neutral damage handling
			// does not read it, and a capture overwrites it.
			direction = 1;
			FireBullet("Monster");
			direction = -1;
			FireBullet("Player");
		}
		else
		{
			if (direction > 0)
				FireBullet("Monster");
			else
				FireBullet("Player");
		}
	}

	protected override void SetDamage(CDamageData damageData)
	{
		// Resistance shrinks with stage level, e.g. hit level 5 gives weight 50; monster level 3
		// gives 1 - 18/50 = 0.64, clamped to 0.1–1.
		decimal	resistanceWeight = damageData.level * 10;
		decimal damageRate = 1 - 6 * CCommon.curStageData.monsterLevel / resistanceWeight;
		if (damageRate < 0.1m)
			damageRate = 0.1m;
		if (damageRate > 1)
			damageRate = 1;

		decimal takenDamage = damageData.damage * damageRate;
		// Every hit counts for at least 1 hp, even when the scaled damage is zero.
		if (takenDamage <= 0)
			takenDamage = 1;

		if (bNeutral)
		{
			if (damageData.direction > 0)
				hp += takenDamage;
			else
				hp -= takenDamage;
		}
		else
			hp -= takenDamage;

		// The upper bound only applies while neutral; once captured, hp can only fall, and
		// reaching zero recaptures the tower for the attacker.
		if ((hp <= 0) ||
			(bNeutral && hp > maxHp))
		{
			bNeutral = false;
			direction = damageData.direction;
			Reset();

			child[3].SetActive(false);
			child[4].SetActive(false);
			child[5].SetActive(false);
			// A player capture shows Gauge_Base, and a monster capture shows Gauge_summonGate; the
			// neutral gauge stays hidden after any capture.
			if (direction > 0)
				child[5].SetActive(true);
			else
				child[3].SetActive(true);

			CEffectManager.instance.CreateEffect(enumEffect.destroyBuilding, transform.position, new Vector3(4f, 4f, 4f));
		}

		gauge.UpdateGauge((float)(hp / maxHp));
		neutralGauge.UpdateGauge((float)(hp / maxHp));
		monsterGauge.UpdateGauge((float)(hp / maxHp));
	}

	void Reset()
	{
		child[0].SetActive(false);
		child[1].SetActive(false);
		child[2].SetActive(false);
		if (direction > 0)
		{
			gameObject.layer = LayerMask.NameToLayer("Player");
			gameObject.tag = "Player";
			child[0].SetActive(true);
		}
		else
		{
			gameObject.layer = LayerMask.NameToLayer("Monster");
			gameObject.tag = "Monster";
			child[1].SetActive(true);
		}

		// Reset hp equals 80 + 1600 × monster level, e.g. level 2 gives 3280; maxHp is left
		// unchanged.
		hp = 80 + 80 * (20 * CCommon.curStageData.monsterLevel);
	}
}
