using UnityEngine;

/// <summary>
/// Shop popup of the dungeon lobby.
/// </summary>
public class CShopPop : MonoBehaviour 
{
	public UILabel gemTxt;

	public void SetActivePop()
	{
		gemTxt.text = CCommon.curGem.ToString();
	}

	public void OnCloseBtn()
	{
		gameObject.SetActive(false);
		CCommon.isActiveShopPop = false;
	}
}
