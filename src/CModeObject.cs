using UnityEngine;

/// <summary>
/// Base of every mode object that CModeControl switches between.
/// </summary>
public class CModeObject : MonoBehaviour 
{
	public virtual void Init()
	{
	}

	public virtual void Close()
	{
	}

	public virtual void Pause(bool isPause)
	{
	}
}
