using UnityEngine;

public class CGaugeBase : MonoBehaviour
{
	public void UpdateGauge(float rate)
	{
		// The rate (0 to 1) is shown as the x scale; y and z are kept.
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Clamp(rate, 0f, 1f);
		transform.localScale = scale;
	}
}
