/*
 * A hired unit. SetData copies a roster slot's stats into it. Start tags it as Player, sets
 * Monster units and MonsterBullet shots as its enemies, and then sets its direction to 1.
 */
using UnityEngine;

public class CPlayer : CUnit
{
	enumUnitClass	unitClass;

	public void SetData(enumUnitClass _unitClass, decimal _level, decimal _damage, decimal _defense, decimal _hp, float _speed, float _pushFactor)
	{
		unitClass = _unitClass;
		level = _level;
		damage = _damage;
		defense = _defense;
		hp = _hp;
		speed = _speed;
		pushFactor = _pushFactor;
	}

	// Use this for initialization
	protected override void Start()
	{
		gameObject.tag = "Player";
		enemyTag = "Monster";
		enemyBulletTag = "MonsterBullet";

		ourTag = "Player";

		base.Start();

		// Set after base.Start, so this is the value left in direction whatever the base sets.
		direction = 1;
	}
}
