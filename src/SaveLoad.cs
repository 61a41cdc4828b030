using UnityEngine;

/// <summary>
/// Base of every manager that keeps data through SecurePrefs: it loads at Start, and saveAll /
/// reloadAll reach every one in the scene (reloadAll after SecurePrefs switches data).
/// </summary>
public abstract class SaveLoad : MonoBehaviour
{
	public abstract void save();

	public abstract void load();

	public virtual void Start()
	{
		load();
	}

	public virtual void Update()
	{
	}

	public static void saveAll()
	{
		foreach (SaveLoad s in FindObjectsOfType<SaveLoad>()) {
			s.save();
		}
	}

	public static void reloadAll()
	{
		foreach (SaveLoad s in FindObjectsOfType<SaveLoad>()) {
			s.load();
		}
	}
}
