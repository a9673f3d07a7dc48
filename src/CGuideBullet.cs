using UnityEngine;

/// <summary>
/// A homing projectile that follows a target GameObject. Init stores the target and stats, sets the
/// layer and tag by side (or neutral), and schedules DoDestroy after 3 s. Each Update turns
/// curAngle toward the target and moves 8 units per second along its facing. The bullet is
/// destroyed when the target is gone, when it drops below y 0.4, when the timer ends or on its
/// first trigger hit, which sends "SetDamageByBullet".
/// </summary>
public class CGuideBullet : MonoBehaviour
{
	decimal			damage;
	decimal			level;
	float			criticalRate;
	float			criticalDamage;
	float			direction;
	float			curAngle;
	bool			bHit;

	GameObject		targetObj;

	CDamageData		damageData = new CDamageData();

	public CGuideBullet()
	{

	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// Unity's null comparison is also true for a destroyed target, so the bullet disappears
		// when its target dies.
		if (targetObj == null)
		{
			Destroy(gameObject);
			return;
		}

		// target과 현재 목표 방향을 구한다.
		Vector3	 curDir = (targetObj.transform.position - transform.position);
		curDir.Normalize();
		// Flipping y and choosing 360 - angle by the cross sign below give a rotation that steers
		// toward the target. With direction 1 and a target 30° above, the angle is 30. With the
		// target 30° below, the cross z is positive and the angle becomes 330, i.e. -30.
		Vector2	 targetDir = new Vector2(curDir.x, -curDir.y);

		// targetDir과 기본 방향 사이의 각도를 구한다.
		Vector2	 defaultDir = new Vector2(direction, 0);
		float angle = Vector2.Angle(defaultDir, targetDir);

		Vector3 interactionCross = Vector3.Cross(defaultDir, targetDir);
		if (interactionCross.z > 0)
			angle = 360f - angle;

		// LerpAngle takes the shorter way round, so 330 is reached by turning negatively from 0;
		// at 4 × 0.016 s about 6.4% of the gap closes per frame.
		curAngle = Mathf.LerpAngle(curAngle, angle, 4.0f * Time.smoothDeltaTime);

		transform.rotation = Quaternion.Euler(new Vector3(0, 0, curAngle));

		// TransformDirection applies rotation only, so the negative x scale of monster bullets
		// does not flip the movement again.
		Vector3 moveDir = transform.TransformDirection(new Vector3(direction, 0, 0));

		transform.position += moveDir * Time.smoothDeltaTime * 8;

		// Bullets that steer into the ground below y 0.4 are removed without dealing damage.
		if (transform.position.y < 0.4f)
			Destroy(gameObject);
	}

	public void Init(GameObject target, decimal _level, decimal _damage, float _direction, float startAngle = 0, float cr = 0, float cd = 0, bool neutral = false)
	{
		targetObj = target;

		level = _level;
		damage = _damage;
		criticalDamage = cd;
		criticalRate = cr;
		direction = _direction;
		curAngle = startAngle;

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

		Invoke("DoDestroy", 3);
	}

	void DoDestroy()
	{
		Destroy(gameObject);
	}

	void SetDamage(CDamageData damageData)
	{

	}

	public void OnTriggerEnter2D(Collider2D coll)
	{
		if (bHit)
			return;
		bHit = true;

		if (criticalRate > 0 && Random.value < criticalRate)
		{
			// A crit multiplies the stored damage before it is copied into damageData below.
			damage *= (decimal)criticalDamage;
			CEffectManager.instance.CreateEffect(enumEffect.criticalhit, coll.gameObject.transform.position, Vector3.one);
		}

		damageData.damage = damage;
		damageData.level = level;
		damageData.direction = direction;
		coll.gameObject.SendMessage("SetDamageByBullet", damageData);

		Destroy(gameObject);
	}
}
