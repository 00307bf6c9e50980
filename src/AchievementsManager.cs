/*
 * Stores achievement progress as a binary-serialized AchievementsFile in the app's persistent data
 * folder. AchievementsManager writes a default file when none exists, so LoadAchievements can open
 * it. SaveAchievements overwrites the whole file. Data that fails to deserialize is replaced in
 * memory by a fresh default, and the disk is left unchanged.
 */
using System;

/// <summary>
/// Custom serialization stores two arrays under fixed key names, and the deserialization
/// constructor must read back the same names that GetObjectData writes.
/// </summary>
[Serializable]
public class AchievementsFile : System.Runtime.Serialization.ISerializable {
	public bool[]	AchievementsUnlocked;
	public string[]	UnlockedID;

	public AchievementsFile() {
		// Both arrays have one slot per achievement, 22 in all, indexed by achievement number.
		AchievementsUnlocked = new bool[22];
		UnlockedID = new string[22];
	}
	
	public AchievementsFile(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
		AchievementsUnlocked = (bool[]) info.GetValue("AchievementsUnlocked", typeof(bool[]));
		UnlockedID = (string[]) info.GetValue("UnlockedID", typeof(string[]));
	}
	
	public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, 
		System.Runtime.Serialization.StreamingContext context) {
		info.AddValue("AchievementsUnlocked", AchievementsUnlocked);
		info.AddValue("UnlockedID", UnlockedID);
	}
}

public class AchievementsManager {
	private	string achievementFilePath = UnityEngine.Application.persistentDataPath + "/achievements.sav";
	
	public AchievementsManager() {
		// Running CheckFile here means the file exists before any load.
		CheckFile();
	}
	
	public void CheckFile() {		
		if (!System.IO.File.Exists(achievementFilePath)) {
			System.IO.FileStream file = new System.IO.FileStream(achievementFilePath, System.IO.FileMode.Create);
			
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = 
	          new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			
			bf.Serialize(file, NewFile());
			     
			file.Close();
			file.Dispose();
			
			file = null;
		}
    }
	
	public void SaveAchievements(AchievementsFile file) {
		// FileMode.Create truncates any existing file, so each save replaces the whole record.
		System.IO.FileStream myFile = System.IO.File.Open(achievementFilePath, System.IO.FileMode.Create);
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = 
          new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		
		bf.Serialize(myFile, file);
		     
		myFile.Close();
		myFile.Dispose();
			
		myFile = null;
	}
	
	public AchievementsFile LoadAchievements() {
		AchievementsFile theFile;
		System.IO.FileStream myFile = System.IO.File.Open(achievementFilePath, System.IO.FileMode.Open);
	    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = 
	      new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		
		// Only a SerializationException from unreadable data is caught; I/O errors, or a file
		// holding another type, still throw.
		try {
			theFile = (AchievementsFile) bf.Deserialize(myFile);
		}
		catch (System.Runtime.Serialization.SerializationException) {
			theFile = NewFile();
		}
		myFile.Close();
		myFile.Dispose();
			
		myFile = null;
		return theFile;	
	}
	
	public AchievementsFile NewFile() {
		return new AchievementsFile();
	}
}
