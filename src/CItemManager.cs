/*
 * Adds gold and gems to CCommon right away and shows a pickup prefab at the spot for one second;
 * it also works out the gold price of a gem for the current stage.
 */
using UnityEngine;

public class CItemManager
{
	public static CItemManager instance = new CItemManager();

	// Gold that one gem buys on the current stage.
	public decimal buyGold;

	public void CreateGold(Vector3 pos, decimal amount)
	{
		CCommon.curGold += amount;
		ShowItem("Prefabs/Item/Gold", pos);
	}

	public void CreateGem(Vector3 pos)
	{
		CCommon.curGem++;
		ShowItem("Prefabs/Item/Gem", pos);
	}

	public void CalcBuyGoldData()
	{
		// For example, at stage 5: (4 × 5 + 4) × 10 = 240 gold for one gem.
		buyGold = (4 * CCommon.curStage + 4) * 10;
	}

	void ShowItem(string path, Vector3 pos)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(path), pos, Quaternion.identity);
		Object.Destroy(go, 1f);
	}
}
