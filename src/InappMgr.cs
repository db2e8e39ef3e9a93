/*
 * Sells three gold packs through the Google Play billing plugin and credits the gold when a
 * purchase succeeds. Start hooks GetTheProduct to the success event, starts the plugin and queries
 * the three SKUs. A button click starts a purchase and records the pack in curNum, which the event
 * handler reads to add gold, show the reward screen and save.
 */
using UnityEngine;
using Prime31;

public class InappMgr : MonoBehaviour {


    private static InappMgr mine = null;

    /// <summary>
    /// Returns the single instance, reusing the object named _InappMgr when getRootObj finds it and
    /// otherwise creating one.
    /// </summary>
    public static InappMgr Instance
    {
        get
        {
            if (mine == null)
            {
                GameObject go = null;
                if ((go = mLib.Lib.getRootObj("_InappMgr")) == null)
                {
                    go = new GameObject("_InappMgr");
                    mine = go.AddComponent<InappMgr>();
                }
                else
                {
                    mine = go.GetComponent<InappMgr>();
                }
            }
            return mine;
        }
    }

	void Awake(){
		// A later copy destroys itself, so only the first instance, kept across scene loads,
		// handles purchases.
		if(mine != null && mine != this){
            Destroy(gameObject);
            return;
		}else{
            DontDestroyOnLoad(gameObject);
            mine = this;
		}
	}
    private string[] skus;

	// Use this for initialization
	void Start () {
    skus = new string[] { "gold_0", "gold_1", "gold_2" }; 
    string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    GoogleIABManager.purchaseSucceededEvent += GetTheProduct;
    GoogleIAB.init( key );
    GoogleIAB.queryInventory( skus );


	}
	
    int curNum;
    /// <summary>
    /// Gold per pack, matched to skus by index: buyBtn_1 buys gold_1 and credits 2700.
    /// </summary>
    public int[] goldInapp = new int[] {500, 2700, 5500};
    public void ClickPurchaseBtn(GameObject go){

        if (go.name == "buyBtn_0") {
            GoogleIAB.consumeProduct(skus[0]);
            GoogleIAB.purchaseProduct(skus[0]);
            curNum = 0;
        } else if (go.name == "buyBtn_1") {
            GoogleIAB.consumeProduct(skus[1]);
            GoogleIAB.purchaseProduct(skus[1]);
            curNum = 1;
        } else {
            GoogleIAB.consumeProduct(skus[2]);
            GoogleIAB.purchaseProduct(skus[2]);
            curNum = 2;
        }

    }

    /// <summary>
    /// Relies on curNum from the latest click; with no click yet it is 0 and credits 500.
    /// </summary>
    public void GetTheProduct(){
        
        Data.playerData.Gold += goldInapp[curNum];
        titleMgr.Instance.OpenGetProduct(goldInapp[curNum]);
        Data.Instance.SaveData();
    }
}
