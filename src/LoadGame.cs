using UnityEngine;

internal class LoadGame : MonoBehaviour
{
	private float m_time;
	private float m_max = 1;

	public UILabel LabelRef;

	void OnEnable()
	{
		#if UNITY_ANDROID
		TapjoyHolder.HideBanner();
		#endif
	}

	public void ResetState()
	{
		m_time = 0;
	}

	public void Update()
	{
		m_time += Time.deltaTime;
		if (m_time >= m_max)
		{
			SceneHelper.Load(SceneHelper.GameView, true);
		}
	}
}
