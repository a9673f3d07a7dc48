/*
 * Passes UiMode.UM_MINIMAP to the shared CUiManager, which GameScene.Build assigns, whenever the
 * mode is initialized.
 */
using UnityEngine;

public class CMiniMapMode : CModeObject 
{
	public CUiManager uiManager;

	public override void Init()
	{
		uiManager.SetUI(UiMode.UM_MINIMAP);
	}
}
