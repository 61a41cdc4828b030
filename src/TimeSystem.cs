using UnityEngine;

/// <summary>
/// Day and night follow each other every dayDuration seconds; the day and night potions move the
/// cycle to the start of a day or a night.
/// </summary>
public static class TimeSystem
{
    static float dayDuration = 600;

    static float offset;

    public static bool isNight()
    {
        return Mathf.Repeat(Time.unscaledTime + offset, dayDuration * 2) >= dayDuration;
    }

    public static void setToDay()
    {
        offset = -Time.unscaledTime;
        Sun.apply();
    }

    public static void setToNight()
    {
        offset = dayDuration - Time.unscaledTime;
        Sun.apply();
    }
}
