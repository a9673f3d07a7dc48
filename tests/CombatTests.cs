using UnityEngine;
using Xunit;

public class CombatTests
{
	[Fact]
	public void MonsterKilledByHitsDropsGoldAndLeavesTheCount()
	{
		GameScene.Build();
		CCommon.curStage = 5;
		CCommon.curStageData = CDataBase.GetStageData(5);
		CCommon.goldDrop = 3.12m;
		CCommon.curMonsterCnt = 1;
		GameObject monster = (GameObject)Object.Instantiate(Resources.Load("Prefabs/EnemyGroup/1/N_slime_blue"), new Vector3(5f, 1f, -2f), Quaternion.identity);
		Engine.Step(0.1f);

		CDamageData hit = new CDamageData { damage = 10, level = 1, direction = 1 };
		for (int i = 0; i < 2; i++)
			monster.SendMessage("SetDamage", hit);
		Assert.Equal(1, CCommon.curMonsterCnt);
		monster.SendMessage("SetDamage", hit);
		monster.SendMessage("SetDamage", hit);
		Engine.Step(0.1f);

		Assert.True(monster == null);
		Assert.Equal(3.12m, CCommon.curGold);
		Assert.Equal(0, CCommon.curMonsterCnt);
		Assert.Equal(1, CCommon.ar_killMonster);
	}
}
