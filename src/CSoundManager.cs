/*
 * Plays a sound by spawning its prefab, for example dieMonster → "Sound/sfxPrefab_dieMonster", at
 * a position, and destroys it after time seconds.
 */
using UnityEngine;

public class CSoundManager
{
	public static CSoundManager instance = new CSoundManager();

	public void Create(enumSound sound, Vector3 pos, float time)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Sound/sfxPrefab_" + sound), pos, Quaternion.identity);
		Object.Destroy(go, time);
	}
}
