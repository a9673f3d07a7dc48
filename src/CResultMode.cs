/*
 * Passes UiMode.UM_RESULT to the shared CUiManager, which GameScene.Build assigns, whenever the
 * mode is initialized.
 */
using UnityEngine;

public class CResultMode : CModeObject 
{
	public CUiManager uiManager;

	public override void Init()
	{
		uiManager.SetUI(UiMode.UM_RESULT);
	}
}
