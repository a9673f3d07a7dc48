/*
 * Shows one daily quest row with the mission text, a progress gauge, the reward amount and icon,
 * and a reward button whose state decides which panel is visible. Callers set the reward type,
 * value, index and text before Start runs, because Start reads those fields to pick the icon and
 * the amount label. UpdateGauge moves the row from Yet to Get once progress reaches its maximum.
 * OnGetRewardBtn adds the reward to CCommon's gem or gold total, writes -1 into this row's slot of
 * CCommon.dailyQuestCur and saves.
 */
using UnityEngine;

public class CDailyQuestItem : MonoBehaviour {
	public UILabel missionDetail;
	public UIButton getRewardBtn;
	public GameObject progressBar;
	public UILabel progressTxt;
	public GameObject getReward;
	public UILabel rewardValueTxt;
	public GameObject DoneTxt;
	public GameObject gemSpr;
	public GameObject goldSpr;

	GetRewardBtnState rewardBtnState;

	public RewardType rewardType;
	public int rewardValue;
	int idx;

	void Start () {
		// Reapplies whatever state was stored before Start, or the field's default value if none
		// was set, so the panels match that state.
		ChangeGetRewardBtnState ( rewardBtnState );

		// Both icons are hidden first so at most one shows; a reward type other than gem or gold
		// leaves both hidden.
		gemSpr.SetActive ( false );
		goldSpr.SetActive ( false );

		if ( rewardType == RewardType.gem ) {
			gemSpr.SetActive ( true );
		}

		if ( rewardType == RewardType.gold ) {
			goldSpr.SetActive ( true );
		}

		SetRewardValueText ();
	}

	void Update () {
	
	}

	void SetRewardValueText() { 
		// The "#,##0" format groups thousands with no decimals, so 12345 becomes "12,345".
		rewardValueTxt.text = rewardValue.ToString( "#,##0" );
	}

	void SetEnableGetRewardBtn ( bool _flag ) {
		getRewardBtn.isEnabled = _flag;
	}

	public void SetIdx ( int _idx ) { 
		idx = _idx;
	}

	public void ChangeGetRewardBtnState ( GetRewardBtnState _state ) { 
		rewardBtnState = _state;

		// All three panels are hidden first so only the one for the new state shows; a state other
		// than Yet, Get or Done leaves all three hidden.
		progressBar.SetActive( false );
		getReward.SetActive ( false );
		DoneTxt.SetActive ( false );

		if ( rewardBtnState == GetRewardBtnState.Yet ) { 
			SetEnableGetRewardBtn( false );
			progressBar.SetActive( true );
		}

		if ( rewardBtnState == GetRewardBtnState.Get ) { 
			SetEnableGetRewardBtn( true );
			getReward.SetActive( true );
		}

		if ( rewardBtnState == GetRewardBtnState.Done ) { 
			SetEnableGetRewardBtn( false );
			DoneTxt.SetActive( true );
		}
	}

	public void SetRewardType ( RewardType _type ) { 
		rewardType = _type;
	}

	public void SetRewardValue ( int _value ) { 
		rewardValue = _value;
	}

	public void SetMissionDetail ( string _txt ) { 
		missionDetail.trueTypeFont = CCommon.SetFont();
		missionDetail.text = _txt;
	}

	public void UpdateGauge ( int _cur, int _max ) { 
		// The cast to float comes before the division, so 3 of 5 gives 0.6 instead of the integer
		// result 0; a _max of 0 gives Infinity or NaN rather than an exception.
		progressBar.GetComponent<UISlider>().value = (float)_cur/_max;

		progressTxt.text = _cur+"/"+_max;

		// Only a Yet row is promoted, so a Done row is never reset; for example, 5/5 switches Yet
		// to Get.
		if ( rewardBtnState == GetRewardBtnState.Yet && _cur >= _max ) { 
			ChangeGetRewardBtnState( GetRewardBtnState.Get );
		}
	}

	public void OnGetRewardBtn() {
		if ( rewardType == RewardType.gem ) { 
			CCommon.curGem += rewardValue;
		}

		if ( rewardType == RewardType.gold ) { 
			CCommon.curGold += rewardValue;
		}
		// idx must already have been set through SetIdx, because it picks which slot of the shared
		// array is overwritten before saving.
		CCommon.dailyQuestCur[idx] = -1;
		CCommon.Save();
	}
}
