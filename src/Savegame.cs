/*
 * Stores the state of every registered ISavedata object in one file: a version character followed
 * by RC4-encrypted text holding id and data lines in pairs. Classes register through AddClass.
 * Load decrypts the file into a list of id/data entries and hands each class its string, and Save
 * collects fresh strings into the same list before writing. Entries read from the file whose id
 * has no registered class stay in the list and are written again. Save writes a temp file first
 * and only then replaces the real one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;


public class SavegameData
{
	public int id;
	public string data;
	
	public SavegameData(int _id, string _data)
	{
		id = _id;
		data = _data;
	}
}

public class Savegame : MonoBehaviour
{	
	static public char dataVersion = '1'; 
	
	static public Savegame instance;
	public string savegameName = string.Empty;
	public string savegameKey = string.Empty;
	static private List<ISavedata> saveClasses;
	
	static public bool loaded { get; protected set; }
	
	static List<SavegameData> savedata;
	
	// Use this for initialization
	void Awake ()
	{
		instance = this;
		
		DontDestroyOnLoad(gameObject);
		
		savedata = new List<SavegameData>();
		
		// The file name therefore always ends in "_full".
		instance.savegameName += "_full";
		
		loaded = false;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	static public void Load()
	{
		Debug.Log("LOAD!!!");
		
		savedata = new List<SavegameData>();
		
		if(File.Exists(Game.GetPath(instance.savegameName)))
		{
			RC4Engine rc4 = new RC4Engine(instance.savegameKey);	//KEY
			
			string inText;
			StreamReader reader = new StreamReader(Game.GetPath(instance.savegameName), System.Text.Encoding.Unicode);
			
			using(reader)
			{
				inText = reader.ReadToEnd();
			}
			
			char version = inText[0];
			
			
			rc4.CryptedText = inText.Remove(0, 1);
			rc4.Decrypt();
			
			// The text ends with '\n', so the split has an odd count and Length/2 counts whole
			// pairs: "3\nA\n" gives ["3","A",""] and one entry. Data containing '\n' would shift
			// the pairs.
			string[] dataArray = rc4.InClearText.Split(new char[]{'\n'});
			
			int counter;
			
			for(counter = 0; counter < dataArray.Length / 2; counter++)
			{
				savedata.Add(new SavegameData(System.Convert.ToInt32(dataArray[counter * 2]), dataArray[counter * 2 + 1]));
			}
			
			// Classes receive the current dataVersion, not the character read from the file.
			instance.DistributeSaveData();
		}
		else
		{
			// Without a file, each class receives '\0' and an empty string, which signals a fresh
			// game.
			for(int i = 0; i < saveClasses.Count; i++)
			{
				saveClasses[i].SetSaveData('\0', string.Empty);
			}
		}
		
		loaded = true;
	}
	
	static public void Save()
	{
		Debug.Log("SAVE!!!");
		
		// Writing to temp.sv first keeps the old savegame in place until the new one is complete.
		FileInfo t = new FileInfo(Game.GetPath("temp.sv")); //tempfile
		
		RC4Engine rc4 = new RC4Engine(instance.savegameKey);	//KEY
		
		if(t.Exists)
			t.Delete();												//delete old tempfile
		
		using(StreamWriter sw = new StreamWriter(Game.GetPath("temp.sv"), false, Encoding.Unicode)) //write version number on new tempfile
		{
			// The version character is written unencrypted as the first character, where Load
			// reads it from inText[0]. Reading and writing both use UTF-16 (Encoding.Unicode).
			sw.Write(dataVersion);
			
			instance.CollectSaveData();
			
			string outText = string.Empty;
			
			foreach(SavegameData data in savedata)
			{
				outText += data.id.ToString() + '\n' + data.data + '\n';
			}
			
			rc4.InClearText = outText;
			rc4.Encrypt();
			sw.Write(rc4.CryptedText);
		}
		
		FileInfo file = new FileInfo(Game.GetPath(instance.savegameName));
		
		if(file.Exists)
			file.Delete();											//delete old file
		
		System.IO.File.Move(Game.GetPath("temp.sv"), Game.GetPath(instance.savegameName));	//finally move tempfile to file
	}
	
	static public void AddClass(ISavedata _classInstance)
	{
		if(saveClasses == null)
			saveClasses = new List<ISavedata>();
		
		foreach(ISavedata saveclass in saveClasses)
		{
			// Ids must be unique: a class whose id is taken gets an error and is never saved or
			// loaded.
			if(saveclass.saveId == _classInstance.saveId)
			{
				Debug.LogError("Savegame: id of " + _classInstance.ToString() + " is identical to " + saveclass.ToString());
				return;
			}
		}
		Debug.Log("SAVE CLASS added: " + _classInstance.gameObject.name + " (" + _classInstance.saveId + ")");
		
		saveClasses.Add(_classInstance);
	}
	
	void CollectSaveData()
	{
		foreach(ISavedata saveclass in saveClasses)
		{
			SetSaveData(saveclass.saveId, saveclass.GetSaveData());
		}
	}
	
	
	void DistributeSaveData()
	{
		foreach(ISavedata saveclass in saveClasses)
		{
			saveclass.SetSaveData(dataVersion, GetSaveData(saveclass.saveId));
		}
	}
	
	/// <summary>
	/// Replaces the data of an existing entry with this id, or appends a new entry.
	/// </summary>
	void SetSaveData(int _id, string _data)
	{
		foreach(SavegameData data in savedata)
		{
			if(data.id == _id)
			{
				data.data = _data;
				
				return;
			}
		}
		savedata.Add(new SavegameData(_id, _data));
	}
	
	string GetSaveData(int _id)
	{
		foreach(SavegameData data in savedata)
		{
			if(data.id == _id)
			{
				return data.data;
			}
		}
		
		// An unknown id yields an empty string, which the SetSaveData implementations treat as no
		// data.
		Debug.LogError("No SaveData found for " + _id);
		
		return string.Empty;
	}
	
	static public bool StartGame()
	{
		// Load runs only once; true means this call performed it.
		if(!loaded)
		{
			Load();
			
			return true;
		}
		
		return false;
	}
	
}
