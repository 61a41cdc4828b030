/*
 * Holds key/value pairs and turns them into a binary stream and back. set overwrites a key, and
 * concat adds only keys not yet present. save writes a count, then each key, a one-byte type tag
 * and the value. The static load reads that layout into a new dictionary without touching any
 * instance, so its result is merged in through concat.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Key/value store of what SecurePrefs reads and writes, uploaded as users/uid/data.dat.
/// </summary>
public class DataHash
{
    Dictionary<string, object> hash = new Dictionary<string, object>();

    public void set(string key, object value)
    {
        hash[key] = value;
    }

    /// <summary>
    /// Keys already set here are newer than the loaded ones, so only missing keys are taken.
    /// </summary>
    public void concat(Dictionary<string, object> data)
    {
        foreach (KeyValuePair<string, object> t in data)
        {
            if (!hash.ContainsKey(t.Key))
                hash[t.Key] = t.Value;
        }
    }

    public MemoryStream save()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(hash.Count);
        foreach (KeyValuePair<string, object> t in hash)
        {
            writer.Write(t.Key);
            // Tag 0 is int and 1 is float; any other value is written as its ToString under tag 2
            // (null as an empty string), so it reads back as a string, not its first type.
            if (t.Value is int)
            {
                writer.Write((byte)0);
                writer.Write((int)t.Value);
            }
            else if (t.Value is float)
            {
                writer.Write((byte)1);
                writer.Write((float)t.Value);
            }
            else
            {
                writer.Write((byte)2);
                writer.Write(t.Value == null ? string.Empty : t.Value.ToString());
            }
        }
        writer.Flush();
        // The stream comes back positioned at the end of the data, so a reader must rewind it
        // first.
        return stream;
    }

    public static Dictionary<string, object> load(BinaryReader reader)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Any tag other than 0 or 1 is read as a string, matching save's fallback.
        int n = reader.ReadInt32();
        for (int i = 0; i < n; i++)
        {
            string key = reader.ReadString();
            byte type = reader.ReadByte();
            if (type == 0)
                data[key] = reader.ReadInt32();
            else if (type == 1)
                data[key] = reader.ReadSingle();
            else
                data[key] = reader.ReadString();
        }
        return data;
    }
}
