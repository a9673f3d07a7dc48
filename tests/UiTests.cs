using UnityEngine;
using Xunit;

public class UiTests
{
	[Fact]
	public void DailyQuestRowSetBeforeItsFirstFrameKeepsItsState()
	{
		GameScene.Build();
		CDailyQuestItem done = Engine.Create<CDailyQuestItem>("done");
		CDailyQuestItem claim = Engine.Create<CDailyQuestItem>("claim");
		done.ChangeGetRewardBtnState(GetRewardBtnState.Done);
		claim.ChangeGetRewardBtnState(GetRewardBtnState.Get);
		Engine.Step(0.1f);

		Assert.True(done.DoneTxt.activeSelf);
		Assert.False(done.progressBar.activeSelf);
		Assert.True(claim.getReward.activeSelf);
		Assert.True(claim.getRewardBtn.isEnabled);
	}

	[Fact]
	public void LobbyShowsALeaderboardThatAnswersDuringTheRequest()
	{
		GameScene.Build();
		GooglePlayConnection.state = GPConnectionState.STATE_CONNECTED;
		SA_Singleton<GooglePlayManager>.instance.SubmitScore(CLBnAM.leaderboardId, "p2", "Kim", 1200);
		CLBnAM.SummitScore(800);
		Engine.Step(0.1f);
		GameScene.modeControl.Set("DungeonLobbyMode");
		Engine.Step(0.1f);

		GameObject row = GameObject.Find("UI Root/Camera/DungeonLobbyUI(Clone)/gridAll/rankingItem_1");
		Assert.Equal("Kim", row.GetComponent<CRankingItem>().nameTxt.text);
		Assert.Equal("2", GameScene.Screen("DungeonLobbyUI").GetComponent<CDungeonLobbyUI>().myRankTxt.text);
		Assert.Null(GameObject.Find("UI Root/Camera/DungeonLobbyUI(Clone)/gridAll/rankingItem_3"));
	}
}
