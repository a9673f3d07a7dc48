using UnityEngine;

/// <summary>
/// Sits on "UI Root/Camera" and keeps one screen prefab as its child at a time.
/// </summary>
public class CUiManager : MonoBehaviour 
{
	// Indexed by UiMode.
	private string[] uiNames = { "GameUI", "ResultUI", "MiniMapUI", "DungeonLobbyUI", "TitleUI" };
	private GameObject curUI;

	public void SetUI(UiMode mode)
	{
		if (curUI != null)
			Destroy(curUI);

		curUI = (GameObject)Instantiate(Resources.Load("UI/Prefabs/" + uiNames[(int)mode]));
		curUI.transform.parent = transform;
		curUI.transform.localPosition = Vector3.zero;
		curUI.transform.localScale = new Vector3(1f, 1f, 1f);
	}
}
