/*
 * Writes one slot's state as name=value lines, the user name in plain text and every counter
 * signed, then reads it back. SaveData and ReadData both walk the name table built by Numbers, so
 * the keys written are the keys expected. That table enumerates the mission grid, so ReadData must
 * rebuild the grid before asking for it. Reading fills the existing counter objects in place
 * rather than replacing them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Saves and reads one slot's whole GameCollection state, a file per slot under
/// Application.persistentDataPath. Each number is written as MagicNum.SignMagicNum(name, game name)
/// and read back with the three-string MagicNum constructor. A missing or unreadable file throws,
/// so that InitMissionDate resets the slot to defaults and saves it.
/// </summary>
public class GameInfoSaveLoad {
	static string FilePath(string _strSlot)
	{
		// Slot "1" maps to GameInfo1.dat in that folder.
		return Path.Combine(Application.persistentDataPath, "GameInfo" + _strSlot + ".dat");
	}
	
	public static void SaveData()
	{
		List<string> lines = new List<string>();
		lines.Add("UserName=" + GameCollection.s_UserName);
		Dictionary<string, MagicNum> nums = Numbers();
		// The first-play flag is a bool in GameCollection, so it is stored here as a 0 or 1
		// counter added to the table.
		nums["PlayGameFirstTime"] = new MagicNum(GameCollection.s_bPlayGameFirstTime ? 1 : 0);
		foreach (KeyValuePair<string, MagicNum> pair in nums)
		{
			lines.Add(pair.Key + "=" + pair.Value.SignMagicNum(pair.Key, GameCollection.s_GameName));
		}
		File.WriteAllLines(FilePath(GameCollection.s_iSaveGameSlot.ToString()), lines.ToArray());
	}
	
	public static void ReadData(string _strSlot)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(FilePath(_strSlot)))
		{
			// Splits at the first '=', so a value may itself contain '='. A line with no '=' makes
			// Substring throw, and a repeated key keeps its last value.
			int split = line.IndexOf('=');
			values[line.Substring(0, split)] = line.Substring(split + 1);
		}
		
		GameCollection.s_iSaveGameSlot = new MagicNum(int.Parse(_strSlot));
		GameCollection.s_UserName = values["UserName"];
		GameCollection.s_bPlayGameFirstTime = Read(values, "PlayGameFirstTime") != 0;
		GameCollection.s_iMissionBig = new MagicNum(Read(values, "MissionBig"));
		GameCollection.s_iMissionLittle = new MagicNum(Read(values, "MissionLittle"));
		// The two bounds are read first because they size the grid. MissionBig 2 and MissionLittle
		// 3 give a 3 by 4 grid of 12 cells, hence 60 mission keys.
		GameCollection.s_Missions = new GameCollection.sMissionLittleInfo[GameCollection.s_iMissionBig + 1, GameCollection.s_iMissionLittle + 1];
		for (int b = 0; b <= GameCollection.s_iMissionBig; b++)
		{
			for (int l = 0; l <= GameCollection.s_iMissionLittle; l++)
			{
				GameCollection.s_Missions[b, l] = new GameCollection.sMissionLittleInfo();
			}
		}
		
		Dictionary<string, MagicNum> nums = Numbers();
		foreach (KeyValuePair<string, MagicNum> pair in nums)
		{
			// A key missing from the file throws in the dictionary lookup. MissionBig and
			// MissionLittle are set again here with the values already read.
			pair.Value.Encrypt(Read(values, pair.Key));
		}
	}
	
	static int Read(Dictionary<string, string> _values, string _strName)
	{
		string signed = _values[_strName];
		// Any value that is not exactly 16 characters long is rejected before it is decoded.
		if (signed.Length != 16)
			throw new IOException("Broken value for " + _strName);
		return new MagicNum(signed, _strName, GameCollection.s_GameName).Decrypt();
	}
	
	/// <summary>
	/// The numbers of the current state by the name they are saved under; reading encrypts into these same objects.
	/// </summary>
	static Dictionary<string, MagicNum> Numbers()
	{
		Dictionary<string, MagicNum> nums = new Dictionary<string, MagicNum>();
		nums["MissionBig"] = GameCollection.s_iMissionBig;
		nums["MissionLittle"] = GameCollection.s_iMissionLittle;
		nums["MissionBigNow"] = GameCollection.s_iMissionBigNow;
		nums["MissionLittelNow"] = GameCollection.s_iMissionLittelNow;
		nums["Bamboo"] = GameCollection.s_iBamboo;
		nums["Candy"] = GameCollection.s_iCandy;
		nums["Gold"] = GameCollection.s_iGold;
		nums["Oil3"] = GameCollection.s_iOil3;
		nums["Oil5"] = GameCollection.s_iOil5;
		nums["Oil9"] = GameCollection.s_iOil9;
		nums["ExternSlot"] = GameCollection.s_iExternSlot;
		for (int b = 0; b <= GameCollection.s_iMissionBig; b++)
		{
			for (int l = 0; l <= GameCollection.s_iMissionLittle; l++)
			{
				GameCollection.sMissionLittleInfo info = GameCollection.s_Missions[b, l];
				// Cell 1,2 yields keys such as Mission_1_2_Score.
				string name = "Mission_" + b + "_" + l + "_";
				nums[name + "Brinono"] = info.m_eBrinono;
				nums[name + "Puzzle"] = info.m_ePuzzle;
				nums[name + "Score"] = info.m_iScore;
				nums[name + "Time"] = info.m_iTime;
				nums[name + "Unlock"] = info.m_iUnlock;
			}
		}
		return nums;
	}
}
