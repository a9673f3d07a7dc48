/*
 * Spawns the prefab named after the effect, for example boom → "effect/eftPrefab_boom", at a
 * position and scale, and destroys it one second later.
 */
using UnityEngine;

public class CEffectManager
{
	public static CEffectManager instance = new CEffectManager();

	public void CreateEffect(enumEffect effect, Vector3 pos, Vector3 scale)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("effect/eftPrefab_" + effect), pos, Quaternion.identity);
		go.transform.localScale = scale;
		Object.Destroy(go, 1f);
	}
}
