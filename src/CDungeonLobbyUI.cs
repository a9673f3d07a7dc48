/*
 * Runs the dungeon lobby screen. Start localizes the labels, finds 25 ranking rows in each of two
 * grids and, if connected, asks Google Play for the top 25 global scores for the current time
 * span. When the score-loaded event fires, the handler fills the grid that matches lbTimeSpan and
 * the player's own record line. The tab buttons change lbTimeSpan before requesting again, so the
 * span held when the callback arrives decides which grid is filled. The handler is subscribed in
 * Start and removed when leaving through the back or game-start buttons. Escape closes the shop
 * popup if it is open, otherwise it goes back, and it does nothing while the daily quest popup is
 * active.
 */
using UnityEngine;

public class CDungeonLobbyUI : MonoBehaviour {
	CRankingItem[] allRankItem = new CRankingItem[25];
	CRankingItem[] weekRankItem = new CRankingItem[25];

	public GameObject gridAll;
	public GameObject gridWeek;

	GameObject[] allRankObj = new GameObject[25];
	GameObject[] weekRankObj = new GameObject[25];

	public UILabel myRankTxt;
	public UILabel myWaveTxt;
	public UILabel myScoreTxt;

	GPLeaderBoard loadedLeaderBoard;
	GPBoardTimeSpan lbTimeSpan = GPBoardTimeSpan.ALL_TIME;

	public GameObject shopPopPrefab;
	GameObject shopPop;

	public UIButton rankingBtn;
	public UIButton achieveBtn;

	public UILabel leaderbordTitleTxt;
	public UILabel myRecordTitleTxt;
	public UILabel rankCategoryTxt;
	public UILabel scoreCategoryTxt;
	public UILabel gameStartBtnTxt;

	public UILabel[] alltimeBtnTxt = new UILabel[2];
	public UILabel[] weeklyBtnTxt = new UILabel[2];

	void Start () {
		leaderbordTitleTxt.trueTypeFont = CCommon.SetFont();
		myRecordTitleTxt.trueTypeFont = CCommon.SetFont();
		rankCategoryTxt.trueTypeFont = CCommon.SetFont();
		scoreCategoryTxt.trueTypeFont = CCommon.SetFont();
		gameStartBtnTxt.trueTypeFont = CCommon.SetFont();

		// Each label array is declared with two entries, so both the all-time and the weekly tab
		// buttons get the font and text.
		for ( int i=0; i<2; ++i){
		alltimeBtnTxt[i].trueTypeFont = CCommon.SetFont();
		weeklyBtnTxt[i].trueTypeFont = CCommon.SetFont();
		}

		leaderbordTitleTxt.text=CDataBase.getText( 5 );
		myRecordTitleTxt.text=CDataBase.getText( 6 );
		rankCategoryTxt.text=CDataBase.getText( 7 );
		scoreCategoryTxt.text=CDataBase.getText( 8 );
		gameStartBtnTxt.text=CDataBase.getText( 11 );

		for ( int i=0; i<2; ++i){
			alltimeBtnTxt[i].text=CDataBase.getText( 10 );
			weeklyBtnTxt[i].text=CDataBase.getText( 9 );
		}

		for ( int i=0; i<25; ++i){
			// Each grid must contain children named rankingItem_1 through rankingItem_25; all rows
			// start hidden until scores arrive.
			allRankObj[i] = gridAll.transform.FindChild( "rankingItem_"+(i+1) ).gameObject;

			weekRankObj[i] = gridWeek.transform.FindChild( "rankingItem_"+(i+1) ).gameObject;

			allRankObj[i].SetActive(false);
			weekRankObj[i].SetActive(false);
		}

		// The handler is attached before the request is sent so the response cannot arrive
		// unheard.
		GooglePlayManager.ActionScoreRequestReceived += ActionScoreRequestReceived;
		if( GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED ) { 
			// Scores are requested only when a connection exists; otherwise every row stays
			// hidden.
			SA_Singleton<GooglePlayManager>.instance.LoadTopScores ("YOUR_LEADERBOARD_ID", lbTimeSpan,   GPCollectionType.GLOBAL, 25);
		}
		// The shop popup is created once under the lobby, reset to the local origin and unit
		// scale, then hidden until OnShopPopBtn opens it.
		shopPop = (GameObject)GameObject.Instantiate( shopPopPrefab );
		shopPop.transform.parent = gameObject.transform;
		shopPop.transform.localPosition = Vector3.zero;
		shopPop.transform.localScale = new Vector3(1f,1f,1f);
		shopPop.SetActive( false );
	}

