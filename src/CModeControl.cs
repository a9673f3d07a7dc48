using UnityEngine;

/// <summary>
/// The start of the game: switches between the mode objects. Only the current mode is active.
/// </summary>
public class CModeControl : MonoBehaviour 
{
	public CModeObject[] modes;
	private CModeObject curMode;

	void Start()
	{
		CCommon.Load();
		for (int i = 0; i < modes.Length; i++)
			modes[i].gameObject.SetActive(false);

		Set("TitleMode");
	}

	public void Set(string modeName)
	{
		if (curMode != null)
		{
			curMode.Close();
			curMode.gameObject.SetActive(false);
		}

		for (int i = 0; i < modes.Length; i++)
		{
			if (modes[i].name == modeName)
				curMode = modes[i];
		}

		curMode.gameObject.SetActive(true);
		curMode.Init();
	}

	void OnApplicationPause(bool p)
	{
		curMode.Pause(p);
	}
}
