using System.Collections;
using UnityEngine;

public static class CoroutineUtil
{
    /// <summary>
    /// Waits real seconds, whatever the time scale.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float end = Time.realtimeSinceStartup + time;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
    }
}
