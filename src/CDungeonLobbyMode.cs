/*
 * Passes UiMode.UM_DUNGEONLOBBY to the shared CUiManager, which GameScene.Build assigns, whenever
 * the mode is initialized.
 */
using UnityEngine;

public class CDungeonLobbyMode : CModeObject 
{
	public CUiManager uiManager;

	public override void Init()
	{
		uiManager.SetUI(UiMode.UM_DUNGEONLOBBY);
	}
}
