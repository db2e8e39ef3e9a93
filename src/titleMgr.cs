//
//	titleMgr.cs
//
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using P31.Serializers;

/// <summary>
/// Runs the title screen and its store, option, stat, exit, ad-reward and coupon popups by
/// switching NGUI panels on and off and sliding each panel's first child with iTween. Each handler
/// sets `status`, stores the visible panel in Data.Instance.curPop, then starts a coroutine that
/// moves a panel to y=0 to open it or to y=2 to close it, toggling panels afterwards. Back, close
/// and escape actions read `status` and curPop together to decide which panel to return to. The gun
/// list is a scroll bar with seven fixed stops: GoToRight and GoToLeft pick a target stop and
/// FixedUpdate steps the bar toward it. Awake and the lazy Instance getter keep one instance alive
/// across scene loads.
/// </summary>
public class titleMgr : MonoBehaviour {

	// status
	//
	public enum statusLevel
	{
		TITLE,
		OPTION,
		STORE,
		RESULT,
		STOREFROMRESULT,
		GAME,
	}
	
	/// <summary>
	/// Frame-rate cap that FixedUpdate copies into Application.targetFrameRate whenever the two
	/// differ.
	/// </summary>
	public int target = 60;
	
	// canvas objects
	//
	public GameObject titleUI; // titleMgr
	public GameObject GameUI; // gameMgr
	public GameObject storeUI;
	public GameObject gunshop;
	public GameObject inappshop;
	public GameObject option; // optionMgr
	public GameObject titleAni; // titleMgr
	/// <summary>
	/// Decides where back, close and escape actions return: TITLE and STORE lead back to titleUI,
	/// while RESULT and STOREFROMRESULT lead back to the result popup over GameUI.
	/// </summary>
	public statusLevel status = statusLevel.TITLE; // status of canvas
	public GameObject gunListObj;
	/// <summary>
	/// Built in Start from gunListObj's children in order and indexed directly by gun number from
	/// MyGunList and EqipGun, so child order must match gun numbering.
	/// </summary>
	public List<GameObject> shopList;
	private List<spineMap>	mapSpine;
	public GameObject selectedGunshop; // titleMgr
	public GameObject selectedInappshop; // titleMgr
	/// <summary>
	/// Backing field for Instance, set either by Awake or by the getter.
	/// </summary>
	private static titleMgr mine = null;
	private UIScrollView  gunScroll;
	private UIScrollBar  gunBar;
	/// <summary>
	/// While set, FixedUpdate raises the bar toward barPos[curBarPosNum].
	/// </summary>
	private bool moveRightOfBar = false;
	/// <summary>
	/// While set, FixedUpdate lowers the bar toward barPos[curBarPosNum].
	/// </summary>
	private bool moveLeftOfBar = false;
	/// <summary>
	/// Time budget for one bar move; it counts down during the move and is reset to 0.4 when the
	/// move ends.
	/// </summary>
	private float timer = 0.4f;
	private GameObject leftBtn;
	private GameObject rightBtn;
	/// <summary>
	/// Seven snap stops spaced at roughly sixths of the scroll bar range.
	/// </summary>
	private float[] barPos = new float[7]{0.0f, 0.16f, 0.33f, 0.5f, 0.66f, 0.83f, 1.0f};
	/// <summary>
	/// Step added per FixedUpdate; from 0.0 toward 0.16 the bar reaches 0.15 after five steps,
	/// overshoots to 0.18 on the sixth, and is then snapped back to 0.16.
	/// </summary>
	private float barAmount = 0.03f;
	/// <summary>
	/// Index into barPos of the stop being moved to; it stays -1 until the first GoToRight or
	/// GoToLeft, and FixedUpdate only reads it while a move flag is set.
	/// </summary>
	private int curBarPosNum = -1;
	public GameObject statPop;
	public GameObject lackOfGoldPop;
	public GameObject goHomPop;
	public GameObject exitPop;
	public GameObject adsBox;
	public GameObject disableConBtn;
	public GameObject conBtn;
	public GameObject getProPop;
	public GameObject couponPop;
	/// <summary>
	/// Records which button requested the rewarded ad, so GetReward can tell a continue apart from
	/// a gold reward.
	/// </summary>
	public string curAdBtnName;

	//	Singleton
	public static titleMgr Instance {
		// Looks up a root object named "_titleMgr" through mLib.Lib.getRootObj; if none exists it
		// creates one and adds this component, otherwise it takes the component from the object it
		// found.
		get {
			if( mine == null ) {
				GameObject go = null;
				if( ( go = mLib.Lib.getRootObj( "_titleMgr" ) ) == null ) {
					go = new GameObject( "_titleMgr" );
					mine = go.AddComponent< titleMgr >();
				}else {
					mine = go.GetComponent< titleMgr >();
				}
			}
			return mine;
		}
	}
	
	void Awake() {
		// A second instance destroys its own GameObject and the first one stays registered; the
		// surviving one is marked to persist across scene loads.
		if( mine != null && mine != this ) {
			Destroy( gameObject );
		} else {
			DontDestroyOnLoad( gameObject );
			mine = this;
		}
		
		// Forces 1280x720 fullscreen and disables vSync, which Unity requires before
		// targetFrameRate has any effect.
		Screen.SetResolution (1280, 720, true);
		QualitySettings.vSyncCount = 0;

	}

