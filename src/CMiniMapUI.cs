using UnityEngine;

/// <summary>
/// World map screen; the wave buttons read the selected world from it.
/// </summary>
public class CMiniMapUI : MonoBehaviour 
{
	void Start()
	{
		// Stages past the best one reached stay locked.
		for (int i = 1; i <= 10; i++)
		{
			CWaveBtn btn = transform.FindChild("Button_" + i).GetComponent<CWaveBtn>();
			int stage = GetSelectStageIndex() + i;
			btn.ChangeLockWave(stage > CCommon.maxStage);
			btn.SetStar(CCommon.stageStar[stage]);
		}
	}

	/// <summary>
	/// First stage index of the world of the best stage reached: maxStage 1..10 gives 0, 11..20
	/// gives 10; past stage 300 the last world, 290.
	/// </summary>
	public int GetSelectStageIndex()
	{
		return Mathf.Min(CCommon.maxStage - 1, 299) / 10 * 10;
	}
}
