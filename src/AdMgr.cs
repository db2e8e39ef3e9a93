/*
 * Plays a rewarded ad when one is ready and, once it has finished, passes the reward on to
 * titleMgr.GetReward; a skipped or failed ad is only logged. One instance is kept: Instance finds
 * or creates the _AdMgr root object, and Awake destroys any second copy.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows rewarded ads; a finished ad hands the reward to titleMgr.GetReward.
/// </summary>
public class AdMgr : MonoBehaviour {

	private static AdMgr mine = null;

	public static AdMgr Instance {
		get {
			if( mine == null ) {
				GameObject go = null;
				if( ( go = mLib.Lib.getRootObj( "_AdMgr" ) ) == null ) {
					go = new GameObject( "_AdMgr" );
					mine = go.AddComponent< AdMgr >();
				}else {
					mine = go.GetComponent< AdMgr >();
				}
			}
			return mine;
		}
	}

	void Awake() {
		if( mine != null && mine != this ) {
			Destroy( gameObject );
		} else {
			DontDestroyOnLoad( gameObject );
			mine = this;
		}
	}

	public void ShowRewardedAd() {
		// When no ad is ready, nothing is shown and no result callback ever comes.
		if (Advertisement.IsReady ()) {
			ShowOptions options = new ShowOptions ();
			options.resultCallback = HandleShowResult;
			Advertisement.Show (options);
		}
	}

	private void HandleShowResult(ShowResult result) {
		switch (result) {
			case ShowResult.Finished:
				titleMgr.Instance.GetReward ();
				break;
			case ShowResult.Skipped:
				Debug.Log ("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError ("The ad failed to be shown.");
				break;
		}
	}
}
