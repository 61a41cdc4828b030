/*
 * Packs the saved objects of every DataProcess prefix into one binary stream, and writes such data
 * back into SecurePrefs. saveMapsData writes a prefix count, then for each prefix its name, a byte
 * length and a DataHash holding the .n= count and each object's keys. loadMapsData reads that
 * layout into a prefix-to-stream dictionary, which fromBinary then replays into SecurePrefs.
 * Uploads are paused while SecurePrefs is read or written.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The placed objects of the maps and floors, kept in SecurePrefs under DataProcess' prefixes (see
/// MapLayer), as one DataHash a prefix: uploaded as users/uid/map.dat, and a visited player's put
/// into SecurePrefs while it edits aux data.
/// </summary>
public class MapsPersistenceManager : MonoBehaviour
{
    public static MapsPersistenceManager instance;

    /// <summary>
    /// Keys read with getInt; fromBinary writes them back as ints because their values come back as
    /// int.
    /// </summary>
    static readonly string[] intKeys = { ".i=", ".j=", ".r=" };
    static readonly string[] stringKeys = { ".name=", ".t=" };

    /// <summary>
    /// 0 is normal data, 1 is aux data.
    /// </summary>
    int mode = 0;

    void Awake()
    {
        instance = this;
    }

    public MemoryStream saveMapsData()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        List<string> preNames = DataProcess.instance.getPreNames();
        SecurePrefs p = SecurePrefs.instance;
        // Paused for the whole loop of reads and enabled again after it.
        p.disableUpload();
        writer.Write(preNames.Count);
        foreach (string preName in preNames)
        {
            DataHash hash = new DataHash();
            int n = p.getInt(preName + ".n=", 0);
            hash.set(preName + ".n=", n);
            for (int k = 0; k < n; k++)
            {
                string s = preName + "," + k;
                foreach (string key in intKeys)
                    if (p.hasKey(s + key)) hash.set(s + key, p.getInt(s + key));
                foreach (string key in stringKeys)
                    if (p.hasKey(s + key)) hash.set(s + key, p.getString(s + key));
            }
            byte[] data = hash.save().ToArray();
            writer.Write(preName);
            // The length before the bytes lets loadMapsData cut out exactly this prefix's data;
            // two prefixes give a count of 2, then name, length and bytes twice.
            writer.Write(data.Length);
            writer.Write(data);
        }
        p.enableUpload();
        writer.Flush();
        return stream;
    }

    public Dictionary<string, MemoryStream> loadMapsData(BinaryReader reader)
    {
        Dictionary<string, MemoryStream> maps = new Dictionary<string, MemoryStream>();
        int n = reader.ReadInt32();
        for (int i = 0; i < n; i++)
        {
            string preName = reader.ReadString();
            // The length is read first, then that many bytes; a repeated prefix keeps only its
            // last stream.
            maps[preName] = new MemoryStream(reader.ReadBytes(reader.ReadInt32()));
        }
        return maps;
    }

    /// <summary>
    /// Writes through SecurePrefs, so in aux mode the maps go to its aux data only.
    /// </summary>
    public void fromBinary(Dictionary<string, MemoryStream> maps)
    {
        SecurePrefs p = SecurePrefs.instance;
        p.disableUpload();
        foreach (MemoryStream stream in maps.Values)
        {
            foreach (KeyValuePair<string, object> t in DataHash.load(new BinaryReader(stream)))
            {
                // Any value that is not an int is stored as its string form.
                if (t.Value is int)
                    p.set(t.Key, (int)t.Value);
                else
                    p.set(t.Key, t.Value.ToString());
            }
        }
        p.enableUpload();
    }

    public void editAuxData()
    {
        mode = 1;
    }

    public void editNormalData()
    {
        mode = 0;
    }

    public bool isNormalMode()
    {
        return mode == 0;
    }
}
