/*
 * Plays the title and game menus through the scene's input lines and checks which popup is on top,
 * which objects are active, label texts, saved data and the calls reaching the platform services.
 * Session.Do runs lines such as a titleMgr method with a button or input name, type, tap at scene
 * coordinates, escape, and wait in seconds, and the waits give each transition time before the
 * assertions. GameOver takes any test from the title to the result popup, and some tests restart
 * with keepSavedData to check what survives.
 */
using System.Globalization;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static titleMgr.statusLevel;
using static Session;

// The menus through the host's scene and input lines: stats, options and sound, ranking, coupon
// box (paying once), exit and quit, Escape in each status, home popup, rate link, camera shake,
// and saved data across a restart.
public class MenuTests
{
    /// <summary>
    /// Expression-bodied, so each read fetches the current titleMgr instance and a restart inside a
    /// test is followed without holding an old one.
    /// </summary>
    static titleMgr T => titleMgr.Instance;
    /// <summary>
    /// Data.curPop is the screen or popup counted as on top, and most assertions compare it with
    /// the expected one by reference.
    /// </summary>
    static GameObject Top => Data.Instance.curPop;

    // Starts a run and lets it end at the result popup; taps are played once the round is live.
    static void GameOver(params string[] taps)
    {
        // 3.6 s after start the round is live, as Escape_InEveryStatus confirms through isReady.
        Session.Do("titleMgr.ClickButtons startBtn", "wait 3.6");
        Session.Do(taps);
        // Five more seconds are enough for the round to end, and the status check confirms it
        // before the caller goes on.
        Session.Do("wait 5");
        Assert.Equal(RESULT, T.status);
    }

    [Fact]
    public void StatsPopup_ShowsRankingFiguresAndCloses()
    {
        Session.Start();
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The labels are formatted under the invariant culture, giving a comma group separator and
        // a point decimal whatever the machine's culture, and the old culture is put back before
        // asserting so later tests do not inherit it.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var p = Data.playerData;
        p.BestScore = 1234; p.R_kill = 7; p.R_shot = 9; p.R_head = 3; p.R_muderer = 2;
        Session.Do("titleMgr.ShowStat", "wait 0.1");
        CultureInfo.CurrentCulture = culture;   // the labels are written
        Assert.Same(T.statPop, Top);
        Assert.True(On("statPop"));
        Assert.False(On("titleUI"));
        // The percentages follow kills over shots and head shots over kills: 7/9 shows as 77.78
        // and 3/7 as 42.86, at two places, while the murderer label shows R_muderer.
        Assert.Equal(new[] { "1,234", "7", "2", "77.78", "42.86" },
            new[] { Label("bestLb"), Label("killLb"), Label("murdererLb"), Label("accuracyLb"), Label("criticalLb") });

        Session.Do("titleMgr.CloseStat", "wait 0.5");
        Assert.Same(T.titleUI, Top);
        Assert.True(On("titleUI"));
        Assert.False(On("statPop"));
    }

    [Fact]
    public void Options_SoundToggleSilencesAndRestoresBgm()
    {
        Session.Start();
        SoundMgr s = SoundMgr.Instance;
        AudioSource[] all = { s.bgm, s.source, s.shooting, s.scoreAudio };
        // Music is only playing after about 2.5 s, so the wait comes before the option popup is
        // opened and bgm is checked.
        Session.Do("wait 2.5", "titleMgr.ShowOption", "wait 0.1");
        Assert.True(s.bgm.isPlaying);
        Assert.Same(T.option, Top);
        Assert.True(On("soundOn"));
        Assert.False(On("soundOff"));

        // Turning sound off clears the saved flag, disables every listed audio source and stops
        // the music, and the second click must undo all three.
        Session.Do("titleMgr.SoundClick");
        Assert.True(On("soundOff"));
        Assert.False(On("soundOn"));
        Assert.False(Data.playerData.IsSoundOn);
        Assert.All(all, a => Assert.False(a.enabled));
        Assert.False(s.bgm.isPlaying);

        Session.Do("titleMgr.SoundClick");
        Assert.True(On("soundOn"));
        Assert.True(Data.playerData.IsSoundOn);
        Assert.All(all, a => Assert.True(a.enabled));
        Assert.True(s.bgm.isPlaying);

        Session.Do("titleMgr.ClickButtons option_closeBtn", "wait 0.5");
        Assert.Same(T.titleUI, Top);
        Assert.False(On("option"));

        GameOver();                                          // at the results it closes back to them
        Session.Do("titleMgr.ShowOption", "wait 0.1", "titleMgr.ClickButtons option_closeBtn", "wait 0.5");
        Assert.Same(gameMgr.Instance.resultPop, Top);
        Assert.True(On("resultPop"));
        Assert.False(On("titleUI") || On("option"));
    }

