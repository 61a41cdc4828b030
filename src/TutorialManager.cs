using UnityEngine;

/// <summary>
/// Tutorial state: finished once SecurePrefs holds 1 under "Tutorial", or while Globals turns the
/// tutorial off. No tutorial step is defined here.
/// </summary>
public static class TutorialManager
{
	public static bool isFinish()
	{
		return Globals.get().tutorialOff || SecurePrefs.instance.getInt("Tutorial", 0) == 1;
	}

	/// <summary>
	/// -1 once finished, else the first step.
	/// </summary>
	public static int getStep()
	{
		return isFinish() ? -1 : 0;
	}

	/// <summary>
	/// Whether the tutorial lets the object be used: with no step to point at, only once finished.
	/// </summary>
	public static bool isActive(GameObject o)
	{
		return isFinish();
	}

	/// <summary>
	/// Game events such as "SkillUsed"; no step waits for one here.
	/// </summary>
	public static void setMsg(string msg)
	{
	}
}
