using UnityEngine;

/// <summary>
/// A lobbed shell. Init derives a horizontal speed that reaches targetX in 1.25 s, sets its side's
/// layer and tag (or neutral ones), and schedules Boom after 3 s. Update lifts the shell by upForce
/// each frame while upForce decays, and calls Boom when y drops below 0.4. Boom damages every
/// opposing-tagged object within one unit on x, spawns an effect and destroys the shell.
/// </summary>
public class CCannonBullet : MonoBehaviour
{
	decimal			damage;
	decimal			level;
	float			criticalRate;
	float			criticalDamage;
	float			direction;
	float			upForce;
	float			forwardForce;
	bool			bBoom;

	CDamageData		damageData = new CDamageData();

	public CCannonBullet()
	{

	}

	// Use this for initialization
	void Start()
	{

	}

	void Boom()
	{
		// Boom can be reached from the 3 s Invoke, from the ground check in Update and from a
		// trigger hit; this flag lets only the first one deal damage.
		if (bBoom)
			return;
		bBoom = true;

		GameObject[] objs;
		// Targets depend only on the sign of direction; the neutral flag in Init changes the layer
		// and tag but not who Boom damages.
		if (direction > 0)
			 objs = GameObject.FindGameObjectsWithTag("Monster");
		else objs = GameObject.FindGameObjectsWithTag("Player");

		damageData.level = level;
		damageData.direction = direction;
		for (int i = 0; i < objs.Length; i++)
		{
			// Only horizontal distance is measured, so height difference never prevents the
			// splash.
			float	distFromBullet = Mathf.Abs(objs[i].transform.position.x - transform.position.x);
			// Reset on every iteration because a receiver's SetDamageByBullet may divide
			// damageData.damage in place, as the bosses and the gem stone do.
			damageData.damage = damage;
			if (distFromBullet < 1.0f)
				objs[i].SendMessage("SetDamageByBullet", damageData);
		}

		CEffectManager.instance.CreateEffect(enumEffect.boom, transform.position, Vector3.one);
		Destroy(gameObject);
	}

	// Update is called once per frame
	void Update()
	{
		Vector3 position = transform.position;
		// The vertical step is added once per frame as is, while its decay below is scaled by
		// Time.smoothDeltaTime.
		position.y += upForce;
		position.x += forwardForce * Time.smoothDeltaTime;
		upForce -= 0.2f * Time.smoothDeltaTime;
		transform.position = position;

		if (transform.position.y < 0.4f)
		{
			Boom();
			return;
		}
	}

	public void Init(float targetX, decimal _level, decimal _damage, float _direction, float cr = 0, float cd = 0, float _upForce = .12f, bool neutral = false)
	{
		level = _level;
		damage = _damage;
		criticalDamage = cd;
		criticalRate = cr;

		direction = _direction;
		upForce = _upForce;
		// Horizontal speed covers the gap in 1.25 s, e.g. a target 5 units ahead gives 4 units per
		// second.
		forwardForce = (targetX - transform.position.x) / 1.25f;

		if (direction > 0)
		{
			gameObject.layer = LayerMask.NameToLayer("PlayerBullet");
			gameObject.tag = "PlayerBullet";

			gameObject.transform.localScale = new Vector3(3f, 3f, 1);
		}
		else
		{
			gameObject.layer = LayerMask.NameToLayer("MonsterBullet");
			gameObject.tag = "MonsterBullet";

			gameObject.transform.localScale = new Vector3(-3f, 3f, 1);
		}
		if (neutral)
		{
			gameObject.layer = LayerMask.NameToLayer("NeutralBullet");
			gameObject.tag = "NeutralBullet";
		}

		// A fallback explosion in case the shell never reaches y < 0.4 or touches a trigger.
		Invoke("Boom", 3);
	}

	void SetDamage(CDamageData damageData)
	{
		
	}

	public void OnTriggerEnter2D(Collider2D coll)
	{
		if (bBoom)
			return;

		if (criticalRate > 0 && Random.value < criticalRate)
		{
			// The crit multiplies the stored damage before Boom reads it, so it applies to every
			// object in the splash.
			damage *= (decimal)criticalDamage;
			CEffectManager.instance.CreateEffect(enumEffect.criticalhit, coll.gameObject.transform.position, Vector3.one);
		}

		Boom();
		Destroy(gameObject);
	}
}
