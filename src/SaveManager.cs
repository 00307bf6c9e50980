/*
 * Holds the player's progress and stores it as a binary-serialized SaveFile in the app's
 * persistent data folder. SaveManager writes a new-game file if none exists, so LoadGame can open
 * it. SaveGame overwrites the whole file. Data that fails to deserialize yields a new game in
 * memory without touching the disk. SaveFile also opens later worlds once the game is bought and a
 * world's last mission is cleared.
 */
using System;

[Serializable]
public class SaveFile : System.Runtime.Serialization.ISerializable {
	public bool[]		OpenWorlds;
	public bool[]		OpenMissions;
	public bool[]		ClearedMissions;
	public bool[]		Stars;
	public bool[]		Diamonds;
	public bool[]		Rubies;
	public bool[]		Sapphires;
	public bool			Buyed;
	public OuyaSDK.Receipt	Receipt;
	
	public SaveFile() {
		// The array sizes fix the record: 5 worlds and 60 missions, which is 12 missions per
		// world, plus one flag per collectible item.
		OpenWorlds 		= new bool[5];
		OpenMissions 	= new bool[60];
		ClearedMissions	= new bool[60];
		Stars			= new bool[10];
		Diamonds		= new bool[384];
		Rubies			= new bool[20];
		Sapphires		= new bool[475];
		Receipt			= null;
		Buyed			= false;
	}
	
	/// <summary>
	/// Keys read here must match those written in GetObjectData.
	/// </summary>
	public SaveFile(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
		OpenWorlds = (bool[]) info.GetValue("OpenWorlds", typeof(bool[]));
		OpenMissions = (bool[]) info.GetValue("OpenMissions", typeof(bool[]));
		ClearedMissions = (bool[]) info.GetValue("ClearedMissions", typeof(bool[]));
		Stars = (bool[]) info.GetValue("Stars", typeof(bool[]));
		Diamonds = (bool[]) info.GetValue("Diamonds", typeof(bool[]));
		Rubies = (bool[]) info.GetValue("Rubies", typeof(bool[]));
		Sapphires = (bool[]) info.GetValue("Sapphires", typeof(bool[]));
		Receipt = (OuyaSDK.Receipt) info.GetValue("Receipt", typeof(OuyaSDK.Receipt));
		Buyed = (bool) info.GetValue("Buyed", typeof(bool));
	}
	
	public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, 
		System.Runtime.Serialization.StreamingContext context) {
		info.AddValue("OpenWorlds", OpenWorlds);
		info.AddValue("OpenMissions", OpenMissions);
		info.AddValue("ClearedMissions", ClearedMissions);
		info.AddValue("Stars", Stars);
		info.AddValue("Diamonds", Diamonds);
		info.AddValue("Rubies", Rubies);
		info.AddValue("Sapphires", Sapphires);
		info.AddValue("Receipt", Receipt);
		info.AddValue("Buyed", Buyed);
	}
	
	public void CheckForNewWorlds(int clearedLevel) {
		// Only a bought game unlocks worlds past the first. Clearing mission 11, the last of
		// indices 0 to 11, opens world 1, and each further 12 missions open the next.
		if (Buyed) {
			switch (clearedLevel) {
				case 11:
					OpenWorlds[1] = true;
					break;
				case 23:
					OpenWorlds[2] = true;
					break;
				case 35:
					OpenWorlds[3] = true;
					break;
				case 47:
					OpenWorlds[4] = true;
					break;
			}
		}
	}
}

public class SaveManager {
	private	string saveFilePath = UnityEngine.Application.persistentDataPath + "/player.sav";
	
	public SaveManager() {
		CheckSaveFile();
	}
	
	/// <summary>
	/// The constructor calls this, so the file exists before any load.
	/// </summary>
	public void CheckSaveFile() {		
		if (!System.IO.File.Exists(saveFilePath)) {
			System.IO.FileStream file = new System.IO.FileStream(saveFilePath, System.IO.FileMode.Create);
			
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = 
	          new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			
			bf.Serialize(file, NewGame());
			     
			file.Close();
			file.Dispose();
			
			file = null;
		}
    }
	
	public void SaveGame(SaveFile savedGame) {
		// FileMode.Create truncates, so each save replaces the whole file.
		System.IO.FileStream file = System.IO.File.Open(saveFilePath, System.IO.FileMode.Create);
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = 
          new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		
		bf.Serialize(file, savedGame);
		     
		file.Close();
		file.Dispose();
			
		file = null;
	}
	
	public SaveFile LoadGame() {
		SaveFile 			the_file;
		System.IO.FileStream file = System.IO.File.Open(saveFilePath, System.IO.FileMode.Open);
	    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = 
	      new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		
		// Only a SerializationException is caught; I/O errors, or a file holding another type,
		// still throw.
		try {
			the_file = (SaveFile) bf.Deserialize(file);
		}
		catch (System.Runtime.Serialization.SerializationException) {
			the_file = NewGame();
		}
		file.Close();
		file.Dispose ();
			
		file = null;
		return the_file;	
	}
	
	public SaveFile NewGame() {
		SaveFile theGame = new SaveFile();
		// A new game opens only the first world and its first mission.
		theGame.OpenWorlds[0] = true;
		theGame.OpenMissions[0] = true;
		theGame.Receipt = null;
		theGame.Buyed = false;
		return theGame;
	}
}
