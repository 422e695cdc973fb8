using UnityEngine;

// The revive offer shown after death: when its countdown runs out the run ends as if it was cancelled
public class DeathCounter : MonoBehaviour
{
	public float CountTime = 5f;
	public bool isShown;

	private float _timer;

	public void OnShow(bool noDiamonds)
	{
		isShown = true;
		_timer = CountTime;
	}

	public void OnHide()
	{
		isShown = false;
	}

	void Update()
	{
		if (!isShown)
			return;

		_timer -= Time.deltaTime;
		if (_timer <= 0)
			NGuiHud.Instance.StartEndAnimation();
	}
}
