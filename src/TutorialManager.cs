/*
 * Runs two kinds of one-time onboarding. Mode tutorials are arrays of panels: a show method sets
 * currentTutorial and step 0, fadeUp dims the screen and opens the first panel, and
 * nextTutorialStep, registered with the back handler, calls closeStep, which opens the next panel
 * or, after the last, calls fadeDown, whose completion runs tutorialDone to store a seen flag. The
 * first-launch quiz shows a question with three answer branches and cross-fades between statement
 * panels under a foreground fade sprite. The quiz ends by starting a ranked game and setting
 * firstLaunch. Seen flags are kept in ObscuredPrefs and firstLaunch in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using GameAnalyticsSDK;
using Prime31;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialManager : MonoBehaviour {
	public cgChessBoardScript manager;
	public GameObject[] surrenderTutorial;
	public GameObject[] undoTutorial;
	public GameObject[] rankingTutorial;
	public float rankingTutorialBitX;
	public GameObject[] dailyTutorial;
	public float dailyTutorialBitX;
	public GameObject[] weeklyTutorial;
	public float weeklyTutorialBitX;
	public GameObject[] freeplayTutorial;
	public float freeplayTutorialBitX;
	public GameObject[] versusTutorial;
	public float versusTutorialBitX;
	public TextMeshPro modeName;
	public ButtonSlider menuSlider;
	GameObject[] currentTutorial;
	int currentTutorialStep;
	public SpriteRenderer tutorialFade;
	public TutorialIndicator indicator;
	public GameObject continueText;

	public SpriteRenderer quizFadeBG;
	public SpriteRenderer quizFadeFG;
	public GameObject questionBlock;
	public GameObject question;
	public GameObject[] goodAtChess;
	public GameObject[] badAtChess;
	public GameObject[] whatIsChess;
	int responseIndex;
	public GameObject quizObject;
	public MainMenuObject mainMenu;

	GameObject OptionMenu;
	public GameObject Answer1;
	public GameObject Answer2;
	public GameObject Answer3;

	public GameObject VersusTutorialButton;
	public GameObject privacyButton;

	// Use this for initialization
	void Start () {
		// firstLaunch is set to 1 only at the end of hideQuiz, so the quiz shows again on every
		// launch until a player finishes the good or bad branch.
		int firstGame = PlayerPrefs.GetInt("firstLaunch",0);
		
		if (firstGame == 0)
		{
			initQuiz();
		}
	}
	
	public void showSurrenderTutorial () {
		// A nonzero seen flag suppresses this tutorial; tutorialDone writes the flag after the
		// last panel closes.
		if (ObscuredPrefs.GetInt("seenSurrenderTutorialBefore", 0) == 0) {
			FramerateManager.high();
			currentTutorialStep = 0;
			currentTutorial = surrenderTutorial;
			fadeUp();
		}
	}
	void showVersusTutorial () {
		FramerateManager.high();
		currentTutorialStep = 0;
		currentTutorial = versusTutorial;
		// Turning the indicator off with the default delay shrinks its sprite before hiding it.
		if (indicator.enabled) {
			indicator.setActive(false);
		}
		fadeUp();
	}
	void showModeTutorial () {
		FramerateManager.high();
		currentTutorialStep = 0;
		// The tutorial is chosen from the displayed mode label. For "versus" it lowers the
		// framerate again and returns without showing anything, and an unmatched label keeps the
		// previous currentTutorial.
		if (modeName.text == "ranked") {
			currentTutorial = rankingTutorial;
		} else if (modeName.text == "daily") {
			currentTutorial = dailyTutorial;
		} else if (modeName.text == "weekly") {
			currentTutorial = weeklyTutorial;
		} else if (modeName.text == "freeplay") {
			currentTutorial = freeplayTutorial;
		} else if (modeName.text == "versus") {
			FramerateManager.low();
			return;
		}
		if (indicator.enabled) {
			indicator.setActive(false);
		}
		fadeUp();
	}
	public void showUndosTutorial () {
		int undosTutorial = ObscuredPrefs.GetInt("seenUndoTutorialBefore",0);
		int myRank = ObscuredPrefs.GetInt("playerRank",-999);
		int undos = ObscuredPrefs.GetInt("undosRemaining", 20);
		// Shown once, only to players with a stored rank (-999 is the default when none is stored)
		// who have used at least one of their 20 undos.
		if (undosTutorial == 0 && myRank != -999 && undos < 20) {
			FramerateManager.high();
			currentTutorialStep = 0;
			currentTutorial = undoTutorial;
			fadeUp();
		}
	}
	void tutorialDone () {
		// Tutorials are matched by array reference, so each branch matches only the field it
		// names; the versus tutorial stores no flag here.
		if (currentTutorial == rankingTutorial) {
			ObscuredPrefs.SetInt("seenRankedTutorialBefore", 1);
			ObscuredPrefs.Save();
		} else if (currentTutorial == surrenderTutorial) {
			ObscuredPrefs.SetInt("seenSurrenderTutorialBefore", 1);
			ObscuredPrefs.Save();
			menuSlider.show();
		} else if (currentTutorial == dailyTutorial) {
			ObscuredPrefs.SetInt("seenDailyTutorialBefore", 1);
			ObscuredPrefs.Save();
		} else if (currentTutorial == weeklyTutorial) {
			ObscuredPrefs.SetInt("seenWeeklyTutorialBefore", 1);
			ObscuredPrefs.Save();
		} else if (currentTutorial == freeplayTutorial){
			ObscuredPrefs.SetInt("seenFreeplayTutorialBefore", 1);
			ObscuredPrefs.Save();
		} else if (currentTutorial == undoTutorial) {
			// Finishing the undo tutorial refills undos to 20, both in storage and on the board.
			ObscuredPrefs.SetInt("undosRemaining", 20);
			ObscuredPrefs.SetInt("seenUndoTutorialBefore", 1);
			ObscuredPrefs.Save();
			manager.setUndosAvailable(20);
		}
		tutorialFade.gameObject.SetActive(false);
		FramerateManager.low();

		//achievements
		if (ObscuredPrefs.GetInt("seenRankedTutorialBefore", 0) + ObscuredPrefs.GetInt("seenSurrenderTutorialBefore", 0) + ObscuredPrefs.GetInt("seenDailyTutorialBefore", 0) + ObscuredPrefs.GetInt("seenWeeklyTutorialBefore", 0) + ObscuredPrefs.GetInt("seenFreeplayTutorialBefore",0) == 5) {
			manager.achievements.achieve("FULLYINFORMED");
		}
	}

	public void setupTutorialIndicator () {
		
		indicator.gameObject.SetActive(true);
		if (modeName.text == "ranked") {
			indicator.transform.localPosition = indicator.transform.localPosition.MoveXTo(rankingTutorialBitX);
			int seenTutorial = ObscuredPrefs.GetInt("seenRankedTutorialBefore",0);
			int myRank = ObscuredPrefs.GetInt("playerRank",-999);
			// The ranked tutorial waits until a rank is stored. Until then, and once it has been
			// seen, the undo tutorial is offered instead and the indicator hides at once through
			// the -1 delay.
			if (seenTutorial == 0 && myRank != -999) {
				showModeTutorial();
			} else {
				showUndosTutorial();
				indicator.setActive(false, -1f);
			}
		} else if (modeName.text == "daily") {
			indicator.transform.localPosition = indicator.transform.localPosition.MoveXTo(dailyTutorialBitX);
			int seenTutorial = ObscuredPrefs.GetInt("seenDailyTutorialBefore",0);
			if (seenTutorial == 0) {
				showModeTutorial();
			} else {
				showUndosTutorial();
				indicator.setActive(false, -1f);
			}
		} else if (modeName.text == "weekly") {
			indicator.transform.localPosition = indicator.transform.localPosition.MoveXTo(weeklyTutorialBitX);
			int seenTutorial = ObscuredPrefs.GetInt("seenWeeklyTutorialBefore",0);
			Debug.Log("seen" + seenTutorial);
			if (seenTutorial == 0) {
				showModeTutorial();
			} else {
				showUndosTutorial();
				indicator.setActive(false, -1f);
			}
		} else if (modeName.text == "freeplay") {
			indicator.transform.localPosition = indicator.transform.localPosition.MoveXTo(freeplayTutorialBitX);
			int seenTutorial = ObscuredPrefs.GetInt("seenFreeplayTutorialBefore",0);
			if (seenTutorial == 0) {
				showModeTutorial();
			} else {
				showUndosTutorial();
				indicator.setActive(false, -1f);
			}
		}
	}
	public void teardownTutorialIndicator () {
		indicator.gameObject.SetActive(false);
	}

	void fadeUp () {
		// backEnabled stays false until showContinueText turns it back on 1.5 s after each panel
		// starts opening.
		NoodleBackHandler.backHandlerInstance.PushToBackStack(nextTutorialStep);
		NoodleBackHandler.backHandlerInstance.backEnabled = false;
		tutorialFade.gameObject.SetActive(true);
		tutorialFade.color = new Color(0f, 0f, 0f, 0f);
		// Cancelling first stops any tween still driving the fade color, so only the new fade-in
		// writes it.
		LeanTween.cancel(tutorialFade.gameObject);
		LeanTween.value(tutorialFade.gameObject, tutorialFade.color, new Color(0, 0, 0, 0.68f), 0.5f).setEase(LeanTweenType.easeOutCubic).setOnUpdate((Color val) => {tutorialFade.color = val;});
		popOpenStep(0.1f);
	}
	void fadeDown () {
		NoodleBackHandler.backHandlerInstance.backEnabled = true;
		// PopStack removes the callback pushed in fadeUp; tutorialDone runs only after the 0.5 s
		// fade-out completes.
		NoodleBackHandler.backHandlerInstance.PopStack();
		Debug.Log("[TutorialManager] fadeDown () -- pop stack is called ");
		LeanTween.cancel(tutorialFade.gameObject);
		LeanTween.value(tutorialFade.gameObject, tutorialFade.color, new Color(0, 0, 0, 0), 0.5f).setEase(LeanTweenType.easeOutCubic).setOnUpdate((Color val) => {tutorialFade.color = val;}).setOnComplete(tutorialDone);
	}
	void popOpenStep(float delay) {
		// A panel opens by scaling Y from 0 to 1 after the delay; the coroutine then calls
		// showContinueText by name 1.5 s later.
		currentTutorial[currentTutorialStep].transform.localScale = new Vector3(1f, 0f, 1f);
		currentTutorial[currentTutorialStep].SetActive(true);
		LeanTween.scale(currentTutorial[currentTutorialStep], new Vector3(1f, 1f, 1f), 0.3f).setDelay(delay).setEase(LeanTweenType.easeOutCirc);
		StartCoroutine(launchFunctionIn(1.5f, "showContinueText"));
	}
	void closeStep() {
		// Back input is off while this panel closes and the next opens, until showContinueText
		// turns it on again.
		NoodleBackHandler.backHandlerInstance.backEnabled = false;
		continueText.SetActive(false);
		LeanTween.scale(currentTutorial[currentTutorialStep], new Vector3(1f, 0f, 1f), 0.3f).setEase(LeanTweenType.easeOutCirc).setOnComplete(()=> {
			// Example: with three panels, closing steps 0 and 1 opens the next panel, and closing
			// step 2 calls fadeDown.
			if (currentTutorialStep < currentTutorial.Length - 1) {
				currentTutorialStep++;
				popOpenStep(0.2f);
			} else {
				fadeDown();
			}
		});
	}
	void nextTutorialStep () {
		closeStep();
	}
	void showContinueText () {
		NoodleBackHandler.backHandlerInstance.backEnabled = true;
		continueText.SetActive(true);
	}

	void initQuiz () {
		FramerateManager.high();
		quizFadeBG.gameObject.SetActive(true);
		quizFadeFG.gameObject.SetActive(true);
		question.SetActive(true);
		quizFadeFGAway(2f);
	}
	
	public void Update(){
		privacyButton.SetActive(Noodle.Gdpr.Gdpr.IsGdprApplicable);
	}
	
	/// <summary>
	/// Turns off the colliders of the options object, the versus tutorial button and any assigned
	/// answers, and passes the consent popup a callback. The callback turns them back on and starts
	/// the analytics, news and ad sessions according to the consent result.
	/// </summary>
	void quizGdprPopup()
	{
		OptionMenu = GameObject.Find("options");
		OptionMenu.GetComponent<Collider>().enabled = false;
		VersusTutorialButton.GetComponent<Collider>().enabled = false;
		if (Answer1 != null)
		{
			Answer1.GetComponent<Collider>().enabled = false;
		}
		if (Answer2 != null)
		{
			Answer2.GetComponent<Collider>().enabled = false;
		}
		if (Answer3 != null)
		{
			Answer3.GetComponent<Collider>().enabled = false;
		}
		Noodle.Gdpr.UI.GdprConsentPopupWindow.ShowIfRequired((bool trackingAllowed) => {
			if (trackingAllowed) {
				FlurryAnalytics.startSession("FLURRY_API_KEY");
			}
			NoodleNewsClient.StartSession("google", !trackingAllowed);
            OptionMenu.GetComponent<Collider>().enabled = true;
			VersusTutorialButton.GetComponent<Collider>().enabled = true;
			if (Answer1 != null)
			{
				Answer1.GetComponent<Collider>().enabled = true;
			}
			if (Answer2 != null)
			{
				Answer2.GetComponent<Collider>().enabled = true;
			}
			if (Answer3 != null)
			{
				Answer3.GetComponent<Collider>().enabled = true;
			}
			IronSource.Agent.setConsent(trackingAllowed);
            IronSource.Agent.init("IRONSOURCE_APP_KEY", IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);
		});
	}
	
	void quizTransition(GameObject transitionFrom, GameObject transitionTo) {
		// The foreground collider stays on from the start of this fade-in until quizFadeFGAway
		// finishes fading back out.
		quizFadeFG.GetComponent<BoxCollider>().enabled=true;
		LeanTween.cancel(quizFadeFG.gameObject);
		// Panels are swapped only once the foreground is fully opaque after 0.75 s; then it fades
		// out again.
		LeanTween.value(quizFadeFG.gameObject, quizFadeFG.color, new Color(quizFadeFG.color.r, quizFadeFG.color.g, quizFadeFG.color.b, 1), 0.75f).setEase(LeanTweenType.easeOutCubic).setOnUpdate((Color val) => {quizFadeFG.color = val;}).setOnComplete(()=> {
			transitionFrom.SetActive(false);
			transitionTo.SetActive(true);
			quizFadeFGAway(0.75f);
		});
	}
	void quizFadeFGAway(float speed = 0.75f) {
		LeanTween.value(quizFadeFG.gameObject, quizFadeFG.color, new Color(quizFadeFG.color.r, quizFadeFG.color.g, quizFadeFG.color.b, 0), speed).setEase(LeanTweenType.easeOutCubic).setDelay(0.1f).setOnUpdate((Color val) => {quizFadeFG.color = val;}).setOnComplete(()=> {
			quizFadeFG.GetComponent<BoxCollider>().enabled=false;
		});
	}
	void nextGoodStatement() {
		// responseIndex is the panel now showing. Example: with four good statements, indices 0 to
		// 2 move forward, and index 3 ends the quiz through hideQuiz.
		if (responseIndex < goodAtChess.Length - 1) {
			quizTransition(goodAtChess[responseIndex], goodAtChess[responseIndex + 1]);
			responseIndex ++;
		} else {
			hideQuiz();
		}
	}
	void nextBadStatement() {
		if (responseIndex < badAtChess.Length - 1) {
			quizTransition(badAtChess[responseIndex], badAtChess[responseIndex + 1]);
			responseIndex ++;
		} else {
			hideQuiz();
		}
	}
	void nextWhatStatement() {
		// This branch ends by going back to the question instead of leaving the quiz.
		if (responseIndex < whatIsChess.Length - 1) {
			quizTransition(whatIsChess[responseIndex], whatIsChess[responseIndex + 1]);
			responseIndex ++;
		} else {
			backQuiz();
		}
	}
	void showAnswerGood () {
		// Each answer resets responseIndex, so its branch starts at the first panel.
		responseIndex = 0;
		quizTransition(question, goodAtChess[0]);
	}
	void showAnswerBad() {
		responseIndex = 0;
		quizTransition(question, badAtChess[0]);
	}
	void showAnswerWhat() {
		responseIndex = 0;
		quizTransition(question, whatIsChess[0]);
	}
	void backQuiz () {
		// Fades from the last what-is-chess panel, which is the one showing when nextWhatStatement
		// calls this.
		quizTransition(whatIsChess[whatIsChess.Length - 1], question);
	}
	void hideQuiz() {
		LeanTween.cancel(quizFadeFG.gameObject);
		LeanTween.value(quizFadeFG.gameObject, quizFadeFG.color, new Color(quizFadeFG.color.r, quizFadeFG.color.g, quizFadeFG.color.b, 1), 0.5f).setEase(LeanTweenType.easeInCubic).setOnUpdate((Color val) => {quizFadeFG.color = val;}).setOnComplete(()=> {
			// The menu switch and the panel resets happen while the foreground is opaque. When the
			// background fade completes, the quiz is hidden, firstLaunch is recorded and the
			// framerate drops.
			mainMenu.startRanked();
			foreach (GameObject go in goodAtChess) {
				go.SetActive(false);
			}
			foreach (GameObject go in badAtChess) {
				go.SetActive(false);
			}
			foreach (GameObject go in whatIsChess) {
				go.SetActive(false);
			}
			quizFadeFGAway();
			LeanTween.value(quizFadeBG.gameObject, quizFadeBG.color, new Color(quizFadeBG.color.r, quizFadeBG.color.g, quizFadeBG.color.b, 0), 0.5f).setEase(LeanTweenType.easeOutCubic).setDelay(0.1f).setOnUpdate((Color val) => {quizFadeBG.color = val;}).setOnComplete(()=> {
				quizObject.SetActive(false);
				PlayerPrefs.SetInt("firstLaunch", 1);
				PlayerPrefs.Save();
				FramerateManager.low();
			});
		});
	}

	/// <summary>
	/// WaitForSeconds counts scaled time; SendMessage calls the named method on every component of
	/// this GameObject.
	/// </summary>
	IEnumerator launchFunctionIn (float waitTime, string func) {
		yield return new WaitForSeconds(waitTime);
		gameObject.SendMessage(func);
	}
}
