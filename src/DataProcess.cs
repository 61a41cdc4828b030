/*
 * Totals the player's stars from three sources. These are every object under the Objects/Objects
 * resources path, weighted by its count; items saved in SecurePrefs under each floor and map
 * prefix; and every castle marked avalible.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataProcess : MonoBehaviour
{
    public static DataProcess instance;

    public string[] floorsPreNames;
    public string[] mapsPreNames;

    void Awake()
    {
        instance = this;
    }

    public int countStars()
    {
        int total = 0;
        var items = Resources.LoadAll("Objects/Objects/");
        foreach (var i in items)
        {
            ItemAttrs att = ItemsAttrs.get(i.name);
            total += att.stars * att.count;
        }

        var f = getPreNames();

        SecurePrefs.instance.disableUpload();

        foreach (var s in f)
        {
            // For a prefix s, s+".n=" holds the item count and s+","+j+".name=" the name of item
            // j. Example: n=3 adds the stars of three named items.
            int amt = SecurePrefs.instance.getInt(s + ".n=", 0);
            for (int j = 0; j < amt; j++)
            {
                string name = SecurePrefs.instance.getString(s + "," + j + ".name=", string.Empty);
                total += ItemsAttrs.get(name).stars;
            }
        }

        SecurePrefs.instance.enableUpload();

        for (int i = 0; i < CastleAttrs.attrs.castlesAttrs.Length; i++)
        {
            var c = CastleAttrs.get(CastleAttrs.attrs.castlesAttrs[i].name);
            if (c.avalible)
                total += c.stars;
        }

        return total;
    }

    public List<string> getPreNames()
    {
        // Floor prefixes come first, then map prefixes.
        var l = new List<string>(floorsPreNames);
        l.AddRange(mapsPreNames);
        return l;
    }
}
