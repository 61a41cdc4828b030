using UnityEngine;

/// <summary>
/// The attack bar: while shown it sweeps back and forth between minValue and maxValue, speed
/// sweeps per real second, until stop.
/// </summary>
public class CrazyBar : MonoBehaviour
{
    public float value;
    public float minValue;
    public float maxValue = 1;
    public float speed = 1;

    private bool moving;
    private float dir;

    void OnEnable()
    {
        // Each bar starts at its own point and way, so the two bars of an attack differ.
        value = Random.Range(minValue, maxValue);
        dir = Random.value < 0.5f ? -1 : 1;
        moving = true;
    }

    void Update()
    {
        if (!moving)
        {
            return;
        }
        // The battle freezes time, so the bar runs on unscaled time.
        value += dir * speed * (maxValue - minValue) * Time.unscaledDeltaTime;
        if (value >= maxValue)
        {
            value = maxValue;
            dir = -1;
        }
        else if (value <= minValue)
        {
            value = minValue;
            dir = 1;
        }
    }

    public void stop(int type)
    {
        moving = false;
    }
}
