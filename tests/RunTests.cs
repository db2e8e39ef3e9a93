/*
 * Plays the game through Session, which rebuilds the host scene and replays text input lines
 * ("wait s", "tap x y", or "Class.Method arg" naming a handler). Each test then asserts on the
 * gameMgr, titleMgr, SoundMgr and Data singletons and on labels found by object name. The helpers
 * stack: StartRun reaches a live round, ClearStage taps every active criminal and waits for the
 * next round, and TimeOutToResult lets a round expire and waits for the result popup. Game time
 * moves only through "wait" lines, so every timing assertion is measured in those steps. Each test
 * calls Session.Start first because all of this state is static and shared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using S = titleMgr.statusLevel;
using static Session;

// A run and the store through the host's scene and loop: start, count, shots, points, bystanders,
// time-out, early end, stage tables, timer refill, results, one continue per run, restart, the
// gold ad, store tabs and arrows, weapons, purchases, the lack-of-gold popup, and what the host
// refuses (handlers no button holds, hidden buttons).
public class RunTests
{
    /// <summary>
    /// The singletons are read again on every use. Session.Start rebuilds the scene, so a reference
    /// kept from an earlier start would point at the old instance.
    /// </summary>
    static gameMgr G { get { return gameMgr.Instance; } }
    static titleMgr T { get { return titleMgr.Instance; } }
    static SoundMgr Snd { get { return SoundMgr.Instance; } }
    static GameObject F(string name) { return Player.Find(name); }
    /// <summary>
    /// Only pooled objects that are active in the hierarchy are on screen this round. The list is a
    /// snapshot, so it must be fetched again after the stage changes, as the run test does for its
    /// second stage.
    /// </summary>
    static List<GameObject> Criminals() { return Data.Instance.enemy_Pool.FindAll(g => g.activeInHierarchy); }
    static List<GameObject> Bystanders() { return Data.Instance.human_Pool.FindAll(g => g.activeInHierarchy); }

    /// <summary>
    /// Polls in 0.02 s steps for at most 500 steps, which is 10 s of game time. The final assert
    /// turns a condition that never comes true into a failure instead of an endless wait.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++) { Session.Do("wait 0.02"); }
        Assert.True(done());
    }

    /// <summary>
    /// InvariantCulture keeps the decimal separator a dot on any machine locale. The "0.###" format
    /// rounds to three places, so x = 1.23456 is sent as "1.235". The dy offset moves the tap up;
    /// the tests use 0.6 to hit the head instead of the body.
    /// </summary>
    static void Tap(GameObject target, float dy = 0f)
    {
        Vector3 p = target.transform.position;
        Session.Do(string.Format(CultureInfo.InvariantCulture, "tap {0:0.###} {1:0.###}", p.x, p.y + dy));
    }

    // A new run up to its first live round.
    static void StartRun()
    {
        Session.Start();
        Session.Do("titleMgr.ClickButtons startBtn");
        // The countdown runs first, so the run is only live once isReady turns true.
        Until(() => G.isReady);
    }

    // Hits every criminal (at the body, or dy up: the head), ending the round at once, and waits
    // for the next stage's live round.
    static void ClearStage(float dy = 0f)
    {
        // The check comes straight after the taps, with no wait in between, so it proves that the
        // last hit ends the round at once.
        foreach (GameObject c in Criminals()) { Tap(c, dy); }
        Assert.False(G.isReady);
        Until(() => G.isReady);
    }

    static void TimeOutToResult()
    {
        // The helper must be called during a live round: it first waits for that round to end and
        // only then for the popup.
        Until(() => !G.isReady);
        Until(() => G.resultPop.activeSelf);
        Assert.Equal(S.RESULT, T.status);
    }

    [Fact]
    public void Start_TitleShows_ShotEventPlaysMainSoundThenBgm()
    {
        Session.Start();
        Assert.True(T.titleUI.activeInHierarchy);
        Assert.Equal(S.TITLE, T.status);
        Assert.Same(T.titleUI, Data.Instance.curPop);
        // The main sound starts between 0.9 s and 1.1 s after start, and the music starts in the
        // following second.
        Session.Do("wait 0.9");
        Assert.Null(Snd.source.lastShot);
        Session.Do("wait 0.2");
        Assert.Same(Snd.auClip[0], Snd.source.lastShot);
        Assert.False(Snd.bgm.isPlaying);
        Session.Do("wait 1");
        Assert.True(Snd.bgm.isPlaying);
        Assert.Same(Snd.bgmClip[0], Snd.bgm.clip);
    }

    [Fact]
    public void Run_Countdown_MissBodyHead_EarlyEnd_Shots_NextStageRefill_TimeOutAttack()
    {
        Session.Start();
        Session.Do("titleMgr.ClickButtons startBtn");
        Assert.Equal(S.GAME, T.status);
        Assert.True(T.GameUI.activeSelf);
        Assert.False(T.titleUI.activeSelf);
        // The countdown label steps 3, 2, 1 once per second. The round goes live about 1.6 s after
        // "1" is shown.
        Assert.Equal("3", Label("countLb"));
        Session.Do("wait 1");
        Assert.Equal("2", Label("countLb"));
        Session.Do("wait 1");
        Assert.Equal("1", Label("countLb"));
        Assert.False(G.isReady);
        Session.Do("wait 1.6");
        Assert.True(G.isReady);
        List<GameObject> crim = Criminals();
        Assert.Equal(3, crim.Count);
        Assert.Empty(Bystanders());

        UISprite timer0 = F("timer_0").GetComponent<UISprite>();
        Session.Do("tap 0 3");                 // a miss: a bullet, no point
        // The bullet label still reads 6/6 right after the tap and only changes after a frame, so
        // the shot is counted a step later.
        Assert.Equal("6/6", Label("bulletLb"));
        Session.Do("wait 0.02");
        Assert.Equal("5/6", Label("bulletLb"));
        // Once the round is live the timer drains, so a single frame already leaves its fill below
        // 1.
        Assert.True(timer0.fillAmount < 1f);
        Tap(crim[0], 0.6f);                    // head: 3
        Tap(crim[1]);                          // body: 1
        // With one criminal still standing, the round stays live.
        Assert.True(G.isReady);
        Tap(crim[2]);                          // the last criminal ends the round at once
        Assert.False(G.isReady);
        Session.Do("wait 0.02");
        // The miss and the three hits spend four of six bullets: 6 - 4 = 2.
        Assert.Equal("2/6", Label("bulletLb"));

        Session.Do("wait 0.3");                // the shots fire
        Assert.Same(Snd.shootingClip[Data.Instance.shootingSoundNum], Snd.shooting.lastShot);
        Assert.Equal(Data.Instance.gun_Atk_Ani_Stat, G.gun.ANISTATE);
        Session.Do("wait 1.5");                // deaths
        Assert.All(crim, c => Assert.StartsWith("death_", c.GetComponent<spineChar>().ANISTATE.ToString()));
        Until(() => G.isReady);                // the next stage, the timer refilled
        // The score of 5 comes from one head hit worth 3 plus two body hits worth 1 each.
        Assert.Equal("5", Label("scoreLb"));
        Assert.Equal(1f, timer0.fillAmount);
        crim = Criminals();
        Assert.Equal(3, crim.Count);

        // No shot before the 2 s are out: the criminals attack, game over.
        Advertisement.ready = false;
        // A round lasts 2 s: it is still live at 1.9 s and over by 2.1 s.
        Session.Do("wait 1.9");
        Assert.True(G.isReady);
        Session.Do("wait 0.2");
        Assert.False(G.isReady);
        Assert.All(crim, c => Assert.StartsWith("atk_", c.GetComponent<spineChar>().ANISTATE.ToString()));
        Assert.True(G.isGameOver);
        Until(() => T.status == S.RESULT);
        Assert.True(G.resultPop.activeInHierarchy);
        Assert.False(T.conBtn.activeSelf);     // no ad ready: no continue
        Assert.True(T.disableConBtn.activeSelf);
    }

    [Fact]
    public void Result_NewRecordLabelsSaved_ContinueOffered_StoreAndBack()
    {
        StartRun();
        ClearStage(0.6f);                      // 3 head shots: 9
        TimeOutToResult();
        Assert.Same(G.resultPop, Data.Instance.curPop);
        Assert.True(G.resultPop.activeInHierarchy);
        Assert.True(T.conBtn.activeSelf);
        Assert.False(T.disableConBtn.activeSelf);
        // A fresh save has no best score, so 9 counts as a new record.
        Assert.True(G.newRecorAni.activeSelf);
        // The result labels are filled in within the following second.
        Session.Do("wait 1");
        Assert.Equal("9", Label("bestScoreLb"));
        Assert.Equal("9", Label("runScoreLb"));
        Assert.Equal(Data.playerData.Gold.ToString(), Label("runGoldLb"));
        Assert.Equal(9, Data.playerData.BestScore);

        // The store opened from the result screen has its own status, and its back button returns
        // to the result popup instead of the title.
        Session.Do("titleMgr.ClickButtons storeBtnFromR", "wait 0.1");
        Assert.Equal(S.STOREFROMRESULT, T.status);
        Assert.Same(T.storeUI, Data.Instance.curPop);
        Assert.True(T.storeUI.activeSelf);
        Assert.False(G.resultPop.activeSelf);
        Session.Do("titleMgr.ClickButtons backBtn", "wait 0.5");
        Assert.Equal(S.RESULT, T.status);
        Assert.Same(G.resultPop, Data.Instance.curPop);
        Assert.True(G.resultPop.activeInHierarchy);
        Assert.False(T.storeUI.activeSelf);

        // Restarting with the saved data kept shows that the best score was written to the prefs
        // folder.
        Session.Start(keepSavedData: true);
        Assert.Equal(9, Data.playerData.BestScore);
    }

    [Fact]
    public void Bystander_EndsRun_ContinueOnce_Restart()
    {
        StartRun();
        // Three cleared stages bring the run to stage 3, the first stage with a bystander.
        for (int i = 0; i < 3; i++) { ClearStage(); }
        Assert.Equal(3, Criminals().Count);    // stage 3: a bystander
        Assert.Single(Bystanders());
        // Hitting the bystander does not end the round; the round ends once the last criminal
        // falls. The run then goes to the result because the bystander died.
        Tap(Bystanders()[0]);
        foreach (GameObject c in Criminals()) { Tap(c); }
        Assert.False(G.isReady);
        Until(() => T.status == S.RESULT);
        Assert.True(G.humanDeath_ani.gameObject.activeSelf);
        Assert.True(T.conBtn.activeSelf);

        // Session.Start leaves an ad ready that finishes. Watching it hides the result and
        // restarts the countdown on the same stage.
        Session.Do("titleMgr.ShowAds continueBtn", "wait 0.5");
        Assert.False(G.resultPop.activeSelf);
        Assert.Equal("3", Label("countLb"));
        Assert.Equal(S.GAME, T.status);        // Escape waits for the run again
        Until(() => G.isReady);                // the same stage again, the score kept
        Assert.Equal(3, Criminals().Count);
        Assert.Single(Bystanders());
        // The score of 12 is four rounds of three body hits at 1 point each. The bystander hit
        // adds nothing and the continue keeps the score.
        Assert.Equal("12", Label("scoreLb"));
        TimeOutToResult();
        Assert.False(T.conBtn.activeSelf);     // one continue per run
        Assert.True(T.disableConBtn.activeSelf);

        // A restart clears the score and the stage and gives back the one continue.
        Session.Do("gameMgr.ClickButtons restartBtn", "wait 0.5");
        Assert.False(G.resultPop.activeSelf);
        Assert.Equal("0", Label("scoreLb"));
        Until(() => G.isReady);                // stage 0: no bystander
        Assert.Equal(3, Criminals().Count);
        Assert.Empty(Bystanders());
        TimeOutToResult();
        Assert.True(T.conBtn.activeSelf);      // a new run may continue again
    }

    [Fact]
    public void Stages_TablesByBand_ShorterRoundsFromStage26()
    {
        // The table maps a stage to its counts of criminals and bystanders at the start of each
        // band. Stages that are not listed are not checked.
        var table = new Dictionary<int, (int crim, int hu)> { { 2, (3, 0) }, { 3, (3, 1) }, { 7, (4, 2) }, { 11, (5, 3) }, { 15, (6, 4) } };
        StartRun();
        // Clears stages 0 to 25, so the asserts after the loop see stage 26.
        for (int stage = 0; stage < 26; stage++)
        {
            if (table.TryGetValue(stage, out var n))
            {
                Assert.Equal(n.crim, Criminals().Count);
                Assert.Equal(n.hu, Bystanders().Count);
            }
            ClearStage();
        }
        Assert.Equal(6, Criminals().Count);
        Assert.Equal(4, Bystanders().Count);
        Assert.True(Data.playerData.Gold > 0);  // about one kill in ten drops gold
        Assert.Equal(Data.playerData.Gold.ToString("n0"), Label("goldLb"));
        // From stage 26 a round lasts between 1.4 s and 1.6 s instead of 2 s.
        Session.Do("wait 1.4");
        Assert.True(G.isReady);
        Session.Do("wait 0.2");
        Assert.False(G.isReady);
    }

    [Fact]
    public void GoldAd_AtTitle_Gives45To49_PopupThenConfirm()
    {
        Session.Start();
        // The ad reward is drawn from 45 to 49. The popup shows the same amount that was added to
        // the gold.
        Session.Do("titleMgr.ShowAds goldAdBtn", "wait 0.1");
        int gold = Data.playerData.Gold;
        Assert.InRange(gold, 45, 49);
        Assert.True(T.adsBox.activeSelf);
        Assert.Same(T.adsBox, Data.Instance.curPop);
        Assert.Equal(gold.ToString(), Label("adsGoldLb"));
        // Confirming closes the popup and makes the title the current popup again.
        Session.Do("titleMgr.AdsConfirmBtn", "wait 0.5");
        Assert.False(T.adsBox.activeSelf);
        Assert.True(T.titleUI.activeSelf);
        Assert.Same(T.titleUI, Data.Instance.curPop);
    }

    [Fact]
    public void Store_OpenTabsScrollArrowsAndBackToTitle()
    {
        Session.Start();
        // The gold is set before the store opens so that its label shows the value: 1234 becomes
        // "1,234".
        Data.playerData.Gold = 1234;
        Session.Do("titleMgr.ClickButtons storeBtn", "wait 0.1");
        Assert.Equal(S.STORE, T.status);
        Assert.Same(T.storeUI, Data.Instance.curPop);
        Assert.False(T.titleUI.activeSelf);
        Assert.True(T.gunshop.activeInHierarchy);
        Assert.False(T.inappshop.activeSelf);
        Assert.Equal("1,234", Label("storeGoldLb"));
        // On a fresh save gun 0 is owned and equipped, and gun 1 is offered for sale.
        Assert.True(On("owned_0") && On("equipped_0"));
        Assert.False(On("buy_0"));
        Assert.True(On("buy_1"));
        Assert.False(On("owned_1"));

        UIScrollBar bar = T.gunListObj.GetComponent<UIScrollBar>();
        Assert.False(On("leftArrow"));
        // One step right moves the bar to 0.16; six steps reach 1 and hide the right arrow, and
        // one step back gives 0.83. The left arrow is hidden only at 0. The 0.5 s wait after each
        // step lets the bar reach its value before it is read.
        Session.Do("titleMgr.GoToRight", "wait 0.5");
        Assert.Equal(0.16f, bar.value);
        Assert.True(On("leftArrow") && On("rightArrow"));
        for (int i = 0; i < 5; i++) { Session.Do("titleMgr.GoToRight", "wait 0.5"); }
        Assert.Equal(1f, bar.value);
        Assert.False(On("rightArrow"));
        Session.Do("titleMgr.GoToLeft", "wait 0.5");
        Assert.Equal(0.83f, bar.value);
        Assert.True(On("rightArrow"));

        // The two tabs exclude each other: each one shows its own list and selection mark and
        // hides the other's.
        Session.Do("titleMgr.ClickButtons inappshopBtn", "wait 0.1");
        Assert.True(T.inappshop.activeSelf && T.selectedInappshop.activeSelf);
        Assert.False(T.gunshop.activeSelf || T.selectedGunshop.activeSelf);
        Session.Do("titleMgr.ClickButtons gunshopBtn", "wait 0.1");
        Assert.True(T.gunshop.activeSelf && T.selectedGunshop.activeSelf);
        Assert.False(T.inappshop.activeSelf || T.selectedInappshop.activeSelf);

        // Back from a store opened at the title returns to the title.
        Session.Do("titleMgr.ClickButtons backBtn", "wait 0.5");
        Assert.Equal(S.TITLE, T.status);
        Assert.Same(T.titleUI, Data.Instance.curPop);
        Assert.True(T.titleUI.activeSelf);
        Assert.False(T.storeUI.activeSelf);
    }

    [Fact]
    public void SelectWeapon_EquipsAndSaves_Gun0IsRandomMode()
    {
        Session.Start();
        // Gun 3 is added to the owned list directly, so that it can be selected without buying it.
        Data.playerData.MyGunList.Add(3);
        Session.Do("titleMgr.ClickButtons storeBtn", "titleMgr.SelectWeapon selectBtn_3");
        Assert.Equal(3, Data.playerData.EqipGun);
        Assert.Same(F("gun_3").GetComponent<spineGun>(), G.gun);
        Assert.True(On("equipped_3"));
        Assert.False(On("equipped_0"));

        // After a restart with saved data the equipped gun comes back from the saved data.
        Session.Start(keepSavedData: true);
        Assert.Equal(3, Data.playerData.EqipGun);
        Assert.Same(F("gun_3"), Data.Instance.curGun);

        // Selecting gun 0 turns on random mode instead of equipping a fixed gun.
        Session.Do("titleMgr.ClickButtons storeBtn", "titleMgr.SelectWeapon selectBtn_0", "titleMgr.ClickButtons backBtn");
        Assert.True(Data.Instance.isRandomOn);
        // Each way out of the store draws an owned gun (0 or 3) for the run.
        for (int i = 0; i < 20 && Data.playerData.EqipGun == 0; i++)
        {
            // Stops as soon as gun 3 is drawn. The bound of 20 tries keeps the loop finite when
            // draws keep returning gun 0.
            Session.Do("wait 0.5", "titleMgr.ClickButtons storeBtn", "titleMgr.ClickButtons backBtn");
        }
        Assert.Equal(3, Data.playerData.EqipGun);
        Assert.Same(F("gun_3"), Data.Instance.curGun);
        // Starting the run gives the game the gun that was drawn.
        Session.Do("wait 0.5", "titleMgr.ClickButtons startBtn");
        Assert.Same(F("gun_3").GetComponent<spineGun>(), G.gun);
    }

    [Fact]
    public void InappPurchase_UnpaidNothing_PaidAddsEachPack()
    {
        Session.Start();
        // With the store answering unpaid, a purchase adds no gold and shows no popup.
        Session.Do("titleMgr.ClickButtons storeBtn", "titleMgr.ClickButtons inappshopBtn", "titleMgr.PurchaseItem buyBtn_0", "wait 0.1");
        Assert.Equal(0, Data.playerData.Gold);
        Assert.False(T.getProPop.activeSelf);

        Prime31.GoogleIAB.paidForTest = true;
        // The packs give 500, 2,700 and 5,500, so the gold runs 500, 3200, 8700. The popup shows
        // each pack's own amount, not the total.
        string[] shown = { "500", "2,700", "5,500" };
        int[] total = { 500, 3200, 8700 };
        for (int i = 0; i < 3; i++)
        {
            Session.Do("titleMgr.PurchaseItem buyBtn_" + i, "wait 0.1");
            Assert.Equal(total[i], Data.playerData.Gold);
            Assert.True(T.getProPop.activeSelf);
            Assert.Same(T.getProPop, Data.Instance.curPop);
            Assert.Equal(shown[i], Label("getProGoldLb"));
            // Closing the popup returns to the store.
            Session.Do("titleMgr.CloseGetProBox", "wait 0.5");
            Assert.False(T.getProPop.activeSelf);
            Assert.True(T.storeUI.activeSelf);
        }
        Assert.Equal("8,700", Label("storeGoldLb"));
    }

    [Fact]
    public void Host_RefusesWhatOnlyTheStoreAnAdOrTheGameCalls_AndHiddenButtons()
    {
        Session.Start();
        // These handlers are normally reached only from the store, an ad or the game, or their
        // buttons are hidden at the title. The host rejects each one with ArgumentException.
        foreach (string line in new[] { "InappMgr.GetTheProduct", "titleMgr.GetReward", "gameMgr.StartContinueBtn", "titleMgr.ShowAds continueBtn", "titleMgr.SelectWeapon selectBtn_3" })
        {
            Assert.Throws<ArgumentException>(() => Player.Do(line));
        }
        // After a wait nothing has changed: no gold, no gun and no run has started.
        Session.Do("wait 0.5");
        Assert.Equal(0, Data.playerData.Gold);
        Assert.Equal(0, Data.playerData.EqipGun);
        Assert.Equal(S.TITLE, T.status);       // no continue
        Assert.False(T.GameUI.activeSelf);
    }

    [Fact]
    public void LackOfGold_Popup_ThenToInappTab()
    {
        Session.Start();
        Session.Do("titleMgr.ClickButtons storeBtn", "wait 0.1");
        foreach (string way in new[] { "titleMgr.InappConfirmBtn", "titleMgr.GoToInapp" })
        {
            // Switching back to the gun tab each time means that the inapp tab seen afterwards
            // comes from the way out of the popup.
            Session.Do("titleMgr.ClickButtons gunshopBtn", "titleMgr.GoToLackOfMoney", "wait 0.1");
            Assert.True(T.lackOfGoldPop.activeSelf);
            Assert.Same(T.lackOfGoldPop, Data.Instance.curPop);
            Assert.False(T.storeUI.activeSelf);
            Session.Do(way, "wait 0.5");
            Assert.False(T.lackOfGoldPop.activeSelf);
            Assert.True(T.storeUI.activeSelf && T.inappshop.activeSelf);
            Assert.False(T.gunshop.activeSelf);
            Assert.Same(T.storeUI, Data.Instance.curPop);
        }
    }
}