	void FixedUpdate() {

		// Checked on every fixed step, so changing `target` at runtime takes effect without a
		// restart.
		if(target != Application.targetFrameRate) {
			Application.targetFrameRate = target;
		}

		// Adds barAmount each step while the bar is at or below the target and time remains; once
		// it passes the target or the timer runs out, it snaps exactly onto the stop and clears
		// the flag.
		if (moveRightOfBar) {
			if (gunBar.value <= barPos[curBarPosNum] && timer > 0) {
				gunBar.value += barAmount;
				timer -= Time.deltaTime;
			} else {
				timer = 0.4f;
				gunBar.value = barPos[curBarPosNum];
				moveRightOfBar = false;
			}
		}

		// Mirror of the right move: subtracts while at or above the target, then snaps and stops.
		if(moveLeftOfBar) {
			if (gunBar.value >= barPos[curBarPosNum] && timer > 0) {
				gunBar.value -= barAmount;
				timer -= Time.deltaTime;
			} else {
				timer = 0.4f;
				gunBar.value = barPos[curBarPosNum];
				moveLeftOfBar = false;
			}
		}
	}
	
	/// <summary>
	/// Hides the right arrow only at exactly 1 and the left arrow only at exactly 0; exact
	/// comparison works because moves end by snapping onto barPos values, which include 0.0 and
	/// 1.0.
	/// </summary>
	public void BarValChange() {
		if (gunBar.value == 1) {
			rightBtn.SetActive(false);
		} else {
			rightBtn.SetActive(true);
		}
		if (gunBar.value == 0) {
			leftBtn.SetActive(false);
		} else {
			leftBtn.SetActive(true);
		}
	}

	void Start () {
		shopList = new List<GameObject>();
		Data.Instance.curPop = titleUI;

		// Captures the gun list children in hierarchy order; SetTheShopList and SelectWeapon index
		// this list by gun number.
		for (int i = 0; i < gunListObj.transform.childCount; i++) {
			shopList.Add(gunListObj.transform.GetChild(i).gameObject);
		}
		mapSpine = new List<spineMap>(); // 맵스파인 스트링 리스트
		status = statusLevel.TITLE;
	
		// Wipes every PlayerPrefs key each time Start runs.
		PlayerPrefs.DeleteAll();

		// The scroll view sits on gunListObj's parent, while the scroll bar sits on gunListObj
		// itself.
		gunScroll = gunListObj.transform.parent.GetComponent<UIScrollView>();
		gunBar = gunListObj.GetComponent<UIScrollBar> ();

		// The left and right arrow objects must be the first two children of gunshop.
		leftBtn = gunshop.transform.GetChild (0).gameObject;
		rightBtn = gunshop.transform.GetChild (1).gameObject;
	}
	
	public void GoToTitle() {
		StartCoroutine(GoToTitle_());
	}
	
	/// <summary>
	/// Waits zero seconds, which still defers activating titleAni until a later frame.
	/// </summary>
	IEnumerator GoToTitle_() {
		yield return new WaitForSeconds(0);
		titleAni.SetActive(true);
	}
	
	/// <summary>
	/// Chooses the action by the clicked object's name, so button names in the scene must match
	/// these case labels exactly.
	/// </summary>
	public void ClickButtons(GameObject go) {
		
		// With random mode on, the equipped gun is reset to 0 before any button action runs.
		if(Data.Instance.isRandomOn) {
			Data.playerData.EqipGun = 0;
		}

		switch(go.name) {
			case ("startBtn"):	//Start 버튼
				//	게임 시작을 누르면 타이틀 UI꺼주고 게임 UI 켜주고
				SoundMgr.Instance.StartSound (1, 1);
				StartCoroutine( GoToGame () );
				break;
			case("rankingBtn"):	//Ranking 버튼
				SoundMgr.Instance.StartSound (2, 1);

				///로그인버튼으로
				Data.Instance.RankingMath();
				LeaderBoardMgr.Instance.LogIn();
				// ranking code
				break;

			case ("storeBtn"):	//Store 버튼
				SoundMgr.Instance.StartSound (2, 1);
				Data.Instance.curPop = storeUI;
				status = statusLevel.STORE;
				StartCoroutine(GoToStore());
				SetTheShopList();
				break;

			// Back from the store: from STORE it returns to the title, and from STOREFROMRESULT it
			// returns to the result popup, sliding out whichever shop tab is active; the shop list
			// is refreshed in both cases.
			case ("backBtn"):	//Store의 goback 버튼
				SoundMgr.Instance.StartSound (2, 1);
				if (status == statusLevel.STORE) {
					Data.Instance.SetRandom_00();
					StartCoroutine(BackToMain());
				} else if (status == statusLevel.STOREFROMRESULT) {
					Data.Instance.curPop = gameMgr.Instance.resultPop;
					if (gunshop.activeSelf) {
						status = statusLevel.RESULT;
						StartCoroutine (CloseCPopup (storeUI, gameMgr.Instance.resultPop, gunshop));
					} else {
						status = statusLevel.RESULT;
						StartCoroutine (CloseCPopup (storeUI, gameMgr.Instance.resultPop, inappshop));
					}
				}
				SetTheShopList();
				break;
			case ("gunshopBtn"): //Gun Shop button
				Data.Instance.curPop = storeUI;
				SoundMgr.Instance.StartSound (2, 1);
				StartCoroutine (GoToGunShop());
				break;	
			case ("inappshopBtn"): //InAppShop button
				Data.Instance.curPop = storeUI;
				SoundMgr.Instance.StartSound (2, 1);
				StartCoroutine (GoToInappShop());
				break;	
			case ("optionBtn") : //option button
				SoundMgr.Instance.StartSound (2, 1);
				// Always closes titleUI, even when the option popup is opened from elsewhere;
				// ShowOption handles the status-dependent case.
				StartCoroutine (GoToThe (titleUI, option, option.transform.GetChild (0).gameObject));
				break;
			case ("option_closeBtn") : //closeBtn button
				SoundMgr.Instance.StartSound (2, 1);
				//status값에 따라 돌아가는 창이 다름.
				if (status == statusLevel.TITLE) {
					Data.Instance.curPop = titleUI;
				} else {
					Data.Instance.curPop = gameMgr.Instance.resultPop;
				}
			
				// Returns to titleUI under TITLE and to GameUI under any other status, matching
				// the curPop choice just above it.
				StartCoroutine (CloseCPopup (option, status == statusLevel.TITLE ? titleUI : GameUI, option.transform.GetChild (0).gameObject));
				
				break;

			// Opens the store from the result screen: GoToThe slides gunshop in, and the direct
			// SetActive calls show the gun tab at the same moment.
			case ("storeBtnFromR"):
				SoundMgr.Instance.StartSound (2, 1);
				Data.Instance.curPop = storeUI;
				status = statusLevel.STOREFROMRESULT;
				StartCoroutine (GoToThe (gameMgr.Instance.resultPop, storeUI, gunshop));
			
				selectedGunshop.SetActive(true);
				selectedInappshop.SetActive(false);
			
				titleUI.SetActive(false);
				storeUI.SetActive(true);
				gunshop.SetActive(true);
				inappshop.SetActive(false);
				SetTheShopList();
				break;

		}
		

	}	


