using UnityEngine;

/// <summary>
/// Scene light through the shader globals. Mode 0 is outdoors and follows day and night; mode 1
/// (dungeons, castle interiors) has no sun, so it stays lit.
/// </summary>
public static class Sun
{
    public static int mode;

    public static void setMode(int m)
    {
        mode = m;
        apply();
    }

    public static void apply()
    {
        // Globals' forceTime 1 or 2 holds the light at day or night.
        if (Globals.get().forceTime == 1 || Globals.get().forceTime == 2)
        {
            return;
        }
        bool night = mode == 0 && TimeSystem.isNight();
        Shader.SetGlobalColor("_LightColor", night ? Color.Lerp(Color.black, Color.white, 0.25f) : Color.white);
        Shader.SetGlobalFloat("_Night", night ? 1 : 0);
    }
}
