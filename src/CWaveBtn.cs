/*
 * Drives one of ten wave-select buttons on the minimap screen. Each button gets its wave from the
 * minimap's selected stage index plus the number in its object name. ChangeLockWave shows either
 * the wave number or a lock image and enables the button to match, SetStar fills up to three
 * stars, and OnWaveBtn stores the chosen wave in CCommon and asks ModeControl to switch to game
 * mode.
 */
using UnityEngine;

public class CWaveBtn : MonoBehaviour 
{
	public GameObject		waveNum;
	public GameObject		lockImg;
	/// <summary>
	/// Three star sprites, filled from left to right by SetStar.
	/// </summary>
	public UISprite[]		star = new UISprite[3];

	private void Start()
	{

	}

	private void Update()
	{

	}

	public void ChangeLockWave(bool flag)
	{
		CMiniMapUI miniMapUI = GameObject.Find("UI Root/Camera/MiniMapUI(Clone)").GetComponent<CMiniMapUI>( );
		int wave = miniMapUI.GetSelectStageIndex();
		string txt = string.Empty;

		// Button_N adds N, so index 20 on Button_3 gives 23; a name that matches none of these
		// leaves the plain index.
		if (gameObject.name == "Button_1") { wave++; }
		if (gameObject.name == "Button_2") { wave += 2; }
		if (gameObject.name == "Button_3") { wave += 3; }
		if (gameObject.name == "Button_4") { wave += 4; }
		if (gameObject.name == "Button_5") { wave += 5; }
		if (gameObject.name == "Button_6") { wave += 6; }
		if (gameObject.name == "Button_7") { wave += 7; }
		if (gameObject.name == "Button_8") { wave += 8; }
		if (gameObject.name == "Button_9") { wave += 9; }

		txt = wave.ToString();

		// Button_10 shows BOSS instead of a number, while OnWaveBtn still maps it to the index
		// plus 10.
		if (gameObject.name == "Button_10") { txt = "BOSS"; }

		waveNum.GetComponent<UILabel>().text = txt;
		// When flag is true the number is hidden, the lock is shown and the button is disabled;
		// when false, the reverse.
		waveNum.SetActive(!flag);
		lockImg.SetActive(flag);
		gameObject.GetComponent<UIButton>().isEnabled = !flag;
	}

	public void SetStar(int _num)
	{
		// All three stars are reset before filling, so a lower count clears stars set earlier; 0
		// or less leaves all empty, and 3 or more fills all.
		for (int i = 0; i < 3; i++)
			star[i].spriteName = "star_bg";

		if (_num >= 1) star[0].spriteName = "star";
		if (_num >= 2) star[1].spriteName = "star";
		if (_num >= 3) star[2].spriteName = "star";
	}

	public void OnWaveBtn()
	{
		CMiniMapUI miniMapUI = GameObject.Find("UI Root/Camera/MiniMapUI(Clone)").GetComponent<CMiniMapUI>( );
		int wave = miniMapUI.GetSelectStageIndex();

		if (gameObject.name == "Button_1") { wave++; }
		if (gameObject.name == "Button_2") { wave += 2; }
		if (gameObject.name == "Button_3") { wave += 3; }
		if (gameObject.name == "Button_4") { wave += 4; }
		if (gameObject.name == "Button_5") { wave += 5; }
		if (gameObject.name == "Button_6") { wave += 6; }
		if (gameObject.name == "Button_7") { wave += 7; }
		if (gameObject.name == "Button_8") { wave += 8; }
		if (gameObject.name == "Button_9") { wave += 9; }
		if (gameObject.name == "Button_10") { wave += 10; }

		CCommon.curStage = wave;
		// Clearing the dungeon flag makes the result screen later show stage results.
		CCommon.isDungeonMode = false;
	
		Debug.Log("On wave Btn : " + CCommon.curStage);

		CADManager.mode = enumBannerMode.none;
		GameObject modeControl = GameObject.Find("ModeControl");

		if (modeControl != null)
			modeControl.SendMessage("Set", "GameMode");
	}
}
