/*
 * Checks that a fresh start sets up the managers and data, then buys in the shop, restarts and
 * expects the gold, bait and skin to read back.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartTest : GameTest
{
    [Fact]
    public void StartsFromLoadingAndReadsBackWhatItSaved()
    {
        // Every singleton of the game's managers is awake, but those that wake when their screen first
        // opens and those that the game never sets.
        var later = new[] { typeof(MapScreen), typeof(PVPArena), typeof(SpellsScreen), typeof(Manager), typeof(CharapterScreen), typeof(ShareManager), typeof(DailyRewardManager) };
        foreach (var t in typeof(Globals).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !later.Contains(t)))
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.FieldType == t))
                Assert.True(f.GetValue(null) as Object != null, t.Name + "." + f.Name + " is not set");
        Assert.NotNull(Globals.castles);
        Assert.NotNull(Globals.maps);
        Assert.Equal("1,000", TextAt("Canvas/Top/Gold/Text"));

        Frames(300);
        Press("Managers/Menu", "goDirect", "2,1,0");
        Press("Canvas/Menus/Shop/Baits/Bait", "add");
        Press("Managers/Menu", "goDirect", "2,6,0");
        Press("Canvas/Menus/Shop/Skins/Ranger", "select");
        Frames(5);
        // The bait and the skin together cost 100 of the starting 1,000.
        Assert.Equal("900", TextAt("Canvas/Top/Gold/Text"));

        // After the restart, the gold, bait and skin must come from saved state.
        Restart();
        Frames(5);
        Assert.Equal("900", TextAt("Canvas/Top/Gold/Text"));
        Assert.Equal(1, ItemsAttrs.get("Bait").count);
        Assert.Equal(1, Skins.instance.getID());
    }
}
