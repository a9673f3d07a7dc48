/*
 * Runs the in-game screen's controls: it shows or hides the next-wave window, sets its stage
 * number and up to three lit stars, and switches the whole game between normal and double speed.
 */
using UnityEngine;

/// <summary>
/// In-game screen: the next-wave window and the speed button.
/// </summary>
public class CGameUI : MonoBehaviour 
{
	public GameObject		popNextWnd;
	public UILabel			stageTxt;
	public UISprite[]		star = new UISprite[3];

	public void SetActivePopNextWnd(bool _show, int _stage, int _star)
	{
		popNextWnd.SetActive(_show);
		stageTxt.text = _stage.ToString();

		// For example, _star = 2 lights the first two stars and shows the background on the third;
		// 0 or less lights none, and more than 3 lights all three.
		for (int i = 0; i < 3; i++)
		{
			if (i < _star)
				star[i].spriteName = "star";
			else
				star[i].spriteName = "star_bg";
		}
	}

	public void OnSpeedBtn()
	{
		CCommon.isDoubleSpeed = !CCommon.isDoubleSpeed;

		// timeScale scales all game time, so timers run by scaled time, such as
		// MonoBehaviour.Invoke, also run twice as fast.
		if (CCommon.isDoubleSpeed)
			Time.timeScale = 2f;
		else
			Time.timeScale = 1f;
	}
}