	void UpdateScoresDisplay() {

		for ( int i=0; i<25; ++i){


			// Ranks are 1-based, so row i shows rank i+1.
			GPScore score = loadedLeaderBoard.GetScore(i+1, lbTimeSpan, GPCollectionType.GLOBAL);

			// A missing score hides that row in the grid for the current span; with only 10
			// entries, rows 11 to 25 are hidden.
			if( score == null ) { 
				if ( lbTimeSpan == GPBoardTimeSpan.ALL_TIME ) {
					allRankObj[i].SetActive(false);
				}
				else {
					weekRankObj[i].SetActive(false);
				}
				continue;
			}else{
				if ( lbTimeSpan == GPBoardTimeSpan.ALL_TIME ) {
					allRankObj[i].SetActive(true);
				}
				else {
					weekRankObj[i].SetActive(true);
				}
			}
		
			if( lbTimeSpan == GPBoardTimeSpan.ALL_TIME) {
				// The row component is looked up by the same child name on every refresh.
				allRankItem[i] = gridAll.transform.FindChild( "rankingItem_"+(i+1) ).GetComponent<CRankingItem>();
			}
			else {
				weekRankItem[i] = gridWeek.transform.FindChild( "rankingItem_"+(i+1) ).GetComponent<CRankingItem>();
			}

			// The score's player id is resolved to a player record so the row can show a name.
			GooglePlayerTemplate player = SA_Singleton<GooglePlayManager>.instance.GetPlayerById(score.playerId);

			if( lbTimeSpan == GPBoardTimeSpan.ALL_TIME ) { 
				allRankItem[i].UpdateRankItem ( i+1, player.name, score.score );
			}
			else { 
				weekRankItem[i].UpdateRankItem ( i+1, player.name, score.score );
			}
		}

		// If the player has no entry for this span, the record labels keep their previous text.
		GPScore myScore = loadedLeaderBoard.GetCurrentPlayerScore(lbTimeSpan, GPCollectionType.GLOBAL);

		if ( myScore != null ) { 
			// The same score fills both labels, truncated to int for the wave label and
			// thousands-grouped for the score label.
			SetMyRank ( myScore.rank, (int)myScore.score, myScore.score );
		}
	}

	void ActionScoreRequestReceived (GooglePlayResult obj) {
		SA_StatusBar.text = "Scores Load Finished";
		// The leaderboard is read from the manager once loading finishes; if it is null, the
		// message is logged and the rows stay as they were.
		loadedLeaderBoard = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard("YOUR_LEADERBOARD_ID");
		if( loadedLeaderBoard == null) {
			Debug.Log("No Leaderboard found");
			return;
		}
		UpdateScoresDisplay();
	}

	void Update () {
		// The connection state is polled every frame so both buttons follow it.
		if( GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED ) { 
			rankingBtn.isEnabled = true;
			achieveBtn.isEnabled = true;
		}else{ 
			rankingBtn.isEnabled = false;
			achieveBtn.isEnabled = false;
		}

		// Each Escape press closes only one layer: the shop popup first, then the lobby itself.
		if ( Input.GetKeyUp( KeyCode.Escape ) && !CCommon.isActiveDailyQuestPop ) { 
			if ( CCommon.isActiveShopPop ) { 
				shopPop.GetComponent<CShopPop>().OnCloseBtn();
			}else{
				OnBackBtn();
			}
		}
	}

	void SetMyRank ( int _rank, int _wave, decimal _score ) { 
		myRankTxt.text = _rank.ToString();
		myWaveTxt.text = _wave.ToString();
		myScoreTxt.text = _score.ToString( "#,##0" );
	}

	public void OnAllTimeRankTabBtn() {
		if( GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED ) { 
			// The span is set before the request so the callback fills the all-time grid.
			lbTimeSpan = GPBoardTimeSpan.ALL_TIME;

			SA_Singleton<GooglePlayManager>.instance.LoadTopScores ("YOUR_LEADERBOARD_ID", lbTimeSpan, GPCollectionType.GLOBAL, 25);
		}
	}

	public void OnWeeklyRankTabBtn() {
		if( GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED ) { 
			// The span is set before the request so the callback fills the weekly grid.
			lbTimeSpan = GPBoardTimeSpan.WEEK;

			SA_Singleton<GooglePlayManager>.instance.LoadTopScores ("YOUR_LEADERBOARD_ID", lbTimeSpan, GPCollectionType.GLOBAL, 25);
		}
	}

	public void OnBackBtn () {

		// The mode switch goes through SendMessage on an object found by name; if that object is
		// absent, nothing switches, but the handler is still removed.
		GameObject obj = GameObject.Find( "ModeControl" );
		
		if ( obj != null ) {
			obj.SendMessage( "Set", "TitleMode" );
		}

		GooglePlayManager.ActionScoreRequestReceived -= ActionScoreRequestReceived;
	}

	public void OnGameStartBtn () {

		// The dungeon run starts at stage 1, with the dungeon flag set before the mode switch.
		CCommon.curStage = 1;
		CCommon.isDungeonMode = true;

		GameObject obj = GameObject.Find( "ModeControl" );
		
		if ( obj != null ) {
			obj.SendMessage( "Set", "GameMode" );
		}

		GooglePlayManager.ActionScoreRequestReceived -= ActionScoreRequestReceived;
	}

	public void OnRankBtn () {

		Debug.Log ( "On Rank Btn" );

		CLBnAM.ShowLeaderboard ();
	}

	public void OnAchieveBtn () {

		Debug.Log ( "On Achieve Btn" );

		CLBnAM.ShowAchievement ();
	}

	public void OnShopPopBtn() { 

		Debug.Log ( "On Shop Pop Btn" );

		shopPop.SetActive( true );

		shopPop.GetComponent<CShopPop>().SetActivePop();

		// Update reads this flag to send Escape to the popup instead of leaving the lobby.
		CCommon.isActiveShopPop = true;
	}
}
