/*
 * Reads and writes plain-text save, score and config files made of "key value" lines, choosing
 * per-OS folders on first use and caching the main save file's text in memory. Values are read
 * through ReadAllText, which returns the cached text for the main save file once it has been
 * written or appended, and reads from disk otherwise. Parse failures go to
 * ThrowParseSaveFileException, which copies the backup over the main save, flags the developer
 * console and loads the main menu scene. Callers then get an empty string or zero back.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FileManager : MonoBehaviour {

	protected string initSavePath = string.Empty;
	protected string initConfigPath = string.Empty;
	/// <summary>
	/// Cached text of the main save file. While it is empty, reads of that file go to disk.
	/// </summary>
	protected string currentContents = string.Empty;

	protected const string gameTitle = "Steam Marines 2";
	protected const string gameVersion = "v0.7.9a";
	protected const string winMacEngineVersion = "2017.4.1f1";
	protected const string linEngineVersion = "2017.4.0f1";

	protected static string saveFileNameBackupExtensionAddon = "backup";
	protected const string saveFileName = "Save.bum";
	/// <summary>
	/// Copied over the main save file when parsing fails.
	/// </summary>
	protected const string saveFileNameBackup = "Save.bumbackup";
	protected const string runScoresFileName = "RunScores.bum";
	protected const string levelScoresFileName = "LevelScores.bum";

	protected string GetSanitizedString (string value) {
		 // Strips trailing CR and LF characters, so a value read from a CRLF file, such as
		 // "150\r", becomes "150".
		 return value.TrimEnd('\r', '\n');
	}

	protected void CopyFile (string saveBackupFilePath, string saveFilePath) {
		var backupText = ReadAllText(saveBackupFilePath);
		WriteAllText(saveFilePath, backupText);
	}

	protected string GetValueFromKey (string filePath, string key) {
		var contents = ReadAllText(filePath);
		// Takes the first case-insensitive match anywhere in the text.
		var keyIndex = contents.IndexOf(key, StringComparison.OrdinalIgnoreCase);

		if (keyIndex == -1) { // the given key could not be found. Save file is corrupt.
			ThrowParseSaveFileException(null);
			return String.Empty;
		} else {
			// Example: in "Gold 150\nLevel 3" with key "level", the match is at index 9, so the
			// value starts at 9+5+1=15 and reads "3".
			var startKeyIndex = keyIndex + key.Length + 1; // Adding one to assume and take into account the space in between the key and value.
			if (startKeyIndex < 0 || startKeyIndex >= contents.Length) {// given key offset is a bad address in the contents string
				ThrowParseSaveFileException(null);
				return String.Empty;
			} else {
				var valueAndEverythingToTheRight = contents.Substring(startKeyIndex);
				var newlineIndex = valueAndEverythingToTheRight.IndexOf('\n'); // find the first newline to cut off the rest of the file
				if (newlineIndex == -1) {
					// On the last line there is no newline, so the rest of the text is taken.
					newlineIndex = valueAndEverythingToTheRight.Length;
				}
				
				return GetSanitizedString(valueAndEverythingToTheRight.Substring(0, newlineIndex));
			}
		}
	}

	protected string GetValueFromString (string keyValuePair) {
		// "Gold 150" gives 5 and "150". With no space, IndexOf returns -1, so the index is 0 and
		// the whole string is kept.
		var sepIndex = keyValuePair.IndexOf(' ') + 1;
		return GetSanitizedString(keyValuePair.Substring(sepIndex));
	}

	protected int GetIntValueFromString (string keyValuePair) {
		var result = 0;
		try {
			result = SafeParseInt(GetValueFromString(keyValuePair));
		} catch (Exception e) {
			ThrowParseSaveFileException(e);
		}
		return result;
	}

	protected int SafeParseInt (string valueString) {
		var result = 0;
		try {
			// TryParse leaves result at 0 on input it cannot parse, so "abc" yields 0.
			Int32.TryParse(valueString, out result);
		} catch (Exception e) {
			ThrowParseSaveFileException(e);
		}
		return result;
	}

	/// <summary>
	/// Returns normally after recovery, and callers then return their own default value.
	/// </summary>
	protected void ThrowParseSaveFileException (Exception e) {
		if (e != null) {
		}

		// restore save file
		RestoreLoadFromBackup();

		// Needs a scene object named _DeveloperConsole that carries a DeveloperConsole component.
		GameObject.Find("_DeveloperConsole").GetComponent<DeveloperConsole>().saveFileCorruptedDetected = true;
		SceneManager.LoadScene("mainMenu");
	}
		
	public string GetGameTitle () {
		return gameTitle;
	}

	public string GetGameVersion () {
		return gameVersion;
	}

	protected string GetSavePath () {
		// If the OS family matches none of the three branches, the path stays empty and the setup
		// runs again on each call.
		if (initSavePath.Length == 0) {
			InitSavePath();
		}
		return initSavePath;
	}

	void InitSavePath () {
		if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.Windows) {
			initSavePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Sample Studio\\Steam Marines 2\\Saves\\";
		} else if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.MacOSX) {
			initSavePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/Sample Studio/Steam Marines 2/Saves/";
		} else if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.Linux) {
			initSavePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Sample Studio/Steam Marines 2/Saves/";
		}
	}

	protected string GetConfigPath () {
		if (initConfigPath.Length == 0) {
			InitConfigPath();
		}
		return initConfigPath;
	}

	void InitConfigPath () {
		if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.Windows) {
			initConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Sample Studio\\Steam Marines 2\\";
		} else if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.MacOSX) {
			initConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/Sample Studio/Steam Marines 2/";
		} else if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.Linux) {
			initConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Sample Studio/Steam Marines 2/";
		}
	}

	protected string GetRunScoresPath () {
		// Both score files are stored in the save folder.
		return GetSavePath();
	}

	protected string GetLevelScoresPath () {
		return GetSavePath();
	}

	public string GetScreenshotsPath () {
		var screenshotsPath = string.Empty;
		if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.Windows) {
			screenshotsPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Sample Studio\\Steam Marines 2\\Screenshots\\";
		} else if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.MacOSX) {
			screenshotsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/Sample Studio/Steam Marines 2/Screenshots/";
		} else if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.Linux) {
			screenshotsPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Sample Studio/Steam Marines 2/Screenshots//";
		}
		return screenshotsPath;
	}

	public string AddSpaceBeforeUpperChars (string valueString) {
		// Doubling the capacity covers the worst case, a space before every character.
		StringBuilder newString = new StringBuilder(valueString.Length * 2);
		// The first character is copied without checks, so the input needs at least one character.
		// Example: "ArmorPlate" becomes "Armor Plate", and an existing space prevents a second
		// one.
		newString.Append(valueString[0]);
		for (int i = 1; i < valueString.Length; i++) {
			if ( char.IsUpper(valueString[i]) && valueString[i - 1] != ' ' ) {
				newString.Append(' ');
			}
			newString.Append(valueString[i]);
		}
		return newString.ToString();
	}

	protected string GetSaveFileCompletePath () {
		return GetSavePath() + saveFileName;
	}

	protected void WriteAllText (string filePath, string contents) {
		// The cache is kept in step only for the exact main-save path string. Other paths are
		// written straight to disk.
		if (filePath == GetSaveFileCompletePath()) {
			currentContents = contents;
			File.WriteAllText(filePath, contents);
		} else {
			File.WriteAllText(filePath, contents);
		}
	}

	protected void AppendAllText (string filePath, string contents) {
		if (filePath == GetSaveFileCompletePath()) {
			File.AppendAllText(filePath, contents);
			// The whole file is re-read after appending, so the cache matches disk.
			currentContents = File.ReadAllText(filePath);
		} else {
			File.AppendAllText(filePath, contents);
		}
	}

	protected string ReadAllText (string filePath) {
		if (currentContents.Length == 0 || filePath != GetSaveFileCompletePath()) {
			return File.ReadAllText(filePath);
		} else {
			return currentContents;
		}
	}

	protected string[] SplitStringNewlines (string sourceString) {
		// Empty lines are dropped. Where the newline is "\n", a "\r" can remain at line ends,
		// which GetSanitizedString strips.
		return sourceString.Split( new string[] {Environment.NewLine} ,StringSplitOptions.RemoveEmptyEntries);
	}

	protected void RestoreLoadFromBackup () {
		// The write goes through WriteAllText on the main path, so the cache also takes the
		// backup's text.
		CopyFile(GetSavePath() + saveFileNameBackup, GetSavePath() + saveFileName);
	}
}
