/*
 * Drives the game's own classes through a started scene and checks their results directly: player
 * data saved and reloaded, ranking percentages, the gun-driven choice of animations, map and
 * sounds, random gun mode, the rewarded-ad payout, and Spine sprite behaviour. Each test calls
 * Session.Start before anything else and moves game time forward only through Session.Do wait
 * lines. Spine tracks are indexed by casting ANIMATIONSTATE values to int, so the ANI alias serves
 * both as an animation choice and as a track number.
 */
using Spine;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using ANI = Spine.spineObj.ANIMATIONSTATE;

// The project's own classes through the scene the host loads: Data (saving, ranking figures,
// gun, map and sound choice, random mode), AdMgr's reward, and the Spine sprites (tracks, time
// scale, tint, transform, sorting, slots; spineHit and spineGun hiding when done).
public class GameClassTests
{
    [Fact]
    public void Data_NewPlayerDefaults_SaveRoundTrip_LoadAfterRestart()
    {
        Session.Start();
        basicInfo p = Data.playerData;
        Assert.True(p.IsSoundOn);
        Assert.Equal(new[] { 0 }, p.MyGunList);
        Assert.Equal(0, p.EqipGun);
        Assert.Equal(0, p.Gold);

        p.Gold = 1234; p.BestScore = 56; p.IsSoundOn = false; p.IsCouponUsed = true;
        p.R_kill = 7; p.R_shot = 9; p.R_head = 2; p.R_muderer = 1; p.R_Accuracy = 77.78; p.R_Critical = 28.5;
        p.MyGunList.Add(6); p.EqipGun = 6;
        // SaveData must persist every field set above, since the restart that follows keeps saved
        // data and checks each one.
        Data.Instance.SaveData();

        Session.Start(keepSavedData: true);
        p = Data.playerData;
        Assert.Equal(1234, p.Gold);
        Assert.Equal(56, p.BestScore);
        Assert.False(p.IsSoundOn);
        Assert.True(p.IsCouponUsed);
        // Ranking figures are compared as doubles, so the whole counts are written 7d, 9d and so
        // on to match.
        Assert.Equal(new[] { 7d, 9d, 2d, 1d, 77.78, 28.5 }, new[] { p.R_kill, p.R_shot, p.R_head, p.R_muderer, p.R_Accuracy, p.R_Critical });
        Assert.Equal(new[] { 0, 6 }, p.MyGunList);
        Assert.Equal("gun_6", Data.Instance.curGun.name);   // loaded before SetAnimationStat ran
    }

    [Fact]
    public void RankingMath_ZeroDivisorsGiveZero_ElsePercentages()
    {
        Session.Start();
        basicInfo p = Data.playerData;
        // With no shots and no kills both percentages would divide by zero, and RankingMath must
        // yield 0 rather than NaN or infinity.
        p.R_shot = 0; p.R_kill = 0; p.R_head = 0;
        Data.Instance.RankingMath();
        Assert.Equal(0d, p.R_Accuracy);
        Assert.Equal(0d, p.R_Critical);

        // Accuracy is kills over shots and critical is head shots over kills, in percent: 6/8
        // gives 75 and 3/6 gives 50.
        p.R_shot = 8; p.R_kill = 6; p.R_head = 3;
        Data.Instance.RankingMath();
        Assert.Equal(75d, p.R_Accuracy);
        Assert.Equal(50d, p.R_Critical);
    }

    [Fact]
    public void SetAnimationStat_Gun6_MapAndSoundsTakenModulo()
    {
        Session.Start();
        Data d = Data.Instance;
        // Only EqipGun is set, and SetAnimationStat derives every other choice from it.
        Data.playerData.EqipGun = 6;
        d.SetAnimationStat();
        Assert.Same(d.gunObjs[6], d.curGun);
        Assert.Equal("map_1", d.curBg.name);                  // 6 mod 5 maps
        // For gun 6 the gun and bullet tracks take the _6 animations, with idle doubling as the
        // bullet's idle, while the two hit animations stay gun_hit_0 and gun_hit_1.
        Assert.Equal(new[] { ANI.idle_6, ANI.atk_6, ANI.idle_6, ANI.load_6, ANI.shot_6, ANI.gun_hit_0, ANI.gun_hit_1 },
            new[] { d.gun_Ani_Stat, d.gun_Atk_Ani_Stat, d.bullet_Ani_idle, d.bullet_Ani_load, d.bullet_Ani_shot, d.nhit_Ani_Stat, d.hhit_Ani_Stat });
        Assert.Equal(new[] { 6, 2, 0, 6, 4 },                 // shooting g, reload g mod 4, death 0, 6m, 4m
            new[] { d.shootingSoundNum, d.reloadSoundNum, d.criminalDeathSoundNum, d.monNum, d.huNum });
    }

