/*
 * A straight-flying projectile whose Init picks its side from the sign of direction. Init sets a
 * ±15 x velocity on the Rigidbody2D, the matching layer and tag, and a mirrored scale. On its
 * first trigger contact the bullet may apply a critical multiplier. It may also send "Slow" to the
 * target before sending "SetDamageByBullet", and then destroys itself. Update destroys it once it
 * leaves x from -10 to stageRange+10.
 */
using UnityEngine;

public class CBullet : MonoBehaviour
{
	decimal			damage;
	decimal			level;
	float			criticalRate;
	float			criticalDamage;
	float			slowTime;
	float			direction;
	bool			bHit;

	CDamageData		damageData = new CDamageData();

	public CBullet()
	{

	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (transform.position.x < -10 || transform.position.x > CCommon.stageRange + 10)
			Destroy(gameObject);
	}

	public void Init(decimal _level, decimal _damage, float _direction, float cr = 0, float cd = 0, float _slowTime = 0)
	{
		level = _level;
		damage = _damage;
		criticalDamage = cd;
		criticalRate = cr;
		slowTime = _slowTime;

		direction = _direction;

		// The prefab must have a Rigidbody2D, since velocity is set on the result without a check.
		Rigidbody2D		rigidBody2D = (Rigidbody2D)GetComponent(typeof(Rigidbody2D));

		if (direction > 0)
		{
			rigidBody2D.velocity = new Vector2(15, 0);
			gameObject.layer = LayerMask.NameToLayer("PlayerBullet");
			gameObject.tag = "PlayerBullet";

			gameObject.transform.localScale = new Vector3(3f, 3f, 1);
		}
		else
		{
			rigidBody2D.velocity = new Vector2(-15, 0);
			gameObject.layer = LayerMask.NameToLayer("MonsterBullet");
			gameObject.tag = "MonsterBullet";

			gameObject.transform.localScale = new Vector3(-3f, 3f, 1);
		}
	}

	void SetDamage(CDamageData damageData)
	{
		
	}

	public void OnTriggerEnter2D(Collider2D coll)
	{
		if (bHit)
			return;
		// Destroy only takes effect at the end of the frame, so this flag stops a second overlap
		// in the same frame from dealing damage again.
		bHit = true;

		// Random.value is in [0, 1], so a rate of 0.1 crits about one hit in ten; a crit turns,
		// say, 100 damage with cd 1.5 into 150.
		if (criticalRate > 0 && Random.value < criticalRate)
		{
			// Crit multiplies the stored damage.
			damage *= (decimal)criticalDamage;
			CEffectManager.instance.CreateEffect(enumEffect.criticalhit, coll.gameObject.transform.position, Vector3.one);
		}

		damageData.level = level;
		damageData.direction = direction;
		if (slowTime > 0)
		{
			// The damage field carries the slow duration, e.g. 2.5 s becomes 2.5m; the same object
			// is overwritten with real damage right after.
			damageData.damage = (decimal)slowTime;
			coll.gameObject.SendMessage("Slow", damageData);
		}

		damageData.damage = damage;
		// Receivers such as the bosses halve damageData.damage in place, so this object's damage
		// field is not reliable after the call.
		coll.gameObject.SendMessage("SetDamageByBullet", damageData);

		Destroy(gameObject);
	}
}
