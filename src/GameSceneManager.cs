/*
 * Runs the game scene by wiring up adverts, sound, in-app purchase callbacks and looping UI
 * tweens, then loading the current level's cube layout from RingData through PlaceCubes. It moves
 * play between the ready, playing, level-complete, out-of-time and game-over states using the
 * gamePaused, gameOver and gameOutOfTime flags. Each transition freezes the maze controls and
 * hides the ball before reloading a level, then restores both. Saved progress lives in
 * GlobalStateManager, and timed levels are counted down in Update against timeEndLevel.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameSceneManager : MonoBehaviour
{
	public bool gamePaused;

	/// <summary>
	/// Starts true so that Update's countdown stays idle until StartGame clears it.
	/// </summary>
	public bool gameOver = true;

	/// <summary>
	/// Set by StartGame when the extra instructions panel is shown; GameStarted clears it and hides
	/// that panel.
	/// </summary>
	public bool gameStartedNoTouch = true;

	public bool gameTimeBased;

	public bool gameOutOfTime;

	private bool vibrateSupport;

	public int gameRestartCount;

	public int levelTime;

	public int timeLeft;

	/// <summary>
	/// Absolute Time.time at which a timed level runs out; LoadLevel, StartGame and
	/// UnlockControlsAfterAdOrLevelProgress each restart it at the full levelTime.
	/// </summary>
	private float timeEndLevel;

	public int score;

	/// <summary>
	/// Counts calls to ShowInterstitial since the last advert was shown.
	/// </summary>
	private int levelsSinceInterstitial;

	public PlaceCubes placeCubes;

	public GameObject goCentre;

	public GameObject goBall;

	public GameObject panelGameOver;

	public GameObject panelInstructions;

	public GameObject panelCubeInsructions;

	public GameObject panelExtraInsructions;

	public GameObject panelDebug;

	public Image goDragRound;

	public Image goExDragRound;

	public Text txtTimeLabel;

	public Text txtTimeLeft;

	public Text txtScoreLabel;

	public Text txtScore;

	public Text txtLevel;

	public Text txtLevelCur;

	public Text txtLevelNext;

	/// <summary>
	/// Ball start height of the loaded level, used by LevelProgress as the empty end of the
	/// progress bar.
	/// </summary>
	private float progressStart;

	public Image imgProgStart;

	public Image imgProgress;

	public RectTransform rectProgress;

	public TextMeshProUGUI tmpLevelCompleted;

	public Button btnPlay;

	public Button btnRestart;

	public GameObject settingSoundButton;

	public Sprite playSoundOnButton;

	public Sprite playSoundOffButton;

	public Button btnExit;

	public Button btnIAP;

	public Button btnRestore;

	public Text txtRemoveAdverts;

	public GameObject panelIAP;

	private IAPManager iapManager;

	private GlobalStateManager appManager;

	public SoundsManager soundsObject;

	public RingData _ringData;

	public AdvertManager adverts;

	private void Awake()
	{
		appManager = GlobalStateManager.Instance;
		adverts.SetScene(this);
		// Subscribing in Awake puts the handler in place before Start requests any interstitial.
		adverts.OnInterstitialDoneEvent += OnInterstitialDone;
		_ringData = new RingData();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		btnExit.gameObject.SetActive(true);
		AudioListener.volume = (appManager.playSound ? 1 : 0);
		txtLevel.text = appManager.GetCurrentLevel().ToString();
	}

	private void Start()
	{
		// Adverts are only requested when the saved state has no record of their removal;
		// otherwise the purchase and restore buttons are hidden.
		if (!appManager.IsAdvertsRemoved())
		{
			adverts.RequestBanner();
			adverts.RequestInterstitial();
			adverts.ShowBanner();
		}
		else
		{
			btnIAP.gameObject.SetActive(false);
			btnRestore.gameObject.SetActive(false);
		}
		// A loop count of -1 makes these yoyo tweens repeat indefinitely.
		goDragRound.transform.DORotate(new Vector3(0f, 0f, -30f), 2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
		goExDragRound.transform.DORotate(new Vector3(0f, 0f, -30f), 2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
		btnPlay.transform.DOScale(1.2f, 0.8f).SetLoops(-1, LoopType.Yoyo);
		settingSoundButton.GetComponent<Image>().sprite = (appManager.playSound ? playSoundOnButton : playSoundOffButton);
		txtScoreLabel.text = "Best";
		txtScore.text = appManager.GetHighScore().ToString();
		vibrateSupport = iOSHapticFeedback.Instance.IsSupported();
		// ReadyToPlay loads the level before IAP starts; HandleIAPStateChange may run later and
		// hide the banner then.
		ReadyToPlay();
		iapManager = IAPManager.Instance;
		iapManager.OnIAPChangeDetected += HandleIAPStateChange;
		iapManager.InitializeIAP();
	}

	private void Update()
	{
		if (gameTimeBased && !gameOver && !gamePaused)
		{
			// The cast truncates, so 4.7 seconds remaining displays as 4, and any remainder of
			// zero or less triggers the out-of-time branch.
			int secondsLeft = (int)(timeEndLevel - Time.time);
			// The gameOutOfTime guard makes OutOfTime run once per level; LoadLevel clears the
			// flag when it loads the next timed level.
			if (secondsLeft <= 0 && !gameOutOfTime)
			{
				secondsLeft = 0;
				gameOutOfTime = true;
				OutOfTime();
			}
			txtTimeLeft.text = secondsLeft.ToString();
		}
	}

	public void btnPlayClicked()
	{
		soundsObject.PlayButtonClick();
		StartGame();
	}

	public void btnLEVELSELECTClicked()
	{
		// Only non-empty text is parsed, and the number overwrites the saved level before the
		// level is reloaded.
		if (txtLevel.text != null && txtLevel.text.Length > 0)
		{
			int lvl = int.Parse(txtLevel.text);
			appManager.SetCurrentLevelDEBUG(lvl);
			LoadLevel();
		}
	}

	public void btnSettingsSound()
	{
		appManager.playSound = !appManager.playSound;
		appManager.SaveSettings();
		soundsObject.PlayButtonClick();
		if (appManager.playSound)
		{
			AudioListener.volume = 1f;
		}
		else
		{
			AudioListener.volume = 0f;
		}
		settingSoundButton.GetComponent<Image>().sprite = (appManager.playSound ? playSoundOnButton : playSoundOffButton);
	}

	/// <summary>
	/// Reloads the current level in place, with controls frozen and the ball hidden during
	/// LoadLevel; a timed level's countdown restarts from LoadLevel.
	/// </summary>
	public void brnRestartLevel()
	{
		gamePaused = true;
		MazeMovement mazeMovement = goCentre.GetComponent<MazeMovement>();
		mazeMovement.freezeControls = true;
		goBall.SetActive(false);
		LoadLevel();
		BallMovement ballMovement = goBall.GetComponent<BallMovement>();
		ballMovement.LevelReset();
		mazeMovement.freezeControls = false;
		gamePaused = false;
		goBall.SetActive(true);
	}

	public void btnExitApp()
	{
		Application.Quit();
	}

	public void btnOpenInsructions()
	{
		// The zero-length tween snaps the panel to half size, so the bounce animates from 0.5 to
		// 1.
		panelCubeInsructions.transform.DOScale(0.5f, 0f);
		panelCubeInsructions.gameObject.SetActive(true);
		panelCubeInsructions.transform.DOScale(1f, 1f).SetEase(Ease.OutBounce);
	}

	public void btnCloseInsructions()
	{
		// The panel is deactivated only in OnComplete, after the shrink finishes.
		panelCubeInsructions.transform.DOScale(0.3f, 0.5f).SetEase(Ease.InQuad).OnComplete(btnCloseInsructionsOnComplete);
	}

	private void btnCloseInsructionsOnComplete()
	{
		panelCubeInsructions.gameObject.SetActive(false);
	}

	public void btnDebugPanel()
	{
		panelDebug.SetActive(!panelDebug.activeSelf);
	}

	/// <summary>
	/// Returns true only when an advert was started, and controls then stay frozen until
	/// OnInterstitialDone. Counting from zero, calls 1 and 2 return false and call 3 shows an
	/// advert and resets the count. A purchased removal returns early without advancing the count.
	/// </summary>
	public bool ShowInterstitial()
	{
		if (iapManager.IsRemoveAdvertsPurchased())
		{
			return false;
		}
		levelsSinceInterstitial++;
		if (levelsSinceInterstitial > 2)
		{
			gamePaused = true;
			goBall.SetActive(false);
			MazeMovement mazeMovement = goCentre.GetComponent<MazeMovement>();
			mazeMovement.freezeControls = true;
			adverts.ShowInterstitial();
			levelsSinceInterstitial = 0;
			return true;
		}
		return false;
	}

	public void OnInterstitialDone()
	{
		gamePaused = false;
		UnlockControlsAfterAdOrLevelProgress();
	}

	public void LoadLevel()
	{
		goBall.SetActive(false);
		int level = appManager.GetCurrentLevel();
		CubeRingLevelData cubeRingLevelData = _ringData.GetLevelData(level);
		if (cubeRingLevelData == null)
		{
			// Null data means the saved level has no layout, so progress is wrapped back to level
			// 1 and that level is loaded instead.
			appManager.AllLevelsCompleted();
			level = appManager.GetCurrentLevel();
			cubeRingLevelData = _ringData.GetLevelData(level);
		}
		txtLevelCur.text = level.ToString();
		int nextLevel = level + 1;
		txtLevelNext.text = nextLevel.ToString();
		placeCubes.LayoutLevel(_ringData, cubeRingLevelData);
		imgProgress.color = _ringData.GetProgressColour(cubeRingLevelData.Colour);
		imgProgStart.color = imgProgress.color;
		int levelColour = _ringData.GetLevelColour(cubeRingLevelData.Colour);
		MazeMovement mazeMovement = goCentre.GetComponent<MazeMovement>();
		mazeMovement.SetupCentreColour(levelColour);
		// A positive TimeToComplete makes the level timed; zero or less leaves it untimed and
		// hides the timer text.
		if (cubeRingLevelData.TimeToComplete > 0)
		{
			gameTimeBased = true;
			gameOutOfTime = false;
			levelTime = cubeRingLevelData.TimeToComplete;
			timeLeft = cubeRingLevelData.TimeToComplete;
			txtTimeLeft.text = cubeRingLevelData.TimeToComplete.ToString();
			txtTimeLabel.gameObject.SetActive(true);
			txtTimeLeft.gameObject.SetActive(true);
			timeEndLevel = Time.time + levelTime;
		}
		else
		{
			levelTime = 0;
			gameTimeBased = false;
			txtTimeLabel.gameObject.SetActive(false);
			txtTimeLeft.gameObject.SetActive(false);
		}
		int levelBallStartHeight = _ringData.GetLevelBallStartHeight(level);
		// The ball is placed 5 units above the start height, so a height of 40 puts it at y 45, at
		// z -9.
		goBall.transform.position = new Vector3(0f, levelBallStartHeight + 5, -9f);
		progressStart = levelBallStartHeight;
	}

	/// <summary>
	/// Shows the ready screen over a freshly loaded level; GameOver also schedules this 2 seconds
	/// after a game ends.
	/// </summary>
	public void ReadyToPlay()
	{
		txtScoreLabel.text = "Best:";
		txtScore.text = appManager.GetHighScore().ToString();
		panelGameOver.SetActive(true);
		panelInstructions.SetActive(true);
		LoadLevel();
	}

	public void StartGame()
	{
		BallMovement ballMovement = goBall.GetComponent<BallMovement>();
		ballMovement.ResetBallDeath();
		goBall.SetActive(true);
		// ShowExtraInstructions decrements a saved counter, so this panel appears only on the
		// first few starts.
		if (appManager.ShowExtraInstructions())
		{
			gameStartedNoTouch = true;
			panelExtraInsructions.SetActive(true);
		}
		gameOver = false;
		gamePaused = false;
		score = 0;
		// The countdown is measured from the press of play, not from when the level was loaded.
		timeEndLevel = Time.time + levelTime;
		panelInstructions.SetActive(false);
		panelGameOver.SetActive(false);
		btnRestart.gameObject.SetActive(true);
		txtScoreLabel.text = "Score";
		txtScore.text = score.ToString();
	}

	public void GameStarted()
	{
		if (gameStartedNoTouch)
		{
			gameStartedNoTouch = false;
			panelExtraInsructions.SetActive(false);
		}
	}

	/// <summary>
	/// Maps ball height x to a bar width, from 0 px at progressStart to 290 px at height 8. For
	/// example, with progressStart 48 the range is 40 and the scale is 7.25, so x = 28 gives
	/// travelled 20 and a width of 145.
	/// </summary>
	public void LevelProgress(float x)
	{
		float range = progressStart - 8f;
		float scale = 290f / range;
		float travelled = range - x + 8f;
		int width = (int)(travelled * scale);
		rectProgress.sizeDelta = new Vector2(width, rectProgress.sizeDelta.y);
	}

	public void LevelCompleted()
	{
		StartCoroutine(LevelCompletedASync());
	}

	private IEnumerator LevelCompletedASync()
	{
		gamePaused = true;
		goBall.SetActive(false);
		MazeMovement m = goCentre.GetComponent<MazeMovement>();
		m.freezeControls = true;
		soundsObject.PlayLevelUp();
		// The returned value is the new level number, so LevelLayout[nextLvl - 1] holds the
		// unlocked level's text; the Count check stops indexing past the last layout.
		int nextLvl = appManager.CurrentLevelCompleted();
		if (nextLvl - 1 < _ringData.LevelLayout.Count)
		{
			string unlockText = _ringData.LevelLayout[nextLvl - 1].UnlockText;
			if (unlockText != null && unlockText.Length > 0)
			{
				tmpLevelCompleted.text = "Level Complete!\n" + unlockText;
			}
			else
			{
				tmpLevelCompleted.text = "Level Complete!";
			}
		}
		else
		{
			tmpLevelCompleted.text = "Level Complete!";
		}
		// Snaps the text to triple size, then bounces it down to normal size over one second.
		tmpLevelCompleted.transform.DOScale(3f, 0f);
		tmpLevelCompleted.gameObject.SetActive(true);
		tmpLevelCompleted.transform.DOScale(1f, 1f).SetEase(Ease.OutBounce);
		m.LevelupAnimationStart();
		yield return new WaitForSeconds(3f);
		m.LevelupAnimationStop();
		// After the 3-second level-up animation, LoadLevel picks up the level number that was
		// incremented above.
		LoadLevel();
		BallMovement ballMovement = goBall.GetComponent<BallMovement>();
		ballMovement.LevelReset();
		tmpLevelCompleted.gameObject.SetActive(false);
		// When an advert is shown, unlocking waits for OnInterstitialDone instead.
		if (!ShowInterstitial())
		{
			UnlockControlsAfterAdOrLevelProgress();
		}
	}

	public void UnlockControlsAfterAdOrLevelProgress()
	{
		MazeMovement mazeMovement = goCentre.GetComponent<MazeMovement>();
		gamePaused = false;
		goBall.SetActive(true);
		mazeMovement.freezeControls = false;
		// Restarting the timer here means time spent in the level-up pause or an advert does not
		// count against a timed level.
		timeEndLevel = Time.time + levelTime;
	}

	public void GameOver()
	{
		gameOver = true;
		btnRestart.gameObject.SetActive(false);
		// Records the game and a possible new high score in saved state.
		appManager.GameOverScored(score);
		ShowInterstitial();
		// Invoke looks the method up by name and returns to the ready screen after 2 seconds.
		Invoke("ReadyToPlay", 2f);
	}

	public void OutOfTime()
	{
		btnRestart.gameObject.SetActive(false);
		StartCoroutine(OutOfTimeASync());
	}

	private IEnumerator OutOfTimeASync()
	{
		goBall.SetActive(false);
		MazeMovement m = goCentre.GetComponent<MazeMovement>();
		m.freezeControls = true;
		tmpLevelCompleted.text = "Out of Time!";
		tmpLevelCompleted.transform.DOScale(3f, 0f);
		tmpLevelCompleted.gameObject.SetActive(true);
		tmpLevelCompleted.transform.DOScale(1f, 1f).SetEase(Ease.OutBounce);
		gamePaused = true;
		yield return new WaitForSeconds(3f);
		// The level number is not advanced here, so the same level reloads and the score restarts
		// at 0.
		LoadLevel();
		score = 0;
		txtScore.text = score.ToString();
		BallMovement ballMovement = goBall.GetComponent<BallMovement>();
		ballMovement.LevelReset();
		tmpLevelCompleted.gameObject.SetActive(false);
		gamePaused = false;
		goBall.SetActive(true);
		btnRestart.gameObject.SetActive(true);
		m.freezeControls = false;
	}

	public void BallDropVibrate()
	{
		// vibrateSupport is checked once in Start, and the haptic is only triggered when it is
		// supported.
		if (vibrateSupport)
		{
			iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		}
	}

	public void AddScore(int points)
	{
		soundsObject.PlayStarCollect();
		score += points;
		txtScore.text = score.ToString();
	}

	/// <summary>
	/// Runs when IAPManager initialises or reports a purchase. A purchase is recorded in saved
	/// state, so later launches skip adverts from Start.
	/// </summary>
	public void HandleIAPStateChange()
	{
		Debug.Log("IsIAPAvailable - " + iapManager.IsIAPAvailable());
		ButtonHelper.MakeButtonEnabled(btnIAP, iapManager.IsIAPAvailable());
		txtRemoveAdverts.text = iapManager.GetRemoveAdvertText();
		if (iapManager.IsRemoveAdvertsPurchased())
		{
			Debug.Log("HandleIAPStateChange: AdvertsRemovedPurchased");
			appManager.AdvertsRemovedPurchased();
			btnIAP.gameObject.SetActive(false);
			btnRestore.gameObject.SetActive(false);
			adverts.HideBanner();
		}
	}

	public void RemoveAdvertsClicked()
	{
		iapManager.PurchaseRemoveAdverts();
	}

	public void RestoreClicked()
	{
		iapManager.RestoreRemoveAdverts();
	}
}
