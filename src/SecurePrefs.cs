/*
 * Stores ints, floats and strings in PlayerPrefs with both key and value scrambled by a fixed
 * character permutation, or, in aux mode, in an in-memory dictionary that never reaches
 * PlayerPrefs. Keys get a 'C' suffix before packing, and each normal-mode set and get also
 * forwards the plain value to MultiplayerSocial while the upload counter is zero. editAuxData and
 * editNormalData switch between the modes, and callers wrap batches in disableUpload/enableUpload
 * pairs to suppress forwarding.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecurePrefs : MonoBehaviour {

	public static SecurePrefs instance;

	/// <summary>
	/// Only characters 32 through 125 are scrambled; the 94 slots cover that range, and anything
	/// else passes through packString and unpackString unchanged.
	/// </summary>
	private static int firstChar = 32;
	private static int chars = 94;
	private static byte[] pack, unpack;

	/// <summary>
	/// mode 1 routes all access to auxData; upload counts disableUpload calls not yet matched by
	/// enableUpload, so nested pairs keep forwarding off until the outermost pair ends.
	/// </summary>
	private int mode=0, upload=0;

	private Dictionary<string,object> auxData= new Dictionary<string, object>();

	void Awake()
	{

		instance = this;

	}

	// Use this for initialization
	void Start () 
	{


		
	}

	/// <summary>
	/// Builds pack as a permutation of 0..93 by swapping each slot with a random one, and unpack as
	/// its inverse, so unpack[pack[i]] equals i. The fixed seed yields the same permutation on
	/// every run, which lets values saved in one session be read in another; it also reseeds
	/// Unity's shared random generator.
	/// </summary>
	private static void updatePack()
	{
		int seed = 305781309;
		pack = new byte[chars];
		unpack = new byte[chars];
		for(int i=0; i<chars; i++)
		{
			pack[i] = (byte)i;
		}
		UnityEngine.Random.seed = seed;
		for(int i=0; i<chars; i++)
		{
			int j = UnityEngine.Random.Range(0, chars);
			byte temp = pack[i];
			pack[i] = pack[j];
			pack[j] = temp;
		}
		for(int i=0; i<chars; i++)
		{
			unpack[pack[i]] = (byte)i;
		}
	}

	public void set(string name, int n)
	{
		// In aux mode the value is held in memory only and nothing is uploaded.
		if (mode == 1)
		{
			auxData[name] = n;
			return;
		}


		string key = SecurePrefs.packString(name + 'C');
		PlayerPrefs.SetString(key, SecurePrefs.packString(n.ToString()));

		if (upload == 0)
			MultiplayerSocial.instance.uploadData(name, n);

		
	}

	
	public void set(string name, float n)
	{
		if (mode == 1)
		{
			auxData[name] = n;
			return;
		}
		string key = SecurePrefs.packString(name + 'C');
		PlayerPrefs.SetString(key, SecurePrefs.packString(n.ToString()));
		if (upload == 0)
			MultiplayerSocial.instance.uploadData(name, n);
	}
	
	public void set(string name, string s)
	{
		if (mode == 1)
		{
			auxData[name] = s;
			return;
		}

		string key = SecurePrefs.packString(name + 'C');
		PlayerPrefs.SetString(key, SecurePrefs.packString(s));

		if (upload == 0)
			MultiplayerSocial.instance.uploadData(name, s);
	}
	
	public int getInt(string name, int n)
	{

		if (mode == 1)
		{
			// The cast must match the type stored by set, so a value stored through the float
			// overload cannot be read back through getInt.
			if (auxData.ContainsKey(name))
				return (int) auxData[name];
			else
				return n;

		}
		string key = SecurePrefs.packString(name + 'C');
		// The default is packed before being passed to PlayerPrefs so that a missing key unpacks
		// back to n; with no entry, getInt("Review", 0) packs "0", gets it back, unpacks it and
		// parses 0.
		int n2 = int.Parse(SecurePrefs.unpackString(PlayerPrefs.GetString(key, SecurePrefs.packString(n.ToString()) )));

		if (upload == 0)
			MultiplayerSocial.instance.uploadData(name, n2);

		return n2;
	}
	
	public float getFloat(string name, float n)
	{
		if (mode == 1)
		{
			if (auxData.ContainsKey(name))
				return (float)auxData[name];
			else
				return n;

		}
		string key = SecurePrefs.packString(name + 'C');
		float n2 = float.Parse(SecurePrefs.unpackString(PlayerPrefs.GetString(key, SecurePrefs.packString(n.ToString()) )));
		
		if (upload == 0)
			MultiplayerSocial.instance.uploadData(name, n2);
		
		return n2;
	}

	public string getString(string name, string s)
	{
		if (mode == 1)
		{
			if (auxData.ContainsKey(name))
				return (string)auxData[name];
			else
				return s;

		}
		string key = SecurePrefs.packString(name + 'C');
		string s2 = SecurePrefs.unpackString(PlayerPrefs.GetString(key, SecurePrefs.packString(s) ));
	

		if (upload == 0)
			MultiplayerSocial.instance.uploadData(name, s2);

		return s2;
	}

    public int getInt(string name)
    {
        return getInt(name, 0);
    }

    public float getFloat(string name)
    {
        return getFloat(name, 0);
    }

    public string getString(string name)
    {
        return getString(name, string.Empty);
    }

    public bool hasKey(string name)
	{

		if (mode == 1)
		{
			return auxData.ContainsKey(name);
			

		}

		string key = SecurePrefs.packString(name + 'C');
		return PlayerPrefs.HasKey(key);
	}


	public void deleteKey(string name)
	{

		if (mode == 1)
		{
			// In aux mode deleting does nothing, so auxData keeps the key.
			return;
		}

		string key = SecurePrefs.packString(name + 'C');
		PlayerPrefs.DeleteKey(key);
	}
	
	static string packString(string str)
	{
		if (str == null)
			return string.Empty;
		if (pack == null)
			SecurePrefs.updatePack();
		char[] chs = new char[str.Length];
		for (int i=0 ; i<str.Length ; i++)
		{
			char ch = str[i];
			int j = (int) ch;
			if (j >= SecurePrefs.firstChar && j < SecurePrefs.firstChar + SecurePrefs.chars)
			{
				// For a space (code 32), the index is 0 and the character becomes 32 + pack[0].
				ch = (char) (SecurePrefs.firstChar + SecurePrefs.pack[j-SecurePrefs.firstChar]);
			}
			chs[i] = ch;
		}

		
		return new string(chs);
	}
	
	static string unpackString(string str)
	{

		if (string.IsNullOrEmpty(str))
			return string.Empty;
		if (unpack == null)
			SecurePrefs.updatePack();
		char[] chs = new char[str.Length];
		for (int i=0 ; i<str.Length ; i++)
		{

			char ch = str[i];
			int j = (int) ch;
			if (j >= SecurePrefs.firstChar && j < SecurePrefs.firstChar + SecurePrefs.chars)
			{

				ch = (char) (SecurePrefs.firstChar + SecurePrefs.unpack[j-SecurePrefs.firstChar]);
			}
			chs[i] = ch;
		}
		string s = new string(chs);
	
		return s;
	}


	public void editAuxData(Dictionary<string,object> data=null)
	{
		// The incoming dictionary is adopted only when switching into aux mode; while already in
		// aux mode, data is ignored and auxData is kept.
		if (mode != 1)
		{

			if (data == null)
				auxData = new Dictionary<string, object>();
			else
				auxData = data;

			mode = 1;
		}
		
	}

	public void editNormalData( )
	{
		if (mode != 0)
		{	
			// auxData is left as it is; only the next editAuxData replaces it.
			mode = 0;

		}
	}

	public void concatAuxData( Dictionary<string, object> data )
	{

		foreach (KeyValuePair<string,object> t in data)
		{
			// Existing keys win: entries already in auxData are never overwritten by data.
			if (!auxData.ContainsKey(t.Key))
			{
				auxData[t.Key] = t.Value;
			}
		}


	}

	public bool isNormalMode()
	{

		return mode == 0;
	}

	public void enableUpload()
	{
		upload--;
	}

	public void disableUpload()
	{
		upload++;
	}

	public void printAuxData()
	{

		print("Aux Data: ");
		foreach(KeyValuePair<string, object> t in auxData)
		{

			print(t.Key + ": " + t.Value);

		}
	}

}
