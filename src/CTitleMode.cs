/*
 * Passes UiMode.UM_TITLE to the shared CUiManager, which GameScene.Build assigns, whenever the
 * mode is initialized.
 */
using UnityEngine;

public class CTitleMode : CModeObject 
{
	public CUiManager uiManager;

	public override void Init()
	{
		uiManager.SetUI(UiMode.UM_TITLE);
	}
}
