/*
 * Builds the end-of-game result screen in Start, choosing the dungeon score, full-clear or defeat
 * view from CCommon state, and shows a random tip and a share prompt. The share, home and retry
 * handlers ignore clicks for the first second. After that, share posts the wave reached and grants
 * one curGem at most once per 180 minutes, while home and retry ask ModeControl to change mode and
 * call the ad manager's ShowCount. Escape acts as the home button.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultUI : MonoBehaviour
{
	public GameObject 			mainPanel;
	public UILabel		 		clearWaveTxt;
	public UILabel 				clearWave;
	public UILabel		 		maxWave;
	public UILabel				maxWaveTxt;
	public UILabel 				tipTxt;
	public GameObject 			defeat;
	public GameObject 			congratulation;
	public GameObject			result;
	/// <summary>
	/// Seconds left before the buttons respond; set to 1 in Start and counted down in Update.
	/// </summary>
	private float				resultTime;
	/// <summary>
	/// Whether sharing now earns the reward; only CheckShareTicket sets it.
	/// </summary>
	private bool				shareTicket		= false;
	public GameObject			shareTipObj;
	public UILabel				shareTip;
	public UILabel				homeBtnTxt;
	public UILabel				retryBtnTxt;

    void Start()
    {
		// When isFree is set, the main panel moves 320 units right.
		if (CCommon.isFree)
			mainPanel.transform.localPosition = new Vector2(320, 0);
		else
			mainPanel.transform.localPosition = new Vector2(0, 0);

		homeBtnTxt.trueTypeFont		= CCommon.SetFont();
		retryBtnTxt.trueTypeFont	= CCommon.SetFont();

		homeBtnTxt.text				= CDataBase.getText(120);
		retryBtnTxt.text			= CDataBase.getText(45);

		clearWaveTxt.trueTypeFont = CCommon.SetFont();
		maxWaveTxt.trueTypeFont = CCommon.SetFont();
		// Counts every time a result screen starts.
		CCommon.playCnt++;

		resultTime = 1.0f;

		if (CCommon.isDungeonMode == true)
		{
			result.SetActive(true);
			congratulation.SetActive(false);
			defeat.SetActive(false);

			// The best dungeon score is updated before display, so the shown best is never below
			// the current score.
			if (CCommon.dungeonScore > CCommon.maxDungeonScore)
				CCommon.maxDungeonScore = CCommon.dungeonScore;

			clearWaveTxt.text = CDataBase.getText(8);
			maxWaveTxt.text = CDataBase.getText(121);
			clearWave.text = CCommon.dungeonScore.ToString();
			maxWave.text = CCommon.maxDungeonScore.ToString();

			// The dungeon score is submitted each time this screen opens in dungeon mode.
			CLBnAM.SubmitScore(CCommon.dungeonScore);
		}
		else
		{
			result.SetActive(false);
			maxWaveTxt.text = CDataBase.getText(52);

			// Clearing stage 300 counts as a full clear and shows the congratulation view; any
			// other stage shows the defeat view.
			if (CCommon.curStage > 300)
			{
				congratulation.SetActive(true);
				defeat.SetActive(false);

				clearWaveTxt.text = CDataBase.getText(122);
				clearWave.text = "300";
				maxWave.text = "300";
			}
			else
			{
				congratulation.SetActive(false);
				defeat.SetActive(true);

				clearWaveTxt.text = CDataBase.getText(51);
				// The defeat view shows the current stage next to the best stage.
				clearWave.text = "" + CCommon.curStage;
				maxWave.text = "" + CCommon.maxStage;
			}
		}
	
		tipTxt.text = GetTipsText();
	
		// The prompt language follows CCommon.language, while OnShareBtn picks its message by the
		// device system language.
		if (CCommon.language == enumLanguage.kr)
			SetStringShareTip("지금 공유하면 티켓을 \n하나 얻을 수 있습니다.");
		else
			SetStringShareTip("Share now! you can get 1 ticket.");
	

		CheckShareTicket();
    }

	private void CheckShareTicket()
	{
		// Ticks are 100 ns each, so dividing by 10000, then 1000, then 60 gives minutes; for
		// example 2 hours since the last share gives 120, under 180, so the tip stays hidden.
		long time = (System.DateTime.Now.Ticks - CCommon.lastShareTicketTime)/10000/1000/60;

		if (time < 180)
		{
			SetActiveShareTip(false);
			shareTicket = false;
		}
		else
		{
			SetActiveShareTip(true);
			shareTicket = true;
		}
	}

	public void SetActiveShareTip(bool _flag)
	{
		shareTipObj.SetActive(_flag);
	}

	public void SetStringShareTip(string _txt)
	{
		shareTip.text = _txt;
	}

	void Update()
	{
		if (resultTime > 0)
			resultTime -= Time.smoothDeltaTime;

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape goes through OnHomBtn, so the same one-second wait applies.
			OnHomBtn();
		}
	}

	public void OnShareBtn()
	{
		if (resultTime > 0) return;

		Debug.Log("Result Share");

		if (Application.systemLanguage == SystemLanguage.Korean)
		{
			UM_ShareUtility.ShareMedia("잡아라! 몬스터를 즐겨보세요.", "" + Mathf.Floor(CCommon.curStage) + "웨이브까지 도달하였습니다! 더 높은 웨이브에 도전해 보세요. #잡아라몬스터 http://games.example/applink/getmonster.html");
		}
		else
		{
			UM_ShareUtility.ShareMedia("Fun with Get! Monster", "Your wave is " + Mathf.Floor(CCommon.curStage) + ". Try higher waves. #GetMonster http://games.example/applink/getmonster.html");
		}

		// The reward is decided before the share time is reset.
		if (shareTicket == true)
		{
			CCommon.curGem++;
			CCommon.Save();
		}

		CCommon.lastShareTicketTime = System.DateTime.Now.Ticks;
		// Saves the tick count as a string under the sharetime key.
		PlayerPrefs.SetString("sharetime", CCommon.lastShareTicketTime.ToString());
		PlayerPrefs.Save();

		// The elapsed time is now 0, so this hides the tip and clears shareTicket until 180
		// minutes pass.
		CheckShareTicket();
	}

	public void OnHomBtn()
	{
		if (resultTime > 0) return;

		GameObject modeControl = GameObject.Find("ModeControl");

		if (modeControl != null)
		{
			// Home returns to the dungeon lobby or to the minimap, depending on the mode.
			if (CCommon.isDungeonMode == true)
				modeControl.SendMessage("Set", "DungeonLobbyMode");
			else
				modeControl.SendMessage("Set", "MiniMapMode");
		}	
		CADManager.instance.ShowCount(3);
	}

	public void OnTryAgainBtn()
	{
		if (resultTime > 0) return;

		GameObject modeControl = GameObject.Find("ModeControl");
		if (modeControl != null)
			modeControl.SendMessage("Set", "GameMode");	
		
		CADManager.instance.ShowCount(3);
	}

	private string GetTipsText()
	{
		List<string> tips = new List<string>();

		tips.Add(CDataBase.getText(56));
		tips.Add(CDataBase.getText(57));
		tips.Add(CDataBase.getText(58));
		tips.Add(CDataBase.getText(59));
		tips.Add(CDataBase.getText(60));
		tips.Add(CDataBase.getText(61));

		// The integer upper bound is left out, so each of the six tips, indices 0 to 5, has an
		// equal chance.
		return tips[Random.Range(0, tips.Count)];
	}
}
