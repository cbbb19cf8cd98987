/*
 * Holds the player's saved settings and progress in a single lazily created instance: sound flags,
 * current level, high score, advert removal, games played and a countdown of extra-instruction
 * showings. The private constructor loads every value from prefs storage. Each method that changes
 * state writes all the values back immediately.
 */
using UnityEngine;

public sealed class GlobalStateManager
{
	private static volatile GlobalStateManager instance;

	public bool playMusic;

	public bool playSound;

	private int currentLevel = 1;

	private int highScore;

	private bool removedAdverts;

	private int gamesPlayed;

	private int extraInstrucShown = 5;

	private static object syncRoot = new object();

	public static GlobalStateManager Instance
	{
		get
		{
			if (instance == null)
			{
				lock (syncRoot)
				{
					// The volatile field and the second null check inside the lock mean that
					// concurrent first calls create only one instance.
					if (instance == null)
					{
						instance = new GlobalStateManager();
					}
				}
			}
			return instance;
		}
	}

	private GlobalStateManager()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		LoadSettings();
	}

	public void ResetSettingsToDefault()
	{
		playMusic = true;
		playSound = true;
		removedAdverts = false;
		highScore = 0;
		currentLevel = 1;
		gamesPlayed = 0;
		SaveSettings();
	}

	public void LoadSettings()
	{
		// Missing keys fall back to sound on, level 1, a high score of 0 and five
		// extra-instruction showings.
		playMusic = DRALADEXPlayerPrefs.GetBool("playMusic", true);
		playSound = DRALADEXPlayerPrefs.GetBool("playSound", true);
		removedAdverts = DRALADEXPlayerPrefs.GetBool("removedAdverts", false);
		highScore = DRALADEXPlayerPrefs.GetInt("highScore", 0);
		currentLevel = DRALADEXPlayerPrefs.GetInt("currentLevel", 1);
		gamesPlayed = DRALADEXPlayerPrefs.GetInt("gamesPlayed", 0);
		extraInstrucShown = DRALADEXPlayerPrefs.GetInt("extraInstrucDr", 5);
	}

	public void SaveSettings()
	{
		DRALADEXPlayerPrefs.SetBool("playMusic", playMusic);
		DRALADEXPlayerPrefs.SetBool("playSound", playSound);
		DRALADEXPlayerPrefs.SetBool("removedAdverts", removedAdverts);
		DRALADEXPlayerPrefs.SetInt("highScore", highScore);
		DRALADEXPlayerPrefs.SetInt("currentLevel", currentLevel);
		DRALADEXPlayerPrefs.SetInt("gamesPlayed", gamesPlayed);
		DRALADEXPlayerPrefs.SetInt("extraInstrucDr", extraInstrucShown);
	}

	public bool GameOverScored(int score)
	{
		bool result = false;
		gamesPlayed++;
		// The comparison is strict, so a score equal to the best is not a new high score;
		// gamesPlayed counts every call.
		if (score > highScore)
		{
			highScore = score;
			result = true;
		}
		SaveSettings();
		return result;
	}

	public bool ShowExtraInstructions()
	{
		// The counter starts at 5, so this returns true for the first five calls across launches
		// and false after that.
		bool show = extraInstrucShown > 0;
		if (show)
		{
			extraInstrucShown--;
			SaveSettings();
		}
		return show;
	}

	public int GetHighScore()
	{
		return highScore;
	}

	public int CurrentLevelCompleted()
	{
		// Returns the level after the one just completed; GameSceneManager.LoadLevel wraps back to
		// 1 if that level has no data.
		currentLevel++;
		SaveSettings();
		return currentLevel;
	}

	public void AllLevelsCompleted()
	{
		currentLevel = 1;
		SaveSettings();
	}

	public int GetCurrentLevel()
	{
		return currentLevel;
	}

	public void SetCurrentLevelDEBUG(int i)
	{
		currentLevel = i;
		SaveSettings();
	}

	public bool IsAdvertsRemoved()
	{
		return removedAdverts;
	}

	public void AdvertsRemovedPurchased()
	{
		removedAdverts = true;
		SaveSettings();
	}
}
