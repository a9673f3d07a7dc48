/*
 * Drives a slow boss that moves left and spawns 4 to 9 blue or red slimes every 13 to 17 seconds.
 * When a tagged object that is not a player bullet touches it and no digestion is running, it
 * swallows that object: it strips its physics and player script, greys it, parents it to the boss
 * and destroys it after digestTime. While that happens Update_Custom squashes the swallowed sprite
 * every frame, and eatTime allows only one swallow per 15-second window.
 */
using UnityEngine;

public class CBossGiantSlime : CMonster
{
	private float			summonTime;
	private float			eatTime;
	private GameObject		eatObj;
	/// <summary>
	/// Sets how long a swallowed object lasts, the wait before the next swallow, and the divisor
	/// for the squash rate.
	/// </summary>
	private float			digestTime = 15f;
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
		
		gauge.UpdateGauge((float)(hp/maxHp));
	}
	
	protected override void Update_Custom()
	{
		position.x -= 1 * speed * Time.smoothDeltaTime;
		summonTime -= Time.smoothDeltaTime;

		if (summonTime <= 0)
		{
			summonTime = Random.Range(13f, 17f);
			// The integer upper bound is left out, so 4 to 9 slimes spawn.
			int cnt = Random.Range(4, 10);
			
			for (int i = 0; i < cnt; i++)
			{
				float size = Random.Range(0.8f, 1.2f);
				Vector3 pos = new Vector3(this.transform.position.x + Random.Range(0, 1f), size, size - 3);

				// Each slime is blue or red with even chance.
				if (Random.Range(0, 2) == 0)
					Instantiate(Resources.Load("Prefabs/EnemyGroup/1/N_slime_blue"), pos, Quaternion.identity);
				else
					Instantiate(Resources.Load("Prefabs/EnemyGroup/1/N_slime_red"), pos, Quaternion.identity);
			}
		}

		if (eatTime > 0)
			eatTime -= Time.smoothDeltaTime;
		
		if (eatObj != null)
		{
			Vector3 scale = eatObj.transform.localScale;
			// Each second x grows by 1/15 and y shrinks by the same amount, so over 15 seconds a
			// 1-by-1 sprite ends near 2 by 0; once Destroy removes it, the Unity null check ends
			// this branch.
			scale.x += Time.smoothDeltaTime/digestTime;
			scale.y -= Time.smoothDeltaTime/digestTime;

			eatObj.transform.localScale = scale;
		}
	}

	protected override void OnTriggerEnter2D(Collider2D coll)
	{
		base.OnTriggerEnter2D(coll);

		if (coll.gameObject.CompareTag("PlayerBullet"))
			return;

		if (coll.gameObject.CompareTag("Untagged"))
			return;

		// While digesting, new contacts get only the base handling.
		if (eatTime > 0)
			return;

		eatTime = digestTime;
		eatObj = coll.gameObject;

		// Removing the body, the collider and CPlayer stops the swallowed object from moving,
		// colliding or acting on its own.
		Destroy(eatObj.GetComponent<Rigidbody2D>());
		Destroy(eatObj.GetComponent<BoxCollider2D>());
		Destroy(eatObj.GetComponent<CPlayer>());

		SpriteRenderer sr = eatObj.GetComponent<SpriteRenderer>();
		sr.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

		Vector3 pos = this.transform.position;
		// Places it at the boss position, moved 0.1 toward negative z.
		pos.z += -0.1f;
		eatObj.transform.position = pos;

		// As a child, it travels with the boss while it is digested.
		eatObj.transform.parent = this.transform;
		Destroy(eatObj, digestTime);
	}

	protected override void SetDamageByBullet(CDamageData damageData)
	{
		// Bullet damage is halved and then sent through SetDamage, so the gauge also updates.
		damageData.damage /= 2.0m;
		SetDamage(damageData);
	}
	
	protected override void Tornado(CDamageData dd)
	{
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
		base.Curse(_time / 2);
	}
}