    [Fact]
    public void SetRandom00_OnWithGun0_OffWithAnotherGun()
    {
        Session.Start();
        Data d = Data.Instance;
        // Owning guns 4 and 5 besides 0 gives the random pick more than one choice, so the checks
        // below must hold for whichever gun comes out.
        Data.playerData.MyGunList.AddRange(new[] { 4, 5 });
        d.SetRandom_00();
        Assert.True(d.isRandomOn);
        int g = Data.playerData.EqipGun;
        Assert.Contains(g, Data.playerData.MyGunList);
        Assert.Same(d.gunObjs[g], d.curGun);

        // With random mode off and a gun other than 0 equipped, SetRandom_00 must leave both the
        // flag and the current gun object as they were.
        d.isRandomOn = false;
        Data.playerData.EqipGun = 2;
        GameObject gun = d.curGun;
        d.SetRandom_00();
        Assert.False(d.isRandomOn);
        Assert.Equal(2, Data.playerData.EqipGun);
        Assert.Same(gun, d.curGun);
    }

    [Fact]
    public void AdMgr_RewardsOnlyAFinishedAd()
    {
        Session.Start();
        titleMgr.Instance.curAdBtnName = "adBtn";
        // Skipped and failed ads are each tried in turn with the same setup, and Gold must still
        // be 0 after both.
        foreach (ShowResult r in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            Advertisement.nextResult = r;
            AdMgr.Instance.ShowRewardedAd();
            // The short wait lets the ad result be handled before Gold is read.
            Session.Do("wait 0.1");
            Assert.Equal(0, Data.playerData.Gold);
        }
        Advertisement.nextResult = ShowResult.Finished;
        AdMgr.Instance.ShowRewardedAd();
        Session.Do("wait 0.1");
        // A finished ad pays an amount from 45 to 49 inclusive and leaves the ads box as the top
        // popup.
        Assert.InRange(Data.playerData.Gold, 45, 49);
        Assert.Same(titleMgr.Instance.adsBox, Data.Instance.curPop);
    }

    [Fact]
    public void SetAniState_ClearsThePreviousTrackOnlyIfItStillHoldsThePreviousAnimation()
    {
        Session.Start();
        Player.Find("bullet").SetActive(true);
        spineBullet b = Player.Find("bullet").GetComponent<spineBullet>();
        AnimationState st = b.script_SA.state;
        // Starting shot_0 right after load_0 clears the load track because it still holds load_0,
        // and the new entry starts 0.2 s in.
        b.setAniState(ANI.load_0, 0f, true);
        b.setAniState(ANI.shot_0, 0.2f, true);
        Assert.Null(st.GetCurrent((int)ANI.load_0));
        Assert.Equal("shot_0", st.GetCurrent((int)ANI.shot_0).Animation.Name);
        Assert.Equal(0.2f, st.GetCurrent((int)ANI.shot_0).time);

        st.SetAnimation((int)ANI.shot_0, "idle_0", true);     // the shot track now holds another animation
        // idle_3 follows shot_0 as the previous animation, but the shot track now holds idle_0, so
        // that track is left playing.
        b.setAniState(ANI.idle_3, 0f, true);
        Assert.Equal("idle_0", st.GetCurrent((int)ANI.shot_0).Animation.Name);
        Assert.Equal("idle_3", st.GetCurrent((int)ANI.idle_3).Animation.Name);
    }

