/*
 * Keeps saved settings as a key-to-bytes map in memory and mirrors it to a single file. Create
 * reloads the map from disk, and every Set or DeleteAll rewrites the whole file. The typed getters
 * return the caller's default for a missing key.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The save: keys to values kept as bytes through SerializationUtils, written to one file under
/// the persistent data path on every change and read back when created.
/// </summary>
public class SaveGameManager
{
	#region Variables
	/// <summary>
	/// Set true at the end of Create.
	/// </summary>
	public bool fullyLoaded;

	Dictionary<string, byte[]> values = new Dictionary<string, byte[]>();
	#endregion

	public SaveGameManager()
	{
		Create();
	}

	string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "savegame.dat"); }
	}

	#region Load & Save
	public void Create()
	{
		values.Clear();
		if (File.Exists(FilePath))
		{
			using (var reader = new BinaryReader(File.OpenRead(FilePath)))
			{
				// File layout: an entry count, then for each entry a length-prefixed string key, a
				// byte count and the bytes, in the same order Save writes them.
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					string key = reader.ReadString();
					// A key repeated in the file keeps its last value.
					values[key] = reader.ReadBytes(reader.ReadInt32());
				}
			}
		}
		fullyLoaded = true;
	}

	void Save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		// File.Create truncates an existing file, so the file holds exactly the current map.
		using (var writer = new BinaryWriter(File.Create(FilePath)))
		{
			writer.Write(values.Count);
			foreach (var pair in values)
			{
				writer.Write(pair.Key);
				writer.Write(pair.Value.Length);
				writer.Write(pair.Value);
			}
		}
	}

	public void DeleteAll()
	{
		values.Clear();
		Save();
	}
	#endregion

	#region Get & Set
	public bool HasKey(string key)
	{
		return values.ContainsKey(key);
	}

	void Set(string key, object value)
	{
		// Overwrites any earlier value for the key and saves at once, so each Set costs a full
		// file write.
		values[key] = SerializationUtils.Serialize(value);
		Save();
	}

	public bool GetBool(string key, bool defaultValue)
	{
		return HasKey(key) ? SerializationUtils.DeserializeBool(values[key]) : defaultValue;
	}

	public void SetBool(string key, bool value)
	{
		Set(key, value);
	}

	public int GetInt(string key, int defaultValue)
	{
		return HasKey(key) ? SerializationUtils.DeserializeInt(values[key]) : defaultValue;
	}

	public void SetInt(string key, int value)
	{
		Set(key, value);
	}

	public float GetFloat(string key, float defaultValue)
	{
		return HasKey(key) ? SerializationUtils.DeserializeFloat(values[key]) : defaultValue;
	}

	public void SetFloat(string key, float value)
	{
		Set(key, value);
	}
	#endregion
}
