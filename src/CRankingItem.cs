using UnityEngine;

/// <summary>
/// One row of a dungeon lobby leaderboard.
/// </summary>
public class CRankingItem : MonoBehaviour 
{
	public UILabel rankTxt;
	public UILabel nameTxt;
	public UILabel scoreTxt;

	public void UpdateRankItem(int _rank, string _name, long _score)
	{
		rankTxt.text = _rank.ToString();
		nameTxt.text = _name;
		scoreTxt.text = _score.ToString("#,##0");
	}
}
