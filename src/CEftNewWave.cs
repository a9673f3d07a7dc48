/*
 * Puts the wave number on the banner label, for example 3 → "WAVE 3".
 */
using UnityEngine;

public class CEftNewWave : MonoBehaviour
{
	public UILabel	waveTxt;

	public void SetText(int wave)
	{
		waveTxt.text = "WAVE " + wave;
	}
}
