/*
 * Stores a serializable object as a Base64 string of its BinaryFormatter bytes in player
 * preferences, going through ObscuredPrefs when encryptMe is set, and reads it back the same way.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class PlayerPrefsSerializer{
	
	/// <summary>
	/// Must have the same value at save and load, since each branch reads and writes only its own
	/// store.
	/// </summary>
	public static bool encryptMe = true;
	public static BinaryFormatter bf = new BinaryFormatter();

	public static void Save(string prefKey, object serializableObject)
	{
		MemoryStream memoryStream = new MemoryStream();
		bf.Serialize(memoryStream, serializableObject);
		string data = Convert.ToBase64String(memoryStream.ToArray());
		if (encryptMe)
		{
			ObscuredPrefs.SetString(prefKey, data);
			ObscuredPrefs.Save ();
		}
		else
		{
			PlayerPrefs.SetString(prefKey, data);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Returns default(T), which is null for classes, when the key is absent; callers cast with as
	/// and test for null.
	/// </summary>
	public static object Load<T>(string prefKey){
		
		string data;
		
		if (encryptMe)
		{
			if( !ObscuredPrefs.HasKey(prefKey) )
				return default(T);
			
			data = ObscuredPrefs.GetString(prefKey);
		}
		else
		{
			if( !PlayerPrefs.HasKey(prefKey) )
				return default(T);
			
			data = PlayerPrefs.GetString(prefKey);
		}

		MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(data));
		T deserializedObject = (T)bf.Deserialize(memoryStream);
		
		return deserializedObject;
		
	}
	
}