    [Fact]
    public void SpineHit_HidesWhenItsAnimationEnds_SpineGunOnlyAfterAtk0()
    {
        Session.Start();
        GameObject hit = Data.Instance.hit_Pool[0];
        hit.SetActive(true);
        // gun_hit_0 is not looped, so the hit object is still active at 0.4 s and hidden by 0.6 s,
        // once its animation has ended.
        hit.GetComponent<spineHit>().setAniState(ANI.gun_hit_0, 0f, false);
        Session.Do("wait 0.4");
        Assert.True(hit.activeSelf);
        Session.Do("wait 0.2");
        Assert.False(hit.activeSelf);

        GameObject gun = Data.Instance.gunObjs[1];
        gun.SetActive(true);
        spineGun g = gun.GetComponent<spineGun>();
        // A finished idle_0 keeps the gun shown and only a finished atk_0 hides it, which the two
        // 0.6 s waits tell apart.
        g.setAniState(ANI.idle_0, 0f, false);
        Session.Do("wait 0.6");
        Assert.True(gun.activeSelf);
        g.setAniState(ANI.atk_0, 0f, false);
        Session.Do("wait 0.6");
        Assert.False(gun.activeSelf);
    }

    [Fact]
    public void SpriteOfItsOwn_ChangeSlot_TimeScale_Tint_Transform_Sorting()
    {
        Session.Start();
        // A skeleton built by hand, with one 40 by 30 atlas region and a data scale of 0.5.
        SkeletonDataAsset asset = new SkeletonDataAsset { scale = 0.5f };
        asset.atlasAssets = new[] { new AtlasAsset { atlas = new Atlas(new AtlasRegion("gun_2", 40, 30)) } };
        RegionAttachment old = new RegionAttachment("gun_0");
        asset.skeletonData.Slots.Add(new SlotData("gun", old));
        asset.skeletonData.Animations.Add(new Spine.Animation("idle_0", 0.5f));
        GameObject go = new GameObject("sprite");
        go.SetActive(false);
        go.AddComponent<SkeletonAnimation>().skeletonDataAsset = asset;
        go.AddComponent<Renderer>();
        spineChar s = go.AddComponent<spineChar>();
        go.SetActive(true);
        Slot slot = s.script_SA.skeleton.FindSlot("gun");

        s.changeSlot("gun", "gun_2", "hand");                  // odd count: nothing changes
        Assert.Same(old, slot.Attachment);
        s.changeSlot("gun", "gun_2");
        RegionAttachment a = Assert.IsType<RegionAttachment>(slot.Attachment);
        Assert.Equal("gun_2", a.Name);
        // The new region attachment is sized from the atlas region times the data scale: 40 by 30
        // times 0.5 gives 20 by 15.
        Assert.Equal(new[] { 20f, 15f }, new[] { a.Width, a.Height });

        s.setAniState(ANI.idle_0, 0f, true);
        // The time scale must reach the running entry on track 0, not only the value the getter
        // returns.
        s.setTimeScale(2f);
        Assert.Equal(2f, s.getTimeScale());
        Assert.Equal(2f, s.script_SA.state.GetCurrent(0).TimeScale);

        Skeleton sk = s.script_SA.skeleton;
        s.setRGBA(0.1f, 0.2f, 0.3f, 0.4f);
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.4f }, new[] { sk.R, sk.G, sk.B, sk.A });
        // resetRGBA returns the skeleton tint to opaque white.
        s.resetRGBA();
        Assert.Equal(new[] { 1f, 1f, 1f, 1f }, new[] { sk.R, sk.G, sk.B, sk.A });

        s.setTransform(new Vector3(1f, 2f, 3f), Quaternion.identity, new Vector3(2f, 4f, 3f));
        // setScale multiplies the scale set just before on x and y only: 2 and 4 times 0.5 give 1
        // and 2, while z stays 3.
        s.setScale(0.5f);
        Assert.Equal(new Vector3(1f, 2f, 3f), go.transform.position);
        Assert.Equal(new Vector3(1f, 2f, 3f), go.transform.localScale);

        GameObject parent = new GameObject("parent");
        parent.AddComponent<Renderer>().sortingOrder = 5;
        // The sprite sorts one above the given object's renderer: order 5 gives 6.
        s.setSortingOrder(parent);
        Assert.Equal(6, go.GetComponent<Renderer>().sortingOrder);
    }
}
