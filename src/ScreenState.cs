/*
 * Holds at most one SoundFade per layer. setMusic deactivates the layer's previous piece before
 * activating the new one, and resetMusic does nothing for an empty layer.
 */
using System.Collections.Generic;

/// <summary>
/// Music over the screen's own, one piece per layer.
/// </summary>
public static class ScreenState
{
    private static Dictionary<int, SoundFade> music = new Dictionary<int, SoundFade>();

    public static void setMusic(SoundFade fade, int layer)
    {
        resetMusic(layer);
        music[layer] = fade;
        fade.gameObject.SetActive(true);
    }

    public static void resetMusic(int layer)
    {
        SoundFade fade;
        if (music.TryGetValue(layer, out fade))
        {
            fade.gameObject.SetActive(false);
            music.Remove(layer);
        }
    }
}
