using UnityEngine;

/// <summary>
/// Loading panel shown while waiting on the network; it hides itself after the timeout.
/// </summary>
public class LoadingManager : MonoBehaviour
{
	public static LoadingManager instance;
	public GameObject screen;

	float hideTime;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if (screen.activeSelf && Time.unscaledTime >= hideTime) {
			hide();
		}
	}

	public void show(float timeout)
	{
		hideTime = Time.unscaledTime + timeout;
		screen.SetActive(true);
	}

	public void hide()
	{
		screen.SetActive(false);
	}
}