    [Fact]
    public void Ranking_SignsInAndReportsFiveWholeScores()
    {
        Session.Start();
        var p = Data.playerData;
        // Scores are reported as whole numbers: sixteen shots with ten kills is 62.5 %, sent as
        // 62, and four head shots of ten kills give 40.
        p.BestScore = 120; p.R_kill = 10; p.R_shot = 16; p.R_head = 4; p.R_muderer = 1;
        Session.Do("titleMgr.ClickButtons rankingBtn");
        var board = PlayGamesPlatform.Instance;
        Assert.Equal(120, board.reportedScores["LEADERBOARD_BEST_SCORE_ID"]);
        Assert.Equal(10, board.reportedScores["LEADERBOARD_KILLER_ID"]);
        Assert.Equal(1, board.reportedScores["LEADERBOARD_ASSASSIN_ID"]);
        Assert.Equal(62, board.reportedScores["LEADERBOARD_SNIPER_ID"]);   // 62.5 %
        Assert.Equal(40, board.reportedScores["LEADERBOARD_CRIT_ID"]);
        Assert.True(board.leaderboardUIShown > 0);
    }

    [Fact]
    public void Coupon_WrongOrEmptyReturnsToTitle_SetCodePaysOnce()
    {
        Session.Start();
        UIInput input = Player.Find("couponInput").GetComponent<UIInput>();
        // No coupon code is set at start, so every submission in the loop fails.
        Assert.Null(Data.Instance.couponStr);
        // A wrong code and an empty input take the same path: back to the title, input cleared, no
        // gold.
        foreach (string code in new[] { "type couponInput WRONG", "type couponInput" })
        {
            Session.Do("titleMgr.OpenCouponBox");
            Assert.Same(T.couponPop, Top);
            Assert.False(On("titleUI"));
            Session.Do(code, "titleMgr.CouponSubmit couponInput", "wait 0.5");
            Assert.Same(T.titleUI, Top);
            Assert.True(On("titleUI"));
            Assert.False(On("couponPop"));
            Assert.Equal("", input.value);
            Assert.Equal(0, Data.playerData.Gold);
        }

        // Once the code is set, entering it pays 500 gold, marks the coupon used and shows the
        // amount in the ads box.
        Data.Instance.couponStr = "HIGH NOON";
        Session.Do("titleMgr.OpenCouponBox", "type couponInput HIGH NOON", "titleMgr.CouponSubmit couponInput", "wait 0.5");
        Assert.Equal(500, Data.playerData.Gold);
        Assert.True(Data.playerData.IsCouponUsed);
        Assert.Same(T.adsBox, Top);
        Assert.Equal("500", Label("adsGoldLb"));
        Assert.Equal("", input.value);

        // With IsCouponUsed set, the same code pays nothing more and the popup goes straight back
        // to the title.
        Session.Do("titleMgr.AdsConfirmBtn", "wait 0.5", "titleMgr.OpenCouponBox", "type couponInput HIGH NOON", "titleMgr.CouponSubmit couponInput", "wait 0.5");
        Assert.Equal(500, Data.playerData.Gold);
        Assert.Same(T.titleUI, Top);
    }

    [Fact]
    public void ExitPopup_ClosesOrQuitsSaving_SoundOffAppliedAtNextStart()
    {
        Session.Start();
        Session.Do("titleMgr.ShowExit", "wait 0.1");
        Assert.Same(T.exitPop, Top);
        Assert.True(On("exitPop"));
        Assert.False(On("titleUI"));
        Session.Do("titleMgr.CloseExitPop", "wait 0.5");
        Assert.Same(T.titleUI, Top);
        Assert.True(On("titleUI"));
        Assert.False(On("exitPop"));

        // Sound is turned off and the options closed before the exit popup is opened again, so
        // quitting has a sound-off state to carry into the next start.
        Session.Do("titleMgr.ShowOption", "titleMgr.SoundClick", "titleMgr.CloseOption", "wait 0.5", "titleMgr.ShowExit");
        Assert.False(Player.Do("titleMgr.QuitGame"));
        Assert.True(Application.quitRequested);

        Session.Start(keepSavedData: true);
        // After the 2.5 s in which music would otherwise start, the sound-off flag carried over
        // must keep bgm disabled and silent.
        Session.Do("wait 2.5");
        Assert.False(Data.playerData.IsSoundOn);
        Assert.False(SoundMgr.Instance.bgm.enabled);
        Assert.False(SoundMgr.Instance.bgm.isPlaying);
    }

