using UnityEngine;
using System.Collections.Generic;
using Spine;

/// <summary>
/// Keeps the player's saved data and what the title and game managers share: the panel on top,
/// the equipped gun's animations and sounds, the map and the object pools.
/// </summary>
public class Data : MonoBehaviour {

	public static basicInfo playerData;

	public GameObject curPop;
	public bool isRandomOn;
	public string couponStr;

	// set by the scene: one gun per shop item (ids 0 to 6), and the maps
	public GameObject[] gunObjs;
	public GameObject[] bgObjs;
	public GameObject curGun;
	public GameObject curBg;

	public spineObj.ANIMATIONSTATE gun_Ani_Stat;
	public spineObj.ANIMATIONSTATE gun_Atk_Ani_Stat;
	public spineObj.ANIMATIONSTATE bullet_Ani_idle;
	public spineObj.ANIMATIONSTATE bullet_Ani_load;
	public spineObj.ANIMATIONSTATE bullet_Ani_shot;
	public spineObj.ANIMATIONSTATE nhit_Ani_Stat;
	public spineObj.ANIMATIONSTATE hhit_Ani_Stat;
	public int monNum;
	public int huNum;
	public int shootingSoundNum;
	public int reloadSoundNum;
	public int criminalDeathSoundNum;

	public List<GameObject> aim_Pool = new List<GameObject>();
	public List<GameObject> hit_Pool = new List<GameObject>();
	public List<GameObject> gold_Pool = new List<GameObject>();
	public List<GameObject> enemy_Pool = new List<GameObject>();
	public List<GameObject> human_Pool = new List<GameObject>();

	private const string strDataKey = "playerData";
	private static Data mine = null;

	//	Singleton
	public static Data Instance {
		get {
			if( mine == null ) {
				GameObject go = null;
				if( ( go = mLib.Lib.getRootObj( "_Data" ) ) == null ) {
					go = new GameObject( "_Data" );
					mine = go.AddComponent< Data >();
				}else {
					mine = go.GetComponent< Data >();
				}
			}
			return mine;
		}
	}

	void Awake() {
		if( mine != null && mine != this ) {
			Destroy( gameObject );
			return;
		} else {
			DontDestroyOnLoad( gameObject );
			mine = this;
		}

		if (PlayerPrefs.HasKey (strDataKey)) {
			playerData = LitJson.JsonMapper.ToObject<basicInfo> (PlayerPrefs.GetString (strDataKey));
		} else { // a new player: sound on, gun 0 owned and equipped, no gold
			playerData = new basicInfo ();
			playerData.IsSoundOn = true;
			playerData.MyGunList.Add (0);
			playerData.EqipGun = 0;
			playerData.Gold = 0;
		}
		// curGun and curBg must be set before gameMgr.Start reads them.
		SetAnimationStat ();
	}

	public void SaveData() {
		PlayerPrefs.SetString (strDataKey, LitJson.JsonMapper.ToJson (playerData));
		PlayerPrefs.Save ();
	}

	public void Exit() {
		SaveData ();
		Application.Quit ();
	}

	/// <summary>
	/// Accuracy is kills per shot and critical is head shots per kill, both in percent; 0 where
	/// nothing has been shot or killed yet.
	/// </summary>
	public void RankingMath() {
		playerData.R_Accuracy = playerData.R_shot == 0 ? 0 : playerData.R_kill / playerData.R_shot * 100;
		playerData.R_Critical = playerData.R_kill == 0 ? 0 : playerData.R_head / playerData.R_kill * 100;
	}

	/// <summary>
	/// Sets the gun, map, animations and sounds of the equipped gun g. The map is g mod the map
	/// count; its criminals use variants from 6 x map and its bystanders from 4 x map.
	/// </summary>
	public void SetAnimationStat() {
		int g = playerData.EqipGun;
		int m = g % bgObjs.Length;
		curGun = gunObjs [g];
		curBg = bgObjs [m];
		gun_Ani_Stat = GetAniStat ("idle_" + g);
		gun_Atk_Ani_Stat = GetAniStat ("atk_" + g);
		bullet_Ani_idle = GetAniStat ("idle_" + g);
		bullet_Ani_load = GetAniStat ("load_" + g);
		bullet_Ani_shot = GetAniStat ("shot_" + g);
		nhit_Ani_Stat = GetAniStat ("gun_hit_0");
		hhit_Ani_Stat = GetAniStat ("gun_hit_1");
		shootingSoundNum = g;
		reloadSoundNum = g % 4;
		criminalDeathSoundNum = 0;
		monNum = 6 * m;
		huNum = 4 * m;
	}

	/// <summary>
	/// Gun 0 or random mode: random mode stays on and a random owned gun is equipped for the run.
	/// </summary>
	public void SetRandom_00() {
		if (playerData.EqipGun == 0 || isRandomOn) {
			isRandomOn = true;
			playerData.EqipGun = playerData.MyGunList [Random.Range (0, playerData.MyGunList.Count)];
			SetAnimationStat ();
		}
	}

	spineObj.ANIMATIONSTATE GetAniStat(string strName) {
		return (spineObj.ANIMATIONSTATE)System.Enum.Parse (typeof(spineObj.ANIMATIONSTATE), strName);
	}
}
