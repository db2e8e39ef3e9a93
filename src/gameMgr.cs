/*
 * Runs a tap-to-shoot round game in which enemies and bystanders slide into random slots, the
 * player places up to six shots before a timer runs out, and the round then resolves into either
 * the next stage or a result screen. Start fills the object pools. StartGame runs a countdown and
 * then GetStageNum and SpawnEnemy, and each MoveTo coroutine sets isReady once its character
 * arrives. Update and ActionTouch record shots into parallel lists. ShootBullet and GoToDeath then
 * play the shots back, pay gold and decide survivors, and DecideResult either advances the stage
 * or shows the result popup. The lists and counters are shared by these methods and are reset by
 * InitialAllData for a new game or InitialDataForNextStage for a new round.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using Spine;

/// <summary>
/// Singleton MonoBehaviour that owns all round state; it reads and writes shared settings, pools
/// and player statistics through Data, and drives sounds through SoundMgr and screen state through
/// titleMgr.
/// </summary>
public class gameMgr : MonoBehaviour
{

    public UILabel countLb;
    public Camera cam;
    public GameObject bg;
    public GameObject gg;
    public GameObject human;
    public GameObject pos;
    /// <summary>
    /// Eleven spawn and destination slots; posList values 0..10 index both arrays, so a character
    /// starts at stPos[n] and is tweened to endPos[n].
    /// </summary>
    public Transform[] stPos = new Transform[11];
    public Transform[] endPos = new Transform[11];
    public bool isReady;
    public spineObj gun;
    public spineObj bullet;
    public spineObj death_ani;
    public spineObj humanDeath_ani;
    public GameObject aim;
    public GameObject hit;
    public GameObject newRecorAni;
    /// <summary>
    /// World points of every shot in firing order; index i here matches key i in headShotDic and
    /// the i-th hit effect spawned by ShootBullet.
    /// </summary>
    private List<Vector3> aimList;
    /// <summary>
    /// Enemies spawned this round; each GameObject's name is its integer id as text, which
    /// ActionTouch and GoToDeath parse back with Convert.ToInt32.
    /// </summary>
    private List<spineChar> enemyList;
    private List<spineHuman> humanList;
    private List<GameObject> aimObject;
    /// <summary>
    /// Next enemy id; it restarts at 0 every round, so ids within a round are 0, 1, 2 and so on,
    /// matching the keys of enemyAniName.
    /// </summary>
    private int enemyName;
    /// <summary>
    /// Shuffled slot indices from GetPosNumber; enemies take the first entries and humans the ones
    /// after them.
    /// </summary>
    private List<int> posList;
    /// <summary>
    /// Ids of enemies hit this round, each at most once, because ActionTouch checks the list before
    /// adding.
    /// </summary>
    private List<int> deadList;
    /// <summary>
    /// Parallel to deadList: the shot index that first hit each enemy, used by GoToDeath to look up
    /// whether that kill was a head shot.
    /// </summary>
    private List<int> deadShotList;
    /// <summary>
    /// Numbers parsed from the "hu_N" names of humans that were shot.
    /// </summary>
    private List<int> humanDeadList;
    /// <summary>
    /// Count of distinct enemies hit; when it equals the stage's enemy count, the round resolves
    /// without waiting for more shots.
    /// </summary>
    private int hitcount;

    private int stageNum;
    /// <summary>
    /// Enemies and humans per difficulty index chosen by GetStageNum; at index 4 that is 6 enemies
    /// plus 4 humans, which fits both the 11 slots and the pool sizes of 6 and 4.
    /// </summary>
    private int[] stageEnemyNum = new int[] { 3, 3, 4, 5, 6 };
    private int[] stageHumanNum = new int[] { 0, 1, 2, 3, 4 };
    private int stageArrayNum;

    /// <summary>
    /// Seconds left to shoot and the full duration; Update divides the first by the second to drive
    /// the timer sprites.
    /// </summary>
    private float limitedTime = 2f; //2
    private float initialTime = 2f; //2
    public UILabel scoreLb;
    public UILabel goldLb;
    public UILabel gemLb;
    public UILabel bulletLb;
    /// <summary>
    /// Three timer sprites, shown one at a time as the remaining fraction falls past 0.5 and then
    /// 0.2.
    /// </summary>
    public UISprite[] timer = new UISprite[3];

    /// <summary>
    /// Rounds left to display; ShowAim decrements it once per shot and the label shows it out of 6.
    /// </summary>
    private int bulletNum = 6;
    /// <summary>
    /// Shots placed this round; ActionTouch accepts shots only while it is below 6.
    /// </summary>
    private int shootingCount;
    private int score;
    private int preScore;
    private int huNum;
    /// <summary>
    /// Per-round animation variant numbers keyed by enemy id and by human number; the name of an
    /// animation state is built as "idle_k", "atk_k" or "death_k" from these values.
    /// </summary>
    private Dictionary<int, int> enemyAniName;
    private Dictionary<int, int> humanAniName;
    /// <summary>
    /// Kind of each shot keyed by shot index: 0 for a plain shot or a repeat hit, 1 for a first hit
    /// on a head, 2 for a human. FindEff and the gold payout read it.
    /// </summary>
    private Dictionary<int, int> headShotDic;

    public UILabel[] resultLb = new UILabel[3];

    public GameObject resultPop;
    public bool isGameOver = false;
    /// <summary>
    /// True while the timer refills after a stage clears; Update pauses the countdown during the
    /// refill.
    /// </summary>
    private bool isTimeBack =false;

    /// <summary>
    /// Index of the next shot; it always advances together with aimList, so it equals aimList.Count
    /// within a round.
    /// </summary>
    private int headShotCounter;
    private string hitTagName;
    private GameObject hitObj;
    private Vector3 tt;
    /// <summary>
    /// Scratch buffer for building animation state names; SpawnEnemy empties it after each use so
    /// names do not pile up.
    /// </summary>
    private StringBuilder str;
    /// <summary>
    /// Set once the player has used a continue; DecideResult then keeps the continue button
    /// disabled.
    /// </summary>
    private bool isContinue;
    private bool isHumanKilled;
    private static gameMgr mine = null;
    /// <summary>
    /// Returns the live instance. On first access it looks up a root object named "_gameMgr" and
    /// takes its component, or creates that object and adds the component when the lookup returns
    /// null.
    /// </summary>
    public static gameMgr Instance
    {
        get
        {
            if (mine == null)
            {
                GameObject oo;
                if ((oo = mLib.Lib.getRootObj("_gameMgr")) == null)
                {
                    oo = new GameObject("_gameMgr");
                    mine = oo.AddComponent<gameMgr>();
                }
                else
                {
                    mine = oo.GetComponent<gameMgr>();
                }
            }
            return mine;
        }
    }
    /// <summary>
    /// Keeps a single instance across scene loads: a second copy destroys its own GameObject, and
    /// the first copy marks itself persistent and becomes the instance.
    /// </summary>
    void Awake()
    {
        if (mine != null && mine != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            mine = this;
        }
        Debug.Log("sound:::" + Data.playerData.IsSoundOn.ToString());
    }

    /// <summary>
    /// Sets the default gun animations, allocates the round collections and fills the shared pools.
    /// The pools must exist before any spawn, because ActivateObj indexes them directly. The gold
    /// pool is built from the same hit prefab as the hit pool.
    /// </summary>
    void Start()
    {

        Data.Instance.gun_Ani_Stat = spineObj.ANIMATIONSTATE.idle_0;
        Data.Instance.gun_Atk_Ani_Stat = spineObj.ANIMATIONSTATE.atk_0;

        str = new StringBuilder();
        shootingCount = 0;
        aimList = new List<Vector3>();
        enemyList = new List<spineChar>();
        humanList = new List<spineHuman>();
        aimObject = new List<GameObject>();
        posList = new List<int>();
        deadList = new List<int>();
        deadShotList = new List<int>();
        humanDeadList = new List<int>();
        enemyAniName = new Dictionary<int, int>();
        humanAniName = new Dictionary<int, int>();
        headShotDic = new Dictionary<int, int>();

        bg = Data.Instance.curBg;
        gun = Data.Instance.curGun.GetComponent<spineGun>();
     
        MakePool(gg, pos.transform, 6, Data.Instance.enemy_Pool);
        MakePool(human, pos.transform, 4, Data.Instance.human_Pool);
        MakePool(aim, pos.transform, 6, Data.Instance.aim_Pool);
        MakePool(hit, pos.transform, 6, Data.Instance.hit_Pool);
        MakePool(hit, pos.transform, 6, Data.Instance.gold_Pool);
    }

    /// <summary>
    /// Records one shot from a tap that began. Every accepted shot adds a point to aimList, a
    /// marker through ShowAim and a kind to headShotDic under the same index. The first hit on an
    /// enemy scores 1 on the body or 3 on the head, while a repeat hit on an already-hit enemy
    /// counts as a plain shot. For example, in a 3-enemy stage, head shots on enemies 0, 1 and 2
    /// give score += 9 and hitcount 3, which resolves the round after three of the six shots.
    /// </summary>
    void ActionTouch(string tag, GameObject obj, Vector3 tt, int num)
    {
        // Plays the targeting sound picked by the current hitcount.
        SoundMgr.Instance.StartOneClipSound(SoundMgr.Instance.targetingClip[hitcount], 1f);
        if (shootingCount < 6 && isReady)
        {
            if (tag == "bg")
            {
                aimList.Add(tt);
                StartCoroutine(ShowAim(tt));
                // The kind here is 0 because a shot on the background is treated like a plain
                // shot.
                headShotDic.Add(headShotCounter, 0);
                headShotCounter++;
                shootingCount++;
            }
            else if (tag == "enemy_body")
            {
                bool chkFirst = false;
                // Looks for an earlier hit on this enemy; the object name is the enemy id set in
                // SpawnEnemy.
                for (int i = 0; i < deadList.Count; i++)
                {
                    if (deadList[i] == Convert.ToInt32(obj.name))
                    {
                        aimList.Add(tt);
                        StartCoroutine(ShowAim(tt));
                        headShotDic.Add(headShotCounter, 0);
                        headShotCounter++;
                        shootingCount++;
                        chkFirst = true;
                        break;
                    }
                }
                if (!chkFirst)
                {
                    hitcount++;
                    deadList.Add(Convert.ToInt32(obj.name));
                    deadShotList.Add(headShotCounter);
                    shootingCount++;
                    score++;

                    StartCoroutine(ShowAim(tt));
                    aimList.Add(tt);
                    headShotDic.Add(headShotCounter, 0);
                    headShotCounter++;

                    // Ends the round early once every enemy has been hit; isReady is cleared
                    // first, so the six-shot check below does not start the coroutines a second
                    // time.
                    if (hitcount == stageEnemyNum[stageArrayNum])
                    {
                        isReady = false;
                        StartCoroutine(ShootBullet());
                        StartCoroutine(GoToDeath());
                    }
                }
            }
            else if (tag == "human")
            {
                // Turning off the collider stops the same human from taking a second shot.
                obj.GetComponent<BoxCollider>().enabled = false;
                StartCoroutine(ShowAim(tt));
                // Drops the "hu_" prefix to get the human number; for example, "hu_2" gives 2.
                humanDeadList.Add(Convert.ToInt32(obj.name.Substring(3)));
                aimList.Add(tt);
                headShotDic.Add(headShotCounter, 2);
                headShotCounter++;
                shootingCount++;
            }
            else if (tag == "enemy_head")
            {
                bool chkFirst = false;
                for (int i = 0; i < deadList.Count; i++)
                {
                    // Head colliders are children of the enemy, so the id comes from the parent's
                    // name.
                    if (deadList[i] == Convert.ToInt32(obj.transform.parent.name))
                    {
                        aimList.Add(tt);
                        StartCoroutine(ShowAim(tt));
                        headShotDic.Add(headShotCounter, 0);
                        headShotCounter++;
                        shootingCount++;
                        chkFirst = true;
                        break;
                    }
                }
                if (!chkFirst)
                {
                    hitcount++;
                    deadList.Add(Convert.ToInt32(obj.transform.parent.name));
                    deadShotList.Add(headShotCounter);
                    shootingCount++;
                    score += 3;

                    StartCoroutine(ShowAim(tt));

                    aimList.Add(tt);
                    headShotDic.Add(headShotCounter, 1);
                    headShotCounter++;

                    if (hitcount == stageEnemyNum[stageArrayNum])
                    {
                        isReady = false;
                        StartCoroutine(ShootBullet());
                        StartCoroutine(GoToDeath());
                    }

                }
            }
       
        }
        // The sixth accepted shot resolves the round even if some enemies are left standing.
        if (shootingCount == 6 && isReady)
        {
            isReady = false;
            StartCoroutine(ShootBullet());
            StartCoroutine(GoToDeath());
        }
    }

    /// <summary>
    /// Each frame lets Escape reach titleMgr while not aiming, runs the countdown and the timer
    /// sprites while aiming, refills the timer after a cleared stage, and sends each touch that
    /// began and hit a collider to ActionTouch.
    /// </summary>
    void Update()
    {
        if (!isReady)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                titleMgr.Instance.EscapeBtnAction();
            }
        }
        if (isReady)
        {
            if (!isTimeBack)
            {
                limitedTime = limitedTime - Time.deltaTime;
                // Fraction of time left. With initialTime 2 and 1.2 s gone, limitedTime is 0.8 and
                // temp is 0.4, so the middle sprite shows 40 percent.
                float temp = limitedTime / initialTime;
                if (temp < 1f && temp > 0.5)
                {
                    timer[0].fillAmount = temp;
                }
                else if (temp <= 0.5f && temp > 0.2f)
                {
                    timer[0].gameObject.SetActive(false);
                    timer[1].gameObject.SetActive(true);
                    timer[1].fillAmount = limitedTime / initialTime;
                }
                else if (temp < 0.2f)
                {
                    timer[1].gameObject.SetActive(false);
                    timer[2].gameObject.SetActive(true);
                    timer[2].fillAmount = limitedTime / initialTime;
                }

                // On timeout, shots already placed are still fired. Every kill also adds to
                // aimList, so the test holds exactly when at least one shot was placed; with none,
                // only GoToDeath runs and all enemies attack.
                if (limitedTime <= 0f)
                {
                    isReady = false;
                    if (deadList.Count > 0 || aimList.Count > 0)
                    {
                        StartCoroutine(ShootBullet());
                        StartCoroutine(GoToDeath());
                    }
                    else
                    {
                        StartCoroutine(GoToDeath());
                    }
                }
            }
        }

        if (isTimeBack)
        {
            timer[0].gameObject.SetActive(true);
            timer[1].gameObject.SetActive(false);
            timer[2].gameObject.SetActive(false);

            // The refill rate is initialTime per second, so a full refill from empty takes one
            // second whatever the duration.
            limitedTime += Time.deltaTime * initialTime;
            timer[0].fillAmount = limitedTime / initialTime;
            if (limitedTime >= initialTime)
            {
                timer[0].fillAmount = 1f;
                isTimeBack = false;
            }
        }

        if (Input.GetMouseButtonDown(0) || ((Input.touchCount > 0 && Input.touchCount <= 5)))
        {
            if (isReady)
            {
                // Only touches are read, one raycast each; the hit details are kept in fields
                // before being passed on.
                foreach (Touch t in Input.touches)
                {
                    RaycastHit hit;
                    Ray ray = cam.ScreenPointToRay(t.position);
                    if (Physics.Raycast(ray, out hit))
                    {
                        tt = hit.point;
                        hitObj = hit.collider.gameObject;
                        hitTagName = hit.collider.tag;
                        if (t.phase == TouchPhase.Began)
                        {
                            ActionTouch(hitTagName, hitObj, tt, 0);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates size inactive copies of obj under papa, named like the prefab. Writing pool[i]
    /// assumes the list starts empty, since index i must match the element just added.
    /// </summary>
    void MakePool(GameObject obj, Transform papa, int size, List<GameObject> pool)
    {
        for (int i = 0; i < size; i++)
        {
            GameObject temp = (GameObject)Instantiate(obj);
            pool.Add(temp);
            pool[i].transform.parent = papa;
            pool[i].name = obj.name;
            pool[i].SetActive(false);
        }
    }
    /// <summary>
    /// Returns and activates the first inactive object among the first size entries, or null if all
    /// of them are in use.
    /// </summary>
    public GameObject ActivateObj(int size, List<GameObject> pool)
    {
        for (int i = 0; i < size; i++)
        {
            if (!pool[i].activeInHierarchy)
            {
                pool[i].SetActive(true);
                return pool[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Fills the score, rounds and gold labels at the start of a game; gold uses the n0 format,
    /// which adds thousands separators.
    /// </summary>
    void WriteInitialData()
    {
        scoreLb.text = score.ToString();
        bulletLb.text = bulletNum.ToString() + "/6";
        
        goldLb.text = string.Format("{0:n0}", Data.playerData.Gold);
    }

    /// <summary>
    /// Animates the score from the value the label shows now up to the new score. The score and
    /// gold labels' texts have their thousands separators stripped before they are parsed.
    /// </summary>
    void MiddleOfGameWriteInitialData()
    {
        // Non-digits are removed before parsing, so a label that reads "1,204" becomes 1204.
        string str = goldLb.text;
        string goldDigits = System.Text.RegularExpressions.Regex.Replace(str, @"\D", string.Empty);
        int scoStart = Convert.ToInt32(System.Text.RegularExpressions.Regex.Replace(scoreLb.text, @"\D", string.Empty));
        int sumStart = Convert.ToInt32(goldDigits); 
        // Counts the score label up from the value it showed at the end of the last stage to the
        // current score.
        StartCoroutine(MiddleAnimationText(scoStart, score, scoreLb));
        goldLb.text = string.Format("{0:n0}", Data.playerData.Gold);
    }

    /// <summary>
    /// Steps a counter from startNum up to endNum, pulsing the font 10 larger on each value and
    /// blanking the text between values; each wait is tiny, so a step lasts about two frames. If
    /// startNum is not below endNum, the label is set straight to endNum.
    /// </summary>
    IEnumerator MiddleAnimationText(int startNum, int endNum, UILabel go)
    {
        int i = startNum;
        while (i < endNum)
        {
            go.fontSize = go.fontSize + 10;
            go.text = string.Format("{0:n0}", startNum);
            yield return new WaitForSeconds(0.000000001f);
            go.fontSize = go.fontSize - 10;
            yield return new WaitForSeconds(0.000000001f);
            go.text = " ";
            startNum = startNum + 1;
            i++;
        }
        go.text = string.Format("{0:n0}", endNum);
        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// Fills the result popup: resultLb[0] shows the best score, resultLb[1] the score of this game
    /// and resultLb[2] the gold. A new best goes through OverBestAnimationText, which also stores
    /// it. The screen status is then set to RESULT and the data saved.
    /// </summary>
    void WriteResult()
    {

        string str = goldLb.text;
        string goldDigits = System.Text.RegularExpressions.Regex.Replace(str, @"\D", string.Empty);
        int sumStart = Convert.ToInt32(goldDigits);

        if (score > 0)
        {
            if (score > Data.playerData.BestScore)
            {
                resultLb[0].text = Data.playerData.BestScore.ToString();
                StartCoroutine(OverBestAnimationText(0, Data.playerData.BestScore, score, resultLb[1], resultLb[0]));
            }
            else
            {
                resultLb[0].text = Data.playerData.BestScore.ToString();
                StartCoroutine(AnimationText(0, score, resultLb[1]));
            }

        }
        else
        {
            resultLb[0].text = Data.playerData.BestScore.ToString();
            resultLb[1].text = score.ToString();
        }

        resultLb[2].text = Data.playerData.Gold.ToString();

        titleMgr.Instance.status = titleMgr.statusLevel.RESULT;
        Data.Instance.SaveData();

    }

    /// <summary>
    /// Counts the label up to endNum and caps the animation at its last 20 values. For example,
    /// endNum 57 starts at 37, so 20 steps are shown. The score sound starts only when the game is
    /// over but is stopped at the end either way.
    /// </summary>
    IEnumerator AnimationText(int startNum, int endNum, UILabel go)
    {
        Debug.Log("isgameover :::" + isGameOver.ToString());
        if (isGameOver)
        {
            SoundMgr.Instance.ScoreSound();
        }
     
        float tempTime = (endNum - startNum) * 0.000000002f;
        if (endNum > 20)
        {
            startNum = endNum - 20;
            tempTime = (endNum - startNum) * 0.000000002f;

        }
        int i = startNum;
        
        while (i<endNum)
        {
            go.fontSize = go.fontSize + 10;
            go.text = string.Format("{0:n0}", startNum);
            yield return new WaitForSeconds(0.000000001f);
            go.fontSize = go.fontSize - 10;
            yield return new WaitForSeconds(0.000000001f);
            go.text = " ";
            startNum = startNum + 1;
            i++;
        }
        go.text = string.Format("{0:n0}", endNum);
        yield return new WaitForSeconds(tempTime);
        SoundMgr.Instance.StopScoreSound();
    }

    /// <summary>
    /// Counts the current and best labels up together, shows the new-record animation, and after
    /// the loop stores and saves the new best score if it is still higher. Both labels finish on
    /// the final score.
    /// </summary>
    IEnumerator OverBestAnimationText(int startNum, int changePoint, int endNum, UILabel playing, UILabel bestSco)
    {
        SoundMgr.Instance.ScoreSound();
        float tempTime = (endNum - startNum) * 0.000000002f;
        if (endNum > 20)
        {
            startNum = endNum - 20;
            tempTime = (endNum - startNum) * 0.000000002f;

        }
        if (endNum > 0)
        {
            newRecorAni.SetActive(true);
        }
        int i = startNum;
        while (i < endNum)
        {
            playing.fontSize = playing.fontSize + 10;
            bestSco.fontSize = bestSco.fontSize + 10;
            playing.text = startNum.ToString();
            bestSco.text = startNum.ToString();
            yield return new WaitForSeconds(0.000000001f);
            
            playing.fontSize = playing.fontSize - 10;
            bestSco.fontSize = bestSco.fontSize - 10;
            yield return new WaitForSeconds(0.000000001f);
            playing.text = " ";
            bestSco.text = " ";
            startNum = startNum + 1;
            i++;
        }
        if (score > Data.playerData.BestScore)
        {

            Data.playerData.BestScore = score;
            Data.Instance.SaveData();
        }
        yield return new WaitForSeconds(tempTime);
        playing.text = score.ToString();
        bestSco.text = score.ToString();
        SoundMgr.Instance.StopScoreSound();
    }

    /// <summary>
    /// Resets everything for a fresh game: score, stage, timers and the 2 second duration,
    /// counters, all spawned and pooled characters, the per-round lists, and the continue flag.
    /// Human colliders are re-enabled because ActionTouch disables them when a human is shot.
    /// </summary>
    public void InitialAllData()
    {
        timer[0].gameObject.SetActive(true);
        timer[1].gameObject.SetActive(false);
        timer[2].gameObject.SetActive(false);
        isHumanKilled = false;
        headShotCounter = 0;
        death_ani.gameObject.SetActive(false);
        humanDeath_ani.gameObject.SetActive(false);
        newRecorAni.SetActive(false);
        bulletNum = 6;
        shootingCount = 0;
        score = 0;
        stageNum = 0;
        stageArrayNum = 0;
        enemyName = 0;
        hitcount = 0;
        limitedTime = 2f;
        initialTime = 2f;
        isContinue = false;
        for(int i=0; i<Data.Instance.enemy_Pool.Count; i++)
        {
            Data.Instance.enemy_Pool[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < Data.Instance.human_Pool.Count; i++)
        {
            Data.Instance.human_Pool[i].gameObject.SetActive(false);
            Data.Instance.human_Pool[i].GetComponent<BoxCollider>().enabled = true;
        }

        for (int i = 0; i < enemyList.Count; i++)
        {
            enemyList[i].gameObject.SetActive(false);
        }
        enemyList.Clear();
        deadList.Clear();
        deadShotList.Clear();
        aimList.Clear();
        enemyAniName.Clear();
        humanAniName.Clear();
        humanDeadList.Clear();
        for (int i = 0; i < humanList.Count; i++)
        {
            humanList[i].GetComponent<BoxCollider>().enabled = true;
            humanList[i].gameObject.SetActive(false);
        }
        humanList.Clear();
        aimObject.Clear();
        aimList.Clear();
        posList.Clear();
        headShotDic.Clear();
        isGameOver = false;
        gun.gameObject.SetActive(false);
        newRecorAni.SetActive(false);
    }

    /// <summary>
    /// Resets only the per-round state. Score, stageNum, limitedTime and isContinue are kept, and
    /// isTimeBack makes Update refill the timer. GetStageNum at the end spawns the next wave.
    /// </summary>
    void InitialDataForNextStage()
    {
        death_ani.gameObject.SetActive(false);
        humanDeath_ani.gameObject.SetActive(false);
        isHumanKilled = false;
        headShotCounter = 0;
        newRecorAni.SetActive(false);

        isTimeBack = true;
        bulletNum = 6;
        shootingCount = 0;
        enemyName = 0;
        huNum = 0;
        hitcount = 0;
        for (int i = 0; i < Data.Instance.enemy_Pool.Count; i++)
        {
            Data.Instance.enemy_Pool[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < Data.Instance.human_Pool.Count; i++)
        {
            Data.Instance.human_Pool[i].gameObject.SetActive(false);
            Data.Instance.human_Pool[i].GetComponent<BoxCollider>().enabled = true;
        }

        for (int i = 0; i < enemyList.Count; i++)
        {
            enemyList[i].gameObject.SetActive(false);
        }
        enemyAniName.Clear();
        enemyList.Clear();
        deadList.Clear();
        deadShotList.Clear();
        aimList.Clear();
        humanDeadList.Clear();
        humanAniName.Clear();
        for (int i = 0; i < humanList.Count; i++)
        {
            humanList[i].GetComponent<BoxCollider>().enabled = true;
            humanList[i].gameObject.SetActive(false);
        }
        humanList.Clear();
        aimObject.Clear();
        aimList.Clear();
        posList.Clear();
        headShotDic.Clear();
        isGameOver = false;
        GetStageNum();
        gun.gameObject.SetActive(false);
    }
    /// <summary>
    /// Maps the stage counter to a difficulty index and spawns that wave. For example, stageNum 8
    /// falls in 7..10, which gives index 2, so 4 enemies and 2 humans appear. From stageNum 26
    /// onward the index stays 4 and the shooting time drops to 1.5 seconds.
    /// </summary>
    void GetStageNum()
    {
        if (stageNum >= 0 && stageNum < 3)
        {
            stageArrayNum = 0;
        }
        else if (stageNum >= 3 && stageNum < 7)
        {
            stageArrayNum = 1;
        }
        else if (stageNum >= 7 && stageNum < 11)
        {
            stageArrayNum = 2;
        }
        else if (stageNum >= 11 && stageNum < 15)
        {
            stageArrayNum = 3;
        }
        else if (stageNum >= 15 && stageNum < 26)
        {
            stageArrayNum = 4;
        }
        else
        {
            stageArrayNum = 4;
            limitedTime = 1.5f;
            initialTime = 1.5f;

        }
        SpawnEnemy(stageArrayNum);
    }

    /// <summary>
    /// Activates pooled enemies and humans, places each at its shuffled start slot, gives it a
    /// random idle animation variant, and starts its slide to the destination. Enum.Parse needs a
    /// member named "idle_k" for each variant value k that can be drawn.
    /// </summary>
    void SpawnEnemy(int stageIndex)
    {
        // Total characters this stage; posList holds 11 distinct slots, so every index read below
        // exists.
        int randCount = stageHumanNum[stageIndex] + stageEnemyNum[stageIndex];

        GetPosNumber(randCount);

        for (int i = 0; i < stageEnemyNum[stageIndex]; i++)
        {
            int num = posList[i];
            spineChar temp;

            GameObject tempEnemy = ActivateObj(6, Data.Instance.enemy_Pool);

            tempEnemy.name = enemyName.ToString();

            tempEnemy.transform.parent = pos.transform;
            tempEnemy.transform.localPosition = stPos[num].localPosition;

            temp = tempEnemy.GetComponent<spineChar>();

            // Integer Random.Range excludes the upper bound, so the variant is one of the six
            // values starting at Data.Instance.monNum.
            enemyAniName.Add(enemyName, UnityEngine.Random.Range(Data.Instance.monNum, Data.Instance.monNum + 6));
            str.Append("idle_" + enemyAniName[enemyName].ToString());
            spineObj.ANIMATIONSTATE stateAni = (spineObj.ANIMATIONSTATE)Enum.Parse(typeof(spineObj.ANIMATIONSTATE), str.ToString());
            temp.setAniState(stateAni, 0f, false);
            enemyName++;

            StartCoroutine(MoveTo(tempEnemy, num));

            enemyList.Add(temp);

            str.Remove(0, str.Length);

        }
        // Humans take the slots after the enemies in posList, so no human shares a slot with an
        // enemy.
        for (int i = stageEnemyNum[stageIndex]; i < randCount; i++)
        {
            int num = posList[i];
            spineHuman temp;

            GameObject tempHu = ActivateObj(4, Data.Instance.human_Pool);

            tempHu.name = "hu_" + huNum.ToString();


            tempHu.transform.parent = pos.transform;
            tempHu.transform.localPosition = stPos[num].localPosition;

            temp = tempHu.GetComponent<spineHuman>();

            // Four possible human variants, starting at Data.Instance.huNum.
            humanAniName.Add(huNum, UnityEngine.Random.Range(Data.Instance.huNum, Data.Instance.huNum + 4));
            str.Append("idle_" + humanAniName[huNum].ToString());
            spineObj.ANIMATIONSTATE stateAni = (spineObj.ANIMATIONSTATE)Enum.Parse(typeof(spineObj.ANIMATIONSTATE), str.ToString());
            temp.setAniState(stateAni, 0f, false);
            StartCoroutine(MoveTo(tempHu, num));

            humanList.Add(temp);
            huNum++;
            str.Remove(0, str.Length);
        }

    }

    /// <summary>
    /// Swaps a random remaining element into each position in turn (a Fisher–Yates shuffle) and
    /// appends all 11 shuffled slot indices, so posList holds 0..10 exactly once each in random
    /// order.
    /// </summary>
    void GetPosNumber(int len)
    {

        int num = 11; // Total count of pos (general , human)
        int[] val = Enumerable.Range(0, num).ToArray();

        for (int i = 0; i < num; i++)
        {
            int a = UnityEngine.Random.Range(i, num);
            int tmp = val[a];
            val[a] = val[i];
            val[i] = tmp;
            posList.Add(val[i]);
        }

    }

    /// <summary>
    /// Plays the reload animation and sound, slides the character to endPos[num] over 0.5 s, then
    /// allows shooting and shows the gun. Each spawned character runs its own copy, so input opens
    /// only after the first slide has finished.
    /// </summary>
    IEnumerator MoveTo(GameObject go, int num)
    {
        yield return new WaitForSeconds(0f);
        
        bullet.setAniState(Data.Instance.bullet_Ani_load, 0f, false);
        SoundMgr.Instance.StartOneClipSound(SoundMgr.Instance.reloadClip[Data.Instance.reloadSoundNum], 1f);
        iTween.MoveTo(go, iTween.Hash("position", endPos[num].position, "easetype", iTween.EaseType.easeInOutBack, "time", 0.5f));
        yield return new WaitForSeconds(0.5f);
        isReady = true;
        gun.gameObject.SetActive(true);
        gun.setAniState(Data.Instance.gun_Ani_Stat, 0f, false);
    }

    /// <summary>
    /// After one frame, uses up one displayed round and shows an aim marker at the tap. The marker
    /// is kept in aimObject so that GoToDeath can hide it.
    /// </summary>
    IEnumerator ShowAim(Vector3 tt)
    {
        yield return new WaitForSeconds(0f);
        bulletNum--;
        bulletLb.text = bulletNum.ToString() + "/6";
        GameObject temp = ActivateObj(6, Data.Instance.aim_Pool);
        temp.transform.position = new Vector3(tt.x, tt.y, 1f);
        temp.GetComponent<spineChar>().setAniState(spineObj.ANIMATIONSTATE.idle_0, 0f, false);
        aimObject.Add(temp);
    }



    /// <summary>
    /// After 0.3 s, fires the gun and shakes the camera, adds the shot count to the statistics,
    /// then spawns one hit effect per shot 0.1 s apart in firing order. With six shots this ends at
    /// about 0.9 s, before GoToDeath's 1.5 s wait is over.
    /// </summary>
    IEnumerator ShootBullet()
    {

        yield return new WaitForSeconds(0.3f);
        bullet.setAniState(Data.Instance.bullet_Ani_shot, 0f, false);
        gun.setAniState(Data.Instance.gun_Atk_Ani_Stat, 0f, false);
        SoundMgr.Instance.shootingSound(Data.Instance.shootingSoundNum, 1f);
        ShakeCam.Instance.isNeedShake = true;
        Data.playerData.R_shot += aimList.Count;
        yield return new WaitForSeconds(0f);

        for (int i = 0; i < aimList.Count; i++)
        {
            yield return new WaitForSeconds(0.1f);
            GameObject temp = ActivateObj(6, Data.Instance.hit_Pool);
            // headShotDic[i] is the kind of shot i, because both were written under the same index
            // in ActionTouch.
            temp.GetComponent<spineObj>().setAniState(FindEff(headShotDic[i]), 0f, false);
            temp.transform.position = new Vector3(aimList[i].x, aimList[i].y, 2f);
        }
    }


    /// <summary>
    /// Chooses the hit effect for a shot kind. Each call for a head shot also counts one more head
    /// shot in the player's statistics, so ShootBullet must call it exactly once per shot.
    /// </summary>
    spineObj.ANIMATIONSTATE FindEff(int num)
    {
        switch (num)
        {
            case 0:
                return Data.Instance.nhit_Ani_Stat;
            case 1:
                Data.playerData.R_head++;
                return Data.Instance.hhit_Ani_Stat;
            case 2:
                return spineObj.ANIMATIONSTATE.miss_0;
            default:
                return Data.Instance.nhit_Ani_Stat;
        }
    }
    /// <summary>
    /// Resolves the round after the shots. It adds kill and murder counts, and if any shot was
    /// fired waits 1.5 s, plays kill sounds and death animations, and may pay gold for each kill.
    /// Enemies still alive then attack, which sets isGameOver, as does any shot human. Finally it
    /// hides the aim markers and hands over to DecideResult.
    /// </summary>
    IEnumerator GoToDeath()
    {
        this.str.Length = 0;
        bool humanOn = false;
        bool criminalOn = false;

        if (humanDeadList.Count > 0)
        {
            humanOn = true;
            isHumanKilled = true;
        }
        else if (deadList.Count > 0)//death
        {
            criminalOn = true;
        }

        Data.playerData.R_kill += deadList.Count;
        Data.playerData.R_muderer += humanDeadList.Count;

        // True exactly when at least one shot was fired, because every kill also added to aimList.
        if (deadList.Count > 0 || aimList.Count > 0)
        {
            yield return new WaitForSeconds(1.5f);
            //Death Move Ani & Sound -- hu or criminal
            if (criminalOn)
            {
                SoundMgr.Instance.StartOneClipSound(SoundMgr.Instance.killClip[Data.Instance.criminalDeathSoundNum], 1f);
            }
            if (humanOn)
            {
                SoundMgr.Instance.StartOneClipSound(SoundMgr.Instance.killClip[1], 1f);
            }



            for (int i = 0; i < deadList.Count; i++)
            {
                for (int j = 0; j < enemyList.Count; j++)
                {
                    if (Convert.ToInt32(enemyList[j].gameObject.name) == deadList[i])
                    {
                        string temp = "death_" + enemyAniName[Convert.ToInt32(enemyList[j].gameObject.name)].ToString();
                        spineObj.ANIMATIONSTATE stateAni = (spineObj.ANIMATIONSTATE)Enum.Parse(typeof(spineObj.ANIMATIONSTATE), temp);
                        enemyList[j].GetComponent<spineChar>().setAniState(stateAni, 0f
                            , false);

                        // About one kill in ten drops gold; the payout is 1 for a body kill and 3
                        // for a head kill, found through the shot index stored in deadShotList.
                        if (GetGold())
                        {
                            yield return new WaitForSeconds(0.1f);

                            GameObject tempG = ActivateObj(6, Data.Instance.gold_Pool);
                            tempG.transform.position = enemyList[j].transform.position;
                            tempG.GetComponent<spineHit>().setAniState(spineObj.ANIMATIONSTATE.idle_0, 0f, false);
                            SoundMgr.Instance.StartSound(4, 1f);
                            if (headShotDic[deadShotList[i]] == 0)
                            {
                                Data.playerData.Gold = Data.playerData.Gold + 1;
                            }
                            else
                            {
                                Data.playerData.Gold = Data.playerData.Gold + 3;
                            }

                        }
                    }
                }
            }


            if (enemyList.Count > 0)
            {
                for (int i = 0; i < enemyList.Count; i++)
                {
                    // An enemy whose current state is not its own death animation survived, so it
                    // switches to its attack animation and the game ends.
                    if (enemyList[i].GetComponent<spineChar>().ANISTATE.ToString() != "death_" + enemyAniName[Convert.ToInt32(enemyList[i].gameObject.name)].ToString())
                    {
                        this.str.Length = 0;
                        string temp = "atk_" + enemyAniName[Convert.ToInt32(enemyList[i].gameObject.name)].ToString();
                        spineObj.ANIMATIONSTATE stateAni = (spineObj.ANIMATIONSTATE)Enum.Parse(typeof(spineObj.ANIMATIONSTATE), temp);
                        enemyList[i].GetComponent<spineChar>().setAniState(stateAni, 0f, false);

                        isGameOver = true;
                    }
                }
            }



        }
        else
        {
            // No shot was fired, so every enemy attacks and the game is over.
            for (int i = 0; i < enemyList.Count; i++)
            {
                isGameOver = true;
                string temp = "atk_" + enemyAniName[Convert.ToInt32(enemyList[i].gameObject.name)].ToString();
                spineObj.ANIMATIONSTATE stateAni = (spineObj.ANIMATIONSTATE)Enum.Parse(typeof(spineObj.ANIMATIONSTATE), temp);
                enemyList[i].GetComponent<spineChar>().setAniState(stateAni, 0f, false);
            }
        }

        //person death

        for (int i = 0; i < humanDeadList.Count; i++)
        {
            for (int j = 0; j < humanList.Count; j++)
            {

                if (humanDeadList[i] == Convert.ToInt32(humanList[j].gameObject.name.Substring(3)))
                {
                    string str = "death_" + humanAniName[Convert.ToInt32(humanList[j].gameObject.name.Substring(3))].ToString();
                    spineObj.ANIMATIONSTATE stateAni = (spineObj.ANIMATIONSTATE)Enum.Parse(typeof(spineObj.ANIMATIONSTATE), str);
                    humanList[j].GetComponent<spineHuman>().setAniState(stateAni, 0f, false);
                    // Removes the shot human from humanList inside the loop.
                    humanList.RemoveAt(j);
                    isGameOver = true;
                }
            }
        }


        // Resets and hides each aim marker so the aim pool can be reused next round.
        for (int i = 0; i < aimObject.Count; i++)
        {
            aimObject[i].GetComponent<spineChar>().initSkeletonAni();
            aimObject[i].gameObject.SetActive(false);

        }


        StartCoroutine(DecideResult());

    }

    /// <summary>
    /// Begins a game from the title screen, unless a round is already accepting shots. It refreshes
    /// the gun and background from Data, refills the timer sprites, writes the labels, and starts
    /// the countdown.
    /// </summary>
    public void StartGame()
    {
        if (!isReady)
        {
            titleMgr.Instance.status = titleMgr.statusLevel.GAME;
            StartCoroutine(CountingTime());
            timer[0].fillAmount = 1f;
            timer[1].fillAmount = 1f;
            timer[2].fillAmount = 1f;
            gun = Data.Instance.curGun.GetComponent<spineGun>();
            bg = Data.Instance.curBg;
            WriteInitialData();
        }
    }
    /// <summary>
    /// Shows a 3-2-1 countdown of about one second per number, then spawns the first wave and
    /// enables the bullet display and the background collider that ActionTouch treats as a plain
    /// shot.
    /// </summary>
    IEnumerator CountingTime()
    {
        Data.Instance.curPop = resultPop;
        countLb.gameObject.SetActive(true);
        titleMgr.Instance.titleAni.SetActive(false);

        SoundMgr.Instance.StartSound(5, 1f);
        countLb.text = "3";
        yield return new WaitForSeconds(0.8f);
        countLb.text = "";
        yield return new WaitForSeconds(0.2f);

        countLb.text = "2";
        SoundMgr.Instance.StartSound(5, 1f);
        yield return new WaitForSeconds(0.8f);
        countLb.text = "";
        yield return new WaitForSeconds(0.2f);

        countLb.text = "1";
        SoundMgr.Instance.StartSound(5, 1f);
        yield return new WaitForSeconds(0.8f);
        countLb.text = "";
        yield return new WaitForSeconds(0.2f);


        countLb.gameObject.SetActive(false);
        yield return new WaitForSeconds(0f);

        GetStageNum();
        bullet.gameObject.SetActive(true);
        bullet.setAniState(Data.Instance.bullet_Ani_idle, 0f, false);
        bg.GetComponent<BoxCollider>().enabled = true;
    }


    /// <summary>
    /// On game over, waits, shows the human-death or normal death overlay, plays a sound, writes
    /// the results and slides in the popup. Continue is offered only when an ad is ready and no
    /// continue was used. Otherwise, after one second, it advances stageNum and starts the next
    /// round with the score animation.
    /// </summary>
    IEnumerator DecideResult()
    {
        if (isGameOver)
        {
            yield return new WaitForSeconds(0.5f);
            //Death Ani Move Down Here
            if (isHumanKilled)
            {
                humanDeath_ani.gameObject.SetActive(true);
                humanDeath_ani.setAniState(spineObj.ANIMATIONSTATE.idle_1, 0f, false);
            }
            else
            {
                death_ani.gameObject.SetActive(true);
                death_ani.setAniState(spineObj.ANIMATIONSTATE.idle_0, 0f, false);
            }
            yield return new WaitForSeconds(0.2f);
            SoundMgr.Instance.StartSound(1, 1f);
            yield return new WaitForSeconds(0.7f);
            WriteResult();
            StartCoroutine(GoToThe(resultPop, resultPop.transform.GetChild(0).gameObject));
            if(Advertisement.IsReady() && isContinue == false)
            {
                titleMgr.Instance.conBtn.SetActive(true);
                titleMgr.Instance.disableConBtn.SetActive(false);
            }
            else
            {
                titleMgr.Instance.conBtn.SetActive(false);
                titleMgr.Instance.disableConBtn.SetActive(true);
            }
            titleMgr.Instance.status = titleMgr.statusLevel.RESULT;

        }
        else
        {
            yield return new WaitForSeconds(1f);
            isReady = false;
            stageNum++;
            gun = Data.Instance.curGun.GetComponent<spineGun>();
            InitialDataForNextStage();
            MiddleOfGameWriteInitialData();
        }
    }



    /// <summary>
    /// Activates the popup and tweens its child to the origin over 0.5 s.
    /// </summary>
    public IEnumerator GoToThe(GameObject openObj, GameObject moveObj)
    {
        Vector3 tt = new Vector3(0f, 0f, 0f);
        openObj.gameObject.SetActive(true);
        iTween.MoveTo(moveObj, iTween.Hash("position", tt, "easetype", iTween.EaseType.easeInOutBack, "time", 0.5f));
        yield return new WaitForSeconds(0.0f);
    }

    /// <summary>
    /// Tweens the popup child up to y = 2 over 0.3 s and waits 0.4 s so the tween finishes before
    /// the popup is deactivated. Option 0 then starts a fresh game, and option 1 runs the continue
    /// countdown.
    /// </summary>
    public IEnumerator CloseCPopup(GameObject closingObj, GameObject moveObj, int num)
    {
        Vector3 tt = new Vector3(0f, 2f, 0f);
        iTween.MoveTo(moveObj, iTween.Hash("position", tt, "easetype", iTween.EaseType.easeInOutBack, "time", 0.3f));
        yield return new WaitForSeconds(0.4f);
        closingObj.SetActive(false);

        if (num == 0)
        {
            Data.Instance.SetRandom_00();
            InitialAllData();
            StartGame();
        }
        else if (num == 1)
        {
            StartCoroutine(ContinueFunc());
        }

    }


    /// <summary>
    /// Continues after a loss: it marks the continue as used, counts down and respawns a round.
    /// stageNum is not advanced, so the same difficulty repeats, and the score is kept.
    /// </summary>
    IEnumerator ContinueFunc()
    {
        isReady = false;
        isContinue = true;
        titleMgr.Instance.status = titleMgr.statusLevel.GAME;
        countLb.gameObject.SetActive(true);

        countLb.text = "3";
        SoundMgr.Instance.StartSound(5, 1f);
        yield return new WaitForSeconds(0.8f);
        countLb.text = "";
        yield return new WaitForSeconds(0.2f);

        countLb.text = "2";
        SoundMgr.Instance.StartSound(5, 1f);
        yield return new WaitForSeconds(0.8f);
        countLb.text = "";
        yield return new WaitForSeconds(0.2f);

        countLb.text = "1";
        SoundMgr.Instance.StartSound(5, 1f);
        yield return new WaitForSeconds(0.8f);
        countLb.text = "";
        yield return new WaitForSeconds(0.2f);


        countLb.gameObject.SetActive(false);
        yield return new WaitForSeconds(0f);
        InitialDataForNextStage();
        MiddleOfGameWriteInitialData();

    }

    /// <summary>
    /// Hooked to the continue action; closes the result popup with option 1.
    /// </summary>
    public void StartContinueBtn()
    {
        StartCoroutine(CloseCPopup(resultPop, resultPop.transform.GetChild(0).gameObject, 1));
    }


    /// <summary>
    /// Routes the popup buttons by object name. Restart closes the popup only after a game over.
    /// Continue does nothing here, since StartContinueBtn handles it.
    /// </summary>
    public void ClickButtons(GameObject go)
    {
        switch (go.name)
        {
            case "restartBtn":
                SoundMgr.Instance.StartSound(2, 1f);
                if (isGameOver)
                {
                    StartCoroutine(CloseCPopup(resultPop, resultPop.transform.GetChild(0).gameObject, 0));
                }
                isGameOver = false;
                break;
            case "continueBtn":
                break;


        }
    }

    /// <summary>
    /// Random.Range(0, 1000) returns 0..999, so values below 100 give a 100 in 1000 chance, which
    /// is 10 percent.
    /// </summary>
    bool GetGold()
    {
        bool temp;
        int rand = UnityEngine.Random.Range(0, 1000);
        if (rand >= 0 && rand < 100)
        {
            temp = true;
        }
        else
        {
            temp = false;
        }
        return temp;
    }


}