	/// <summary>
	/// Picks the next stop above the current value; for example 0.4 lies in [0.33, 0.5), so the
	/// target becomes index 3 (0.5), and any value from 0.83 up targets index 6.
	/// </summary>
	public void GoToRight () {
		SoundMgr.Instance.StartSound (2, 1);
		if (gunBar.value >= barPos [0] && gunBar.value < barPos [1]) {
			curBarPosNum = 1;
			moveRightOfBar = true;
		} else if (gunBar.value  >= barPos [1] && gunBar.value  < barPos [2]) {
			curBarPosNum = 2;
			moveRightOfBar = true;
		} else if (gunBar.value >= barPos [2] && gunBar.value  < barPos [3]) {
			curBarPosNum = 3;
			moveRightOfBar = true;
		} else if (gunBar.value >= barPos [3] && gunBar.value  < barPos [4]) {
			curBarPosNum = 4;
			moveRightOfBar = true;
		} else if (gunBar.value >= barPos [4] && gunBar.value < barPos [5]) {
			curBarPosNum = 5;
			moveRightOfBar = true;
		} else {
			curBarPosNum = 6;
			moveRightOfBar = true;
		}
	}
	
	/// <summary>
	/// Picks the next stop below the current value; for example 0.5 lies in (0.33, 0.5], so the
	/// target becomes index 2 (0.33), and any value above 0.83 targets index 5.
	/// </summary>
	public void GoToLeft () {
		SoundMgr.Instance.StartSound (2, 1);
		if (gunBar.value > barPos [0] && gunBar.value <= barPos [1]) {
			curBarPosNum = 0;
			moveLeftOfBar = true;
		} else if (gunBar.value > barPos [1] && gunBar.value <= barPos [2]) {
			curBarPosNum = 1;
			moveLeftOfBar = true;
		} else if (gunBar.value > barPos [2] && gunBar.value <= barPos [3]) {
			curBarPosNum = 2;
			moveLeftOfBar = true;
		} else if (gunBar.value > barPos [3] && gunBar.value <= barPos [4]) {
			curBarPosNum = 3;
			moveLeftOfBar = true;
		} else if (gunBar.value > barPos [4] && gunBar.value <= barPos [5]) {
			curBarPosNum = 4;
			moveLeftOfBar = true;
		} else {
			curBarPosNum = 5;
			moveLeftOfBar = true;
		}
	}

	/// <summary>
	/// Switches from the title UI to the game UI and hands control to gameMgr.StartGame.
	/// </summary>
	IEnumerator GoToGame () {
		titleUI.SetActive(false);
		GameUI.SetActive(true);
		titleAni.SetActive(false);
		gameMgr.Instance.StartGame();
		yield return null;
	}

	IEnumerator GoToStore() {
		
		// Repositions the grid before the store becomes visible so the gun entries are laid out.
		gunListObj.GetComponent<UIGrid> ().Reposition ();
		gunListObj.GetComponent<UIGrid> ().repositionNow = true;
		selectedGunshop.SetActive(true);
		selectedInappshop.SetActive(false);
		titleUI.SetActive(false);
		storeUI.SetActive(true);
		gunshop.SetActive(true);
		inappshop.SetActive(false);
		Vector3 tt = new Vector3(0, 0, 0);
		iTween.MoveTo (gunshop, iTween.Hash ("position", tt, "easetype", iTween.EaseType.easeOutQuad, "time", 0.5f));

		yield return null;
	}

	/// <summary>
	/// Slides both shop tabs up to y=2, then after 0.4 seconds swaps storeUI back to titleUI; this
	/// leaves the tabs parked above for the next slide-in.
	/// </summary>
	IEnumerator BackToMain() {
		status = statusLevel.TITLE;
		Data.Instance.curPop = titleUI;
		Vector3 tt = new Vector3(0, 2, 0);
		iTween.MoveTo (gunshop, iTween.Hash ("position", tt, "easetype", iTween.EaseType.easeOutQuad, "time", 0.5f));
		iTween.MoveTo (inappshop, iTween.Hash ("position", tt, "easetype", iTween.EaseType.easeOutQuad, "time", 0.5f));
		yield return new WaitForSeconds(0.4f);
		titleUI.SetActive(true);
		storeUI.SetActive(false);
	}