    [Fact]
    public void Escape_InEveryStatus()
    {
        Session.Start();
        Session.Do("escape", "wait 0.1");                   // title: exit popup
        Assert.Same(T.exitPop, Top);
        Assert.True(On("exitPop"));
        Session.Do("escape", "wait 0.5");                   // popup at the title: closes
        Assert.Same(T.titleUI, Top);
        Assert.True(On("titleUI"));
        Assert.False(On("exitPop"));

        // The lack-of-gold popup is opened over the store, so Escape is checked on a popup whose
        // screen below is not the title.
        Session.Do("titleMgr.ClickButtons storeBtn", "wait 0.1", "titleMgr.GoToLackOfMoney", "wait 0.1");
        Session.Do("escape", "wait 0.5");                   // popup over the store: back to it
        Assert.Same(T.storeUI, Top);
        Assert.True(On("storeUI"));
        Assert.False(On("lackOfGoldPop"));
        Assert.Equal(STORE, T.status);
        Session.Do("escape", "wait 0.5");                   // store: back to the title
        Assert.Equal(TITLE, T.status);
        Assert.Same(T.titleUI, Top);
        Assert.True(On("titleUI"));
        Assert.False(On("storeUI"));

        Session.Do("titleMgr.ClickButtons startBtn", "wait 3.6", "escape");  // live round: nothing
        // isReady shows the round is live, and Escape there must leave the status at GAME with no
        // exit popup.
        Assert.True(gameMgr.Instance.isReady);
        Assert.Equal(GAME, T.status);
        Assert.False(On("exitPop"));
        Session.Do("wait 5");
        Assert.Equal(RESULT, T.status);

        Session.Do("escape", "wait 0.1");                   // result popup: exit popup
        Assert.Same(T.exitPop, Top);
        Assert.False(On("GameUI"));
        Session.Do("escape", "wait 0.5");                   // popup over it: back to the results
        Assert.Same(gameMgr.Instance.resultPop, Top);
        Assert.True(On("resultPop"));
        Assert.False(On("exitPop"));

        // storeBtnFromR opens the store from the results, a separate status that Escape must send
        // back to the results rather than the title.
        Session.Do("titleMgr.ClickButtons storeBtnFromR", "wait 0.1");
        Assert.Equal(STOREFROMRESULT, T.status);
        Session.Do("escape", "wait 0.5");                   // store from the results: back to them
        Assert.Equal(RESULT, T.status);
        Assert.Same(gameMgr.Instance.resultPop, Top);
        Assert.True(On("resultPop"));
        Assert.False(On("storeUI"));
    }

    [Fact]
    public void HomePopup_FromResults_BackOrToTitle()
    {
        Session.Start();
        GameOver();
        Session.Do("titleMgr.OpenHomePop", "wait 0.1");
        Assert.Same(T.goHomPop, Top);
        Assert.True(On("goHomPop"));
        Assert.False(On("GameUI"));
        Session.Do("titleMgr.CloseHomePop", "wait 0.5");
        Assert.Same(gameMgr.Instance.resultPop, Top);
        Assert.True(On("resultPop"));
        Assert.False(On("goHomPop"));

        // Going home must reset the game: the title shown with its animation, the game UI hidden,
        // isGameOver cleared and no enemy from the pool left active.
        Session.Do("titleMgr.OpenHomePop", "wait 0.1", "titleMgr.GoToTitleFromGoHomeBtn", "wait 0.5");
        Assert.Equal(TITLE, T.status);
        Assert.Same(T.titleUI, Top);
        Assert.True(On("titleUI") && On("titleAni"));
        Assert.False(On("GameUI") || On("goHomPop"));
        Assert.False(gameMgr.Instance.isGameOver);
        Assert.DoesNotContain(Data.Instance.enemy_Pool, g => g.activeSelf);
    }

    [Fact]
    public void RateLink_OpensTheStorePage()
    {
        Session.Start();
        // lastURL is cleared first, so the assertion proves GoToGoogle opened the link.
        Application.lastURL = null;
        Session.Do("titleMgr.GoToGoogle");
        Assert.Equal("https://play.google.com/store/apps/details?id=com.ixlaro.highnoon", Application.lastURL);
    }

    [Fact]
    public void CameraShakesWhenShotsFire_ThenReturns()
    {
        Session.Start();
        Transform cam = ShakeCam.Instance.transform;
        // A tap once the round is live fires a shot, and 2.4 s later the camera is still shaking
        // away from its rest height.
        Session.Do("titleMgr.ClickButtons startBtn", "wait 3.6", "tap -2.7 0.6", "wait 2.4");
        Assert.True(ShakeCam.Instance.isNeedShake);
        Assert.NotEqual(0f, cam.position.y);
        Session.Do("wait 1");
        Assert.False(ShakeCam.Instance.isNeedShake);
        // Within one more second the shake ends and the camera is back exactly at its rest
        // position.
        Assert.Equal(new Vector3(0f, 0f, -10f), cam.position);
    }

    [Fact]
    public void SavedPlayerData_SurvivesRestart()
    {
        Session.Start();
        // Gold is changed only in memory, so finding 120 after the restart shows a save during the
        // run wrote it along with the best score.
        Data.playerData.Gold = 120;
        GameOver("tap -2.7 0.6", "tap -4.5 0");
        Session.Do("wait 1");
        Assert.Equal(4, Data.playerData.BestScore);
        Assert.Equal(120, Data.playerData.Gold);

        Session.Start(keepSavedData: true);
        Assert.Equal(4, Data.playerData.BestScore);
        Assert.Equal(120, Data.playerData.Gold);
    }
}
