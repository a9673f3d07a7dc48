/*
 * Keeps at most one background: SetBG destroys the one it made before, then instantiates the
 * prefab loaded from path at the origin and keeps it.
 */
using UnityEngine;

public class CBGManager
{
	public static CBGManager instance = new CBGManager();

	GameObject bg;

	public void SetBG(string path)
	{
		Object.Destroy(bg);
		bg = (GameObject)Object.Instantiate(Resources.Load(path), Vector3.zero, Quaternion.identity);
	}
}