	/// <summary>
	/// Slides gunshop to the origin and inappshop down to -2, then after a zero wait hides
	/// inappshop and moves it to y=2, so its next opening slides in from above.
	/// </summary>
	IEnumerator GoToGunShop() {
		selectedGunshop.SetActive(true);
		selectedInappshop.SetActive(false);
		Vector3 tt = new Vector3(0, 0, 0);
		Vector3 tt1 = new Vector3(0, -2, 0);
		gunshop.gameObject.SetActive(true);
		iTween.MoveTo (gunshop, iTween.Hash ("position", tt, "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f));
		iTween.MoveTo (inappshop, iTween.Hash ("position", tt1, "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f));
		yield return new WaitForSeconds(0.0f);
		inappshop.gameObject.SetActive(false);
		inappshop.transform.position = new Vector3(0, 2, 0);
	}

	/// <summary>
	/// Mirror of GoToGunShop with the two tabs swapped.
	/// </summary>
	IEnumerator GoToInappShop() {
		selectedGunshop.SetActive(false);
		selectedInappshop.SetActive(true);
		Vector3 tt = new Vector3(0, 0, 0);
		Vector3 tt1 = new Vector3(0, -2, 0);
		inappshop.gameObject.SetActive(true);
		iTween.MoveTo (gunshop, iTween.Hash ("position", tt1, "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f));
		iTween.MoveTo (inappshop, iTween.Hash ("position", tt, "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f));
		yield return new WaitForSeconds(0.0f);
		gunshop.gameObject.SetActive(false);
		gunshop.transform.position = new Vector3(0, 2, 0);
	}
	
	

	/// <summary>
	/// Shows openObj and slides moveObj in, then turns closingObj off a frame later.
	/// </summary>
	IEnumerator GoToThe(GameObject closingObj, GameObject openObj, GameObject moveObj) {
		Vector3 tt = new Vector3(0, 0, 0);
		openObj.gameObject.SetActive(true);
		iTween.MoveTo (moveObj, iTween.Hash ("position", tt, "easetype", iTween.EaseType.easeOutQuad, "time", 0.5f));
		yield return new WaitForSeconds(0f);
		closingObj.gameObject.SetActive(false);
	}
	/// <summary>
	/// Same as GoToThe, but no panel is closed, so whatever is already visible stays active.
	/// </summary>
	IEnumerator GoToTheOnePopup(GameObject openObj, GameObject moveObj) {
		Vector3 tt = new Vector3(0, 0, 0);
		openObj.gameObject.SetActive(true);
		iTween.MoveTo (moveObj, iTween.Hash ("position", tt, "easetype", iTween.EaseType.easeOutQuad, "time", 0.5f));
		yield return new WaitForSeconds(0f);
	}
	/// <summary>
	/// Slides moveObj up to y=2 and, after 0.4 seconds, which is before the 0.5 second tween ends,
	/// shows openObj and hides closingObj.
	/// </summary>
	IEnumerator CloseCPopup(GameObject closingObj, GameObject openObj, GameObject moveObj) {
		Vector3 tt = new Vector3(0, 2, 0);
		iTween.MoveTo (moveObj, iTween.Hash ("position", tt, "easetype", iTween.EaseType.easeOutQuad, "time", 0.5f));
		yield return new WaitForSeconds(0.4f);
		openObj.SetActive(true);
		closingObj.SetActive(false);
	}

	/// <summary>
	/// Like CloseCPopup but reopens nothing; the caller must reactivate the panel underneath.
	/// </summary>
	IEnumerator CloseOPopup(GameObject closingObj, GameObject moveObj) {
		Vector3 tt = new Vector3(0, 2, 0);
		iTween.MoveTo (moveObj, iTween.Hash ("position", tt, "easetype", iTween.EaseType.easeOutQuad, "time", 0.5f));
		yield return new WaitForSeconds(0.4f);
		closingObj.SetActive(false);
	}

	/// <summary>
	/// Covers the store with the lack-of-gold popup and slides its first child in.
	/// </summary>
	public void GoToLackOfMoney() { //골드부족했을때 노타이트창 열띠면서 
		Data.Instance.curPop = lackOfGoldPop;
		StartCoroutine (GoToThe (storeUI, lackOfGoldPop, lackOfGoldPop.transform.GetChild(0).gameObject));
	}

	public void GoToInapp() { //타이틀씬에서 btn_warning머시기 누르면 인앱스토어로가게됨.
		Data.Instance.curPop = storeUI;
		// Closing the popup and switching to the in-app tab run at the same time as separate
		// coroutines.
		StartCoroutine (CloseCPopup(lackOfGoldPop, storeUI, lackOfGoldPop.transform.GetChild(0).gameObject));
		StartCoroutine (GoToInappShop());
	}

	public void CloseLackOfPop() {
		SoundMgr.Instance.StartSound (2, 1);
		// Closes the lack-of-gold popup and returns to the gun tab of the store.
		StartCoroutine (CloseCPopup(lackOfGoldPop, storeUI, lackOfGoldPop.transform.GetChild(0).gameObject));
		Data.Instance.curPop = storeUI;
		StartCoroutine (GoToGunShop());
	}
	


	/// <summary>
	/// GameUI comes back through OpenGameUI after 0.4 seconds, the same delay CloseOPopup waits
	/// before hiding the popup.
	/// </summary>
	public void CloseHomePop() { //팝업창에 NO 버튼 눌렀을때
		SoundMgr.Instance.StartSound (2, 1);
		StartCoroutine (CloseOPopup(goHomPop, goHomPop.transform.GetChild(0).gameObject));
		StartCoroutine (OpenGameUI());
		Data.Instance.curPop = gameMgr.Instance.resultPop;
		status = statusLevel.RESULT;
	}

	/// <summary>
	/// Resets the game data, closes the go-home popup, and slides the result popup away;
	/// CloseCPopup then reactivates titleUI after 0.4 seconds.
	/// </summary>
	public void GoToTitleFromGoHomeBtn () {
		SoundMgr.Instance.StartSound (2, 1);
		status = statusLevel.TITLE;
		Data.Instance.curPop = titleUI;
		gameMgr.Instance.InitialAllData ();
		
		StartCoroutine (CloseOPopup(goHomPop, goHomPop.transform.GetChild(0).gameObject));
		StartCoroutine (CloseCPopup (gameMgr.Instance.resultPop, titleUI, gameMgr.Instance.resultPop.transform.GetChild(0).gameObject));

		GameUI.SetActive(false);
		titleAni.SetActive(true);
	}

	IEnumerator OpenGameUI() {
		yield return new WaitForSeconds(0.4f);
		GameUI.SetActive(true);
	}
	
	/// <summary>
	/// Hides GameUI at once so that only the go-home popup shows.
	/// </summary>
	public void OpenHomePop() {
		SoundMgr.Instance.StartSound (2, 1);
		Data.Instance.curPop = goHomPop;
		GameUI.SetActive(false);
		StartCoroutine (GoToTheOnePopup(goHomPop, goHomPop.transform.GetChild(0).gameObject));
	}



	
	/// <summary>
	/// Fills labels 0 to 4 of the stat panel: counts use thousands separators, so 12345 shows as
	/// 12,345 under an English culture, and accuracy and critical use two decimals.
	/// </summary>
	public void ShowStat () {
		SoundMgr.Instance.StartSound (2, 1);
		Data.Instance.curPop = statPop;
		// Called before any of the R_ fields are read into the labels.
		Data.Instance.RankingMath ();
		if(status == statusLevel.TITLE) {
			StartCoroutine (GoToThe (titleUI, statPop, statPop.transform.GetChild (0).gameObject));
		} else {
			StartCoroutine (GoToThe (GameUI, statPop, statPop.transform.GetChild (0).gameObject));
		}

		
		statPop.transform.GetChild (0).GetChild (0).GetComponent<UILabel> ().text = string.Format ("{0:n0}", Data.playerData.BestScore);
		statPop.transform.GetChild (0).GetChild (1).GetComponent<UILabel> ().text = string.Format ("{0:n0}", Data.playerData.R_kill);
		statPop.transform.GetChild (0).GetChild (2).GetComponent<UILabel> ().text = string.Format ("{0:n0}", Data.playerData.R_muderer);
		statPop.transform.GetChild (0).GetChild (3).GetComponent<UILabel> ().text = string.Format ("{0:f2}", Data.playerData.R_Accuracy);
		statPop.transform.GetChild (0).GetChild (4).GetComponent<UILabel> ().text = string.Format ("{0:f2}", Data.playerData.R_Critical);
	}
	
	/// <summary>
	/// Returns to titleUI under TITLE; otherwise it returns to GameUI and sets curPop to the result
	/// popup.
	/// </summary>
	public void CloseStat () {
		SoundMgr.Instance.StartSound (2, 1);
		if(status == statusLevel.TITLE) {
			StartCoroutine (CloseCPopup(statPop, titleUI, statPop.transform.GetChild(0).gameObject));
			Data.Instance.curPop = titleUI;
		} else {
			StartCoroutine (CloseCPopup(statPop, GameUI, statPop.transform.GetChild(0).gameObject));
			Data.Instance.curPop = gameMgr.Instance.resultPop;
		}
	}

	public void CloseOption () {
		SoundMgr.Instance.StartSound (2, 1);
		if(status == statusLevel.TITLE) {
			StartCoroutine (CloseCPopup(option, titleUI, option.transform.GetChild(0).gameObject));
			Data.Instance.curPop = titleUI;
		} else {
			StartCoroutine (CloseCPopup(option, GameUI, option.transform.GetChild(0).gameObject));
			Data.Instance.curPop = gameMgr.Instance.resultPop;
		}
	}
	
	/// <summary>
	/// Syncs the sound toggle icons to the saved setting: child 0 is the "on" icon and child 1 is
	/// the "off" icon.
	/// </summary>
	public void ShowOption () {
		SoundMgr.Instance.StartSound (2, 1);
		Data.Instance.curPop = option;
		if(status == statusLevel.TITLE) {
			StartCoroutine (GoToThe (titleUI, option, option.transform.GetChild(0).gameObject));
		} else {
			StartCoroutine (GoToThe (GameUI, option, option.transform.GetChild(0).gameObject));
		}
	
		if (Data.playerData.IsSoundOn) {
			option.transform.GetChild (0).GetChild (0).GetChild(0).gameObject.SetActive(true);
			option.transform.GetChild (0).GetChild (0).GetChild(1).gameObject.SetActive(false);
			Data.playerData.IsSoundOn = true;
		} else {
			option.transform.GetChild (0).GetChild (0).GetChild(1).gameObject.SetActive(true);
			option.transform.GetChild (0).GetChild (0).GetChild(0).gameObject.SetActive(false);
			Data.playerData.IsSoundOn = false;
		}
		
	}

	/// <summary>
	/// Flips the sound setting together with its icons; when sound is turned back on, the
	/// background music restarts only on the title screen.
	/// </summary>
	public void SoundClick () {
		SoundMgr.Instance.StartSound (2, 1);
		if (Data.playerData.IsSoundOn) {
			option.transform.GetChild (0).GetChild (0).GetChild(0).gameObject.SetActive(false);
			option.transform.GetChild (0).GetChild (0).GetChild(1).gameObject.SetActive(true);
			Data.playerData.IsSoundOn = false;
			
			SoundMgr.Instance.StopAllSound();
		} else {
			Data.playerData.IsSoundOn = true;
			option.transform.GetChild (0).GetChild (0).GetChild(1).gameObject.SetActive(false);
			option.transform.GetChild (0).GetChild (0).GetChild(0).gameObject.SetActive(true);
			SoundMgr.Instance.StartAllSound();
			
			if(status == statusLevel.TITLE) {
				SoundMgr.Instance.PlayBgm();
			}
		}
	}
	
	public void QuitGame ()	{
		SoundMgr.Instance.StartSound (2, 1);
		// Exiting is delegated to Data.Instance.Exit.
		Data.Instance.Exit();
	}
	

	/// <summary>
	/// Covers titleUI under TITLE and GameUI under any other status.
	/// </summary>
	public void ShowExit ()
	{
		Data.Instance.curPop = exitPop;
		if(status == statusLevel.TITLE) {
			StartCoroutine (GoToThe (titleUI, exitPop, exitPop.transform.GetChild(0).gameObject));
		} else {
			StartCoroutine (GoToThe (GameUI, exitPop, exitPop.transform.GetChild(0).gameObject));
		}
	}

	/// <summary>
	/// Under TITLE or RESULT, if the base panel is showing, escape opens the exit popup; otherwise
	/// it closes the current popup. Under STORE or STOREFROMRESULT, escape leaves the store, or
	/// closes a popup over it and slides the store back to the gun tab. Popups are matched by
	/// object name, and the store is matched by the literal "storeUI". Under GAME, escape does
	/// nothing.
	/// </summary>
	public void EscapeBtnAction () {
		SoundMgr.Instance.StartSound (2, 1);
		if(status == statusLevel.TITLE) { //타이틀
			if(Data.Instance.curPop.name == titleUI.name) { //exitpop켜기
		
				ShowExit ();
			} else { //exitpop끄기
				StartCoroutine (CloseCPopup (Data.Instance.curPop, titleUI, Data.Instance.curPop.transform.GetChild(0).gameObject));
				Data.Instance.curPop = titleUI;
			}
		} else if (status == statusLevel.RESULT) { //결과창
			
			if(Data.Instance.curPop.name == gameMgr.Instance.resultPop.name) { //exitpop켜기
				
				ShowExit ();
			} else { //exitpop끄기
				StartCoroutine (CloseCPopup (Data.Instance.curPop, gameMgr.Instance.resultPop, Data.Instance.curPop.transform.GetChild(0).gameObject));
				Data.Instance.curPop = gameMgr.Instance.resultPop;
				StartCoroutine(OpenGameUI());
			}
		} else if (status == statusLevel.STORE) {
			if(Data.Instance.curPop.name == "storeUI") {
				StartCoroutine (CloseCPopup (storeUI, titleUI, storeUI.transform.GetChild(0).gameObject));
				Data.Instance.curPop = titleUI;
				status = statusLevel.TITLE;
			} else {
				StartCoroutine (CloseOPopup (Data.Instance.curPop, Data.Instance.curPop.transform.GetChild (0).gameObject));
				StartCoroutine (GoToTheOnePopup (storeUI, storeUI.transform.GetChild (0).gameObject));
				StartCoroutine (GoToGunShop ());
				Data.Instance.curPop = storeUI;
			}
		} else if (status == statusLevel.STOREFROMRESULT) {
			if(Data.Instance.curPop.name == "storeUI") {
				StartCoroutine (CloseCPopup (storeUI, GameUI, storeUI.transform.GetChild(0).gameObject));
				StartCoroutine (GoToTheOnePopup (gameMgr.Instance.resultPop, gameMgr.Instance.resultPop.transform.GetChild (0).gameObject));
				Data.Instance.curPop = gameMgr.Instance.resultPop;
				status = statusLevel.RESULT;
			} else {
				StartCoroutine (CloseOPopup (Data.Instance.curPop, Data.Instance.curPop.transform.GetChild (0).gameObject));
				StartCoroutine (GoToTheOnePopup (storeUI, storeUI.transform.GetChild (0).gameObject));
				StartCoroutine (GoToGunShop ());
				Data.Instance.curPop = storeUI;
			}
		} else if (status == statusLevel.GAME) {
		} 
	}

	/// <summary>
	/// Under RESULT, closing the exit popup restores GameUI and the result popup; under any other
	/// status, it returns to the title and sets status to TITLE.
	/// </summary>
	public void CloseExitPop () {
		if (status == statusLevel.RESULT) {
			StartCoroutine (CloseCPopup (exitPop, GameUI, exitPop.transform.GetChild(0).gameObject));
			StartCoroutine (GoToTheOnePopup (gameMgr.Instance.resultPop, gameMgr.Instance.resultPop.transform.GetChild (0).gameObject));
			Data.Instance.curPop = gameMgr.Instance.resultPop;
		} else {
			StartCoroutine (CloseCPopup (exitPop, titleUI, exitPop.transform.GetChild(0).gameObject));
			Data.Instance.curPop = titleUI;
			status = statusLevel.TITLE;
		}
	}

	/// <summary>
	/// Writes the gold total into storeUI's third child, then, for each owned gun, hides the buy
	/// view (child 0) and shows the owned view (child 1), marking the equipped gun; guns that are
	/// not owned are left untouched.
	/// </summary>
	public void SetTheShopList() {
		//초기 셋팅 0번은 Null임.
		gunListObj.GetComponent<UIGrid> ().Reposition ();
		storeUI.transform.GetChild (2).GetComponent<UILabel>().text = string.Format ("{0:n0}", Data.playerData.Gold);
		for (int i = 0; i < Data.playerData.MyGunList.Count; i++) {
			shopList [Data.playerData.MyGunList[i]].transform.GetChild (0).gameObject.SetActive (false); //사기 보이기 
			shopList [Data.playerData.MyGunList[i]].transform.GetChild (1).gameObject.SetActive (true); //사져있음 보이기
			if(Data.playerData.EqipGun == Data.playerData.MyGunList[i]) { //입혀짐 여부
				//사놔서 무기대기상태
				shopList [Data.playerData.MyGunList[i]].transform.GetChild (1).GetChild (0).GetChild (0).gameObject.SetActive (true); 
				shopList [Data.playerData.MyGunList[i]].transform.GetChild (1).GetChild (0).GetChild (1).gameObject.SetActive (false); 
			} else {
				//못사서 비교대상
				shopList [Data.playerData.MyGunList[i]].transform.GetChild (1).GetChild (0).GetChild (0).gameObject.SetActive (false); 
				shopList [Data.playerData.MyGunList[i]].transform.GetChild (1).GetChild (0).GetChild (1).gameObject.SetActive (true); 
			}
		}
	}
	
	public void SelectWeapon(GameObject st) {

		// The gun number is parsed from the name of the button's great-grandparent, so that
		// object's name must be numeric, or Convert.ToInt32 throws.
		int curSetNum = System.Convert.ToInt32 (st.transform.parent.parent.parent.gameObject.name);
		SoundMgr.Instance.StartSound (2, 1);
		
		
		Data.playerData.EqipGun = curSetNum;
		// Choosing any gun other than 0 turns random mode off, while choosing 0 leaves it as it
		// was.
		if(curSetNum != 0) {
			Data.Instance.isRandomOn = false;
		}
		shopList[curSetNum].transform.GetChild (1).GetChild (0).GetChild (0).gameObject.SetActive (true);
		shopList[curSetNum].transform.GetChild (1).GetChild (0).GetChild (1).gameObject.SetActive (false);
		
		//내가가지고 있는것들 cmp
		for (int i = 0; i < Data.playerData.MyGunList.Count; i++) { //0이 기본건임.
			if(curSetNum == Data.playerData.MyGunList[i]) {
				continue;
			}
			shopList [Data.playerData.MyGunList[i]].transform.GetChild (1).GetChild (0).GetChild (0).gameObject.SetActive (false); 
			shopList [Data.playerData.MyGunList[i]].transform.GetChild (1).GetChild (0).GetChild (1).gameObject.SetActive (true); 
		}

		// Refreshes the animation stats, points gameMgr at the current gun's spineGun, and saves.
		Data.Instance.SetAnimationStat();
		gameMgr.Instance.gun = Data.Instance.curGun.GetComponent<spineGun> ();
		Data.Instance.SaveData();

	}

	public void PurchaseItem(GameObject go) {
		SoundMgr.Instance.StartSound (2, 1);
		InappMgr.Instance.ClickPurchaseBtn(go);
	}

	/// <summary>
	/// Both branches show the same rewarded ad; only the recorded button name differs.
	/// </summary>
	public void ShowAds(GameObject go) {
		SoundMgr.Instance.StartSound (2, 1);
		if (go.name == "continueBtn") {

		//ADS
		AdMgr.Instance.ShowRewardedAd ();
		curAdBtnName = "continueBtn";
		} else { //금액추가버튼으로 왔을시.

		//ADS
		AdMgr.Instance.ShowRewardedAd ();
		curAdBtnName = "adBtn";
		}
	}

	public void GetReward () {

		// A continue reward resumes the game; any other value grants gold instead.
		if (Instance.curAdBtnName == "continueBtn") {
			gameMgr.Instance.StartContinueBtn ();
		} else {
			// Random.Range with integer bounds excludes the maximum, so the gold reward is 45 to
			// 49.
			int ran = Random.Range(45, 50);
			if (status == statusLevel.TITLE) { //Add Money 돈 

				StartCoroutine (GoToThe (titleUI, adsBox, adsBox.transform.GetChild (0).gameObject));
				Data.Instance.curPop = adsBox;
				adsBox.transform.GetChild (0).GetChild (0).GetComponent<UILabel> ().text = ran.ToString(); //랜덤하게 준 돈 액수
				Data.playerData.Gold += ran;
			} else {
				StartCoroutine (GoToThe (GameUI, adsBox, adsBox.transform.GetChild (0).gameObject));
				adsBox.transform.GetChild (0).GetChild (0).GetComponent<UILabel> ().text = ran.ToString(); //랜덤하게 준 돈 액수
				Data.Instance.curPop = adsBox;
				Data.playerData.Gold += ran;
				
			}
		}
		
		
		// Saves after either kind of reward.
		Data.Instance.SaveData ();
	}

	/// <summary>
	/// Under TITLE, titleUI is reactivated at once; otherwise GameUI returns after 0.4 seconds
	/// through OpenGameUI.
	/// </summary>
	public void AdsConfirmBtn() { //광고 확인 버튼 눌렀을 시
		SoundMgr.Instance.StartSound (2, 1);
		if (status == statusLevel.TITLE) {
			StartCoroutine (CloseOPopup(adsBox, adsBox.transform.GetChild (0).gameObject));
			Data.Instance.curPop = titleUI;

			titleUI.SetActive (true);
		} else { //게임씬에서눌럿을때
			StartCoroutine (CloseOPopup(adsBox, adsBox.transform.GetChild (0).gameObject));
			Data.Instance.curPop = gameMgr.Instance.resultPop;

			StartCoroutine(OpenGameUI());
		}
	}
	/// <summary>
	/// Both branches cover the store with the product popup and show the amount; the shop list is
	/// refreshed afterwards.
	/// </summary>
	public void OpenGetProduct(int num) {
		if (status == statusLevel.TITLE) {
			
			StartCoroutine (GoToThe (storeUI, getProPop, getProPop.transform.GetChild (0).gameObject));
			getProPop.transform.GetChild (0).GetChild (0).GetComponent<UILabel> ().text = string.Format ("{0:n0}", num);
			Data.Instance.curPop = getProPop;
		} else {
		

			
			StartCoroutine (GoToThe (storeUI, getProPop, getProPop.transform.GetChild (0).gameObject));
			getProPop.transform.GetChild (0).GetChild (0).GetComponent<UILabel> ().text = string.Format ("{0:n0}", num);
			Data.Instance.curPop = getProPop;

		}
		Instance.SetTheShopList ();
	}

	/// <summary>
	/// Both branches close the lack-of-gold popup and switch to the in-app tab of the store.
	/// </summary>
	public void InappConfirmBtn() {
		if (status == statusLevel.TITLE) { //타이틀에서
			SoundMgr.Instance.StartSound (2, 1);

			StartCoroutine (CloseCPopup(lackOfGoldPop, storeUI, lackOfGoldPop.transform.GetChild (0).gameObject));
			Data.Instance.curPop = storeUI;
			StartCoroutine (GoToInappShop ());
		} else { //게임씬에서
			SoundMgr.Instance.StartSound (2, 1);

			StartCoroutine (CloseCPopup(lackOfGoldPop, storeUI, lackOfGoldPop.transform.GetChild (0).gameObject));
			Data.Instance.curPop = storeUI;

			StartCoroutine (GoToInappShop ());
		}
	}

	
	public void OpenCouponBox(GameObject inpt) {
		SoundMgr.Instance.StartSound (2, 1);
		Data.Instance.curPop = couponPop;
		// Covers titleUI with the coupon popup.
		StartCoroutine (GoToThe (titleUI, couponPop, couponPop.transform.GetChild (0).gameObject));
	}

	public void CouponSubmit(GameObject inpt) {
		SoundMgr.Instance.StartSound (2, 1);
		StartCoroutine (CloseOPopup(couponPop, couponPop.transform.GetChild (0).gameObject));
		// Grants 500 gold only when the input matches Data.Instance.couponStr and no coupon has
		// been used yet; it then flags the coupon as used so it cannot be redeemed again.
		if (inpt.GetComponent<UIInput> ().value == Data.Instance.couponStr && Data.playerData.IsCouponUsed == false) { // 유저가 입력한 코드

			int ran = 500;
			StartCoroutine (GoToTheOnePopup(adsBox, adsBox.transform.GetChild (0).gameObject));
			Data.Instance.curPop = adsBox;
			adsBox.transform.GetChild (0).GetChild (0).GetComponent<UILabel> ().text = ran.ToString();
			Data.playerData.Gold += ran;
			Data.playerData.IsCouponUsed = true;
		} else {
			// On a mismatch or an already-used coupon, the title panel is shown again, because
			// CloseOPopup does not restore it.
			titleUI.SetActive(true);
			Data.Instance.curPop = titleUI;
		}

		// The input field is cleared in both cases.
		inpt.GetComponent<UIInput> ().value = string.Empty; //클리어
	}

	public void CloseCouponBox() {
		SoundMgr.Instance.StartSound (2, 1);
		Data.Instance.curPop = titleUI;
		// titleUI is reactivated at once while the popup slides away.
		StartCoroutine (CloseOPopup(couponPop, couponPop.transform.GetChild (0).gameObject));
		titleUI.SetActive(true);
	}

	public void CloseGetProBox() {
		SoundMgr.Instance.StartSound (2, 1);
		Data.Instance.curPop = storeUI;
		// storeUI is reactivated at once while the product popup slides away.
		StartCoroutine (CloseOPopup(getProPop, getProPop.transform.GetChild (0).gameObject));
		storeUI.SetActive(true);
	}

	/// <summary>
	/// Opens a fixed store page URL in the system's default handler.
	/// </summary>
	public void GoToGoogle() {
		SoundMgr.Instance.StartSound (2, 1);
		string url = "https://play.google.com/store/apps/details?id=com.ixlaro.highnoon";
		Application.OpenURL(url);
	}
}
