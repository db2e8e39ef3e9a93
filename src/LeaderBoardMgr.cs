/*
 * Signs the player in to Google Play Games and posts five player statistics to leaderboards. Awake
 * activates the Play Games platform so that Unity's Social API calls go to it. LogIn authenticates
 * and, on success, goes through CallToLeaderBoard to PostLeaderBoard, which sends each score and
 * opens the leaderboard screen once the last report succeeds.
 */
using UnityEngine;
using GooglePlayGames;

public class LeaderBoardMgr : MonoBehaviour {

    private static LeaderBoardMgr mine = null;

    public static LeaderBoardMgr Instance
	{
		get
		{
			if (mine == null)
			{
                GameObject go = null;
                if ((go = mLib.Lib.getRootObj("_LeaderBoardMgr")) == null)
				{
                    go = new GameObject("_LeaderBoardMgr");
                    mine = go.AddComponent<LeaderBoardMgr>();
				}
				else
				{
                    mine = go.GetComponent<LeaderBoardMgr>();
				}
			}
			return mine;
		}
	}

	/// <summary>
	/// Duplicates destroy themselves before Activate, so activation runs only in the surviving
	/// instance.
	/// </summary>
	void Awake(){
        if(mine != null && mine != this){
            Destroy(gameObject);
            return;
        }else{
            DontDestroyOnLoad(gameObject);
            mine = this;
        }

		PlayGamesPlatform.Activate ();
	}

    
    public void LogIn()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                // 로그인 성공한 후 실행될 함수 
                CallToLeaderBoard();
                
            }
            else
            {
                // 로그인에 실패 했어 !
            }
        });
    }

    public void CallToLeaderBoard(){
        PostLeaderBoard();
    }

    public void PostLeaderBoard(){
        // 점수  리더보드 id 
        long bestScore = Data.playerData.BestScore;
        // The statistics are doubles and the cast truncates toward zero, so an accuracy of 87.9 is
        // posted as 87.
        long r_kill = (long)Data.playerData.R_kill;
        long r_muderer = (long)Data.playerData.R_muderer;
        long r_Accuracy = (long)Data.playerData.R_Accuracy;
        long r_Critical = (long)Data.playerData.R_Critical;
        // Each report is asynchronous, and the five calls go out back to back without waiting for
        // earlier callbacks.
        Social.ReportScore (bestScore, "LEADERBOARD_BEST_SCORE_ID", (bool success) => {
            if(success){
            }else{
            }
        });

        Social.ReportScore (r_kill, "LEADERBOARD_KILLER_ID", (bool success) => {
            if(success){
            }else{
            }
        });

        Social.ReportScore (r_muderer, "LEADERBOARD_ASSASSIN_ID", (bool success) => {
            if(success){
            }else{
            }
        });

        Social.ReportScore (r_Accuracy, "LEADERBOARD_SNIPER_ID", (bool success) => {
            if(success){
            }else{
            }
        });

        // Only this last report opens the leaderboard UI, and only when it succeeds, whatever
        // happened to the other four.
        Social.ReportScore (r_Critical, "LEADERBOARD_CRIT_ID", (bool success) => {
            if(success){
                Social.ShowLeaderboardUI ();
            }else{
            }
        });
        // Logged as soon as the reports are issued, not after their callbacks.
        Debug.Log("leaderboard INININ");
       
    }
}
