// The scene that the Unity editor holds, built in code: only the objects that the scripts look up
// or bind, with the names and child order they rely on, and their public fields wired as the
// inspector would. The art is a blank placeholder: every Spine object plays short blank
// animations, one for each spineObj.ANIMATIONSTATE name; every sound is a blank clip.
using System;
using Spine;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// Length in seconds of every blank animation, except idle_0 in art made with an event name.
    /// </summary>
    private const float aniTime = 0.5f;

    /// <summary>Builds the scene and wakes it, as Unity loads a scene.</summary>
    public static void Load()
    {
        Host.BeginLoad();
        // Two art sets: titleArt differs only in that its idle_0 lasts 2 s and fires a "shot"
        // event at 1 s; every other Spine object uses art.
        SkeletonDataAsset art = Art(null), titleArt = Art("shot");

        // The player's data is loaded first: the other scripts read it when they wake.
        Data data = Add<Data>("_Data", null);
        // Data.Awake calls SetAnimationStat, which indexes bgObjs and gunObjs, so both arrays are
        // filled here. With 5 maps, the map is the equipped gun mod 5: gun 6 gives map 1, criminal
        // variants from 6 and bystander variants from 4.
        data.bgObjs = new GameObject[5];
        for (int i = 0; i < data.bgObjs.Length; i++)
        {
            data.bgObjs[i] = Sprite<spineMap>("map_" + i, null, true, art).gameObject;
            // z 5 puts the maps behind the targets at z 0, as seen from the camera at z -10.
            data.bgObjs[i].transform.position = new Vector3(0f, 0f, 5f);
            Box(data.bgObjs[i], "bg", new Vector3(12f, 8f, 1f)).enabled = false;
        }
        // Seven guns, so EqipGun values 0 to 6 index this array directly.
        data.gunObjs = new GameObject[7];
        for (int i = 0; i < data.gunObjs.Length; i++) { data.gunObjs[i] = Sprite<spineGun>("gun_" + i, null, false, art).gameObject; }

        SoundMgr sound = Add<SoundMgr>("_SoundMgr", null);
        sound.bgm = sound.gameObject.AddComponent<AudioSource>();
        sound.source = sound.gameObject.AddComponent<AudioSource>();
        sound.shooting = sound.gameObject.AddComponent<AudioSource>();
        sound.scoreAudio = sound.gameObject.AddComponent<AudioSource>();
        // Clip counts follow Data.SetAnimationStat: shooting has 7 for shootingSoundNum = gun, and
        // reload has 4 for gun mod 4, so gun 5 plays shooting clip 5 and reload clip 1.
        sound.auClip = Clips("au", 6, 1f);
        sound.killClip = Clips("kill", 3, 1f);
        sound.reloadClip = Clips("reload", 4, 0.5f);
        sound.shootingClip = Clips("shooting", 7, 0.5f);
        sound.targetingClip = Clips("targeting", 6, 0.2f);
        sound.bgmClip = Clips("bgm", 1, 60f);

        Camera cam = Add<Camera>("ShakeCam", null);
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.gameObject.AddComponent<ShakeCam>();
        Add<InappMgr>("_InappMgr", null);

        // Starts on idle_0, the one titleArt animation that carries the shot event.
        SkeletonAnimation titleSkeleton = Sprite<spineTitle>("titleAni", null, true, titleArt).GetComponent<SkeletonAnimation>();
        titleSkeleton.AnimationName = "idle_0";

        titleMgr title = Add<titleMgr>("_titleMgr", null);
        title.titleAni = titleSkeleton.gameObject;
        title.titleUI = Obj("titleUI", null, true);
        // These buttons hold no component; they exist so that a handler can be given them by name,
        // and Program reaches them only while they are shown.
        foreach (string btn in new[] { "startBtn", "rankingBtn", "storeBtn", "optionBtn", "goldAdBtn" }) { Obj(btn, title.titleUI, true); }

        gameMgr game = Add<gameMgr>("_gameMgr", null);
        game.cam = cam;
        title.GameUI = Obj("GameUI", null, false);
        game.countLb = Label("countLb", title.GameUI, "");
        // Hidden on its own as well as through GameUI, so showing GameUI alone leaves the count
        // label hidden.
        game.countLb.gameObject.SetActive(false);
        game.scoreLb = Label("scoreLb", title.GameUI, "0");
        game.goldLb = Label("goldLb", title.GameUI, "0");
        game.gemLb = Label("gemLb", title.GameUI, "0");
        game.bulletLb = Label("bulletLb", title.GameUI, "6/6");
        // Only timer_0 starts shown.
        for (int i = 0; i < 3; i++) { game.timer[i] = Add<UISprite>("timer_" + i, title.GameUI, i == 0); }
        game.newRecorAni = Obj("newRecorAni", title.GameUI, false);
        game.resultPop = Popup("resultPop", title.GameUI);
        // Popup puts the card at child 0, so the result labels and buttons go inside the card.
        GameObject card = game.resultPop.transform.GetChild(0).gameObject;
        // resultLb holds best score, run score and run gold, in that order.
        game.resultLb = new[] { Label("bestScoreLb", card, ""), Label("runScoreLb", card, ""), Label("runGoldLb", card, "") };
        foreach (string btn in new[] { "restartBtn", "adBtn", "storeBtnFromR", "homeBtn" }) { Obj(btn, card, true); }
        title.conBtn = Obj("continueBtn", card, true);
        title.disableConBtn = Obj("disableConBtn", card, false);

        game.bullet = Sprite<spineBullet>("bullet", null, false, art);
        game.death_ani = Sprite<spineDeath>("death_ani", null, false, art);
        game.humanDeath_ani = Sprite<spineDeath>("humanDeath_ani", null, false, art);
        // 11 slots across the screen: targets rise from y -3 to y 0.
        game.pos = Obj("pos", null, true);
        for (int i = 0; i < 11; i++)
        {
            game.stPos[i] = Obj("stPos_" + i, game.pos, true).transform;
            // Slot x is -4.5 + 0.9 i: slot 0 at -4.5, slot 5 at 0 and slot 10 at 4.5, evenly about
            // the centre. Start and end share x and differ only in y.
            game.stPos[i].localPosition = new Vector3(-4.5f + 0.9f * i, -3f, 0f);
            game.endPos[i] = Obj("endPos_" + i, game.pos, true).transform;
            game.endPos[i].localPosition = new Vector3(-4.5f + 0.9f * i, 0f, 0f);
        }
        // Prefabs: a criminal with its head (nearer the camera) above its body, a bystander,
        // the aim mark and the hit effect.
        game.gg = Host.MakeAsset(Sprite<spineChar>("gg", null, true, art).gameObject);
        // The body box, 0.6 by 1.4 and centred on the object, spans y -0.7 to 0.7 and z -0.1 to
        // 0.1.
        Box(game.gg, "enemy_body", new Vector3(0.6f, 1.4f, 0.2f));
        GameObject head = Obj("head", game.gg, true);
        // With a 0.4 box, the head spans y 0.4 to 0.8 and z -0.3 to -0.1, in front of the body
        // where the two overlap (y 0.4 to 0.7). Program.Screen names a head by its parent, gg.
        head.transform.localPosition = new Vector3(0f, 0.6f, -0.2f);
        Box(head, "enemy_head", new Vector3(0.4f, 0.4f, 0.2f));
        game.human = Host.MakeAsset(Sprite<spineHuman>("human", null, true, art).gameObject);
        Box(game.human, "human", new Vector3(0.6f, 1.4f, 0.2f));
        game.aim = Host.MakeAsset(Sprite<spineChar>("aim", null, true, art).gameObject);
        game.hit = Host.MakeAsset(Sprite<spineHit>("hit", null, true, art).gameObject);

        title.storeUI = Obj("storeUI", null, false);
        GameObject storeCard = Obj("storeCard", title.storeUI, true);
        foreach (string btn in new[] { "backBtn", "gunshopBtn", "inappshopBtn" }) { Obj(btn, storeCard, true); }
        // The gun shop tab starts selected and shown; the in-app shop and its selected mark start
        // hidden.
        title.selectedGunshop = Obj("selectedGunshop", storeCard, true);
        title.selectedInappshop = Obj("selectedInappshop", storeCard, false);
        title.gunshop = Obj("gunshop", title.storeUI, true);
        Label("storeGoldLb", title.storeUI, "0");
        title.inappshop = Obj("inappshop", title.storeUI, false);
        for (int i = 0; i < 3; i++) { Obj("buyBtn_" + i, title.inappshop, true); }
        Obj("leftArrow", title.gunshop, false);
        Obj("rightArrow", title.gunshop, true);
        UIScrollView scroll = Add<UIScrollView>("gunScroll", title.gunshop);
        title.gunListObj = Obj("gunListObj", scroll.gameObject, true);
        // With cellWidth 1.5, UIGrid.Reposition lays the active items at x 0, 1.5, 3 and so on, in
        // child order.
        title.gunListObj.AddComponent<UIGrid>().cellWidth = 1.5f;
        // Setting the bar's value calls BarValChange only when the value, clamped to 0 to 1,
        // differs from the current one.
        title.gunListObj.AddComponent<UIScrollBar>().onChange = title.BarValChange;
        // Gun item i: child 0 the buy state, child 1 the owned state, whose child 0 holds the
        // equipped mark and the select button.
        for (int i = 0; i < 7; i++)
        {
            GameObject item = Obj(i.ToString(), title.gunListObj, true);
            Obj("buy_" + i, item, true);
            // owned_i starts hidden, so ownedState_i and the equipped mark and select button under
            // it stay hidden until owned_i is shown.
            GameObject owned = Obj("ownedState_" + i, Obj("owned_" + i, item, false), true);
            Obj("equipped_" + i, owned, false);
            Obj("selectBtn_" + i, owned, true);
        }

        title.option = Popup("option", null);
        GameObject toggle = Obj("soundToggle", title.option.transform.GetChild(0).gameObject, true);
        // Sound on is shown first, matching a new player's IsSoundOn of true.
        Obj("soundOn", toggle, true);
        Obj("soundOff", toggle, false);
        Obj("option_closeBtn", title.option.transform.GetChild(0).gameObject, true);
        title.statPop = Popup("statPop", null);
        foreach (string lb in new[] { "bestLb", "killLb", "murdererLb", "accuracyLb", "criticalLb" }) { Label(lb, title.statPop.transform.GetChild(0).gameObject, ""); }
        title.adsBox = Popup("adsBox", null);
        Label("adsGoldLb", title.adsBox.transform.GetChild(0).gameObject, "");
        title.getProPop = Popup("getProPop", null);
        Label("getProGoldLb", title.getProPop.transform.GetChild(0).gameObject, "");
        title.couponPop = Popup("couponPop", null);
        // Program's type command writes the typed text into this input's value.
        Add<UIInput>("couponInput", title.couponPop.transform.GetChild(0).gameObject);
        title.lackOfGoldPop = Popup("lackOfGoldPop", null);
        title.goHomPop = Popup("goHomPop", null);
        title.exitPop = Popup("exitPop", null);

        // All wiring goes above this call, which closes the load.
        Host.EndLoad();
    }

    private static GameObject Obj(string name, GameObject parent, bool active)
    {
        GameObject go = new GameObject(name);
        // Parented before SetActive, so activeInHierarchy also needs every ancestor to be active.
        if (parent != null) { go.transform.parent = parent.transform; }
        go.SetActive(active);
        return go;
    }

    private static T Add<T>(string name, GameObject parent, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    private static UILabel Label(string name, GameObject parent, string text)
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    // A popup panel, hidden; its child 0 is the card that slides in and out.
    private static GameObject Popup(string name, GameObject parent)
    {
        // The panel starts hidden while its card is active, so showing the panel shows the card as
        // well.
        GameObject pop = Obj(name, parent, false);
        Obj(name + "Card", pop, true);
        return pop;
    }

    private static BoxCollider Box(GameObject go, string tag, Vector3 size)
    {
        go.tag = tag;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    private static T Sprite<T>(string name, GameObject parent, bool active, SkeletonDataAsset art) where T : spineObj
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<SkeletonAnimation>().skeletonDataAsset = art;
        return go.AddComponent<T>();
    }

    private static AudioClip[] Clips(string name, int count, float length)
    {
        AudioClip[] clips = new AudioClip[count];
        // Clips are named name_index, e.g. kill_0 to kill_2.
        for (int i = 0; i < count; i++) { clips[i] = new AudioClip(name + "_" + i, length); }
        return clips;
    }

    // Blank animations, one per state name; with an event name, idle_0 runs 2 s and fires it at 1 s.
    private static SkeletonDataAsset Art(string eventName)
    {
        SkeletonDataAsset asset = new SkeletonDataAsset();
        // One animation per ANIMATIONSTATE name, so every state that Data.GetAniStat parses can
        // also be set on a skeleton by name.
        foreach (string state in Enum.GetNames(typeof(spineObj.ANIMATIONSTATE)))
        {
            asset.skeletonData.Animations.Add(eventName != null && state == "idle_0"
                ? new Spine.Animation(state, 2f, new Spine.Event(eventName, 1f))
                : new Spine.Animation(state, aniTime));
        }
        return asset;
    }
}
