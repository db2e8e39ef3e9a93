/*
 * Plays the game's music and sound effects through four AudioSources and applies the player's
 * sound setting. One instance survives scene loads. Start switches all sources on or off from
 * Data.playerData.IsSoundOn, and effects go out as PlayOneShot calls. StartMainSound plays the
 * opening clip and then starts looping background music, unless gameMgr is ready or the title's
 * GameUI is showing.
 */
using UnityEngine;
using System.Collections;

public class SoundMgr : MonoBehaviour {

	public AudioSource bgm;
	public AudioSource source;
	public AudioSource shooting;
    public AudioSource scoreAudio;
	public AudioClip[] auClip = new AudioClip[6];
	public AudioClip[] killClip = new AudioClip[3];
	public AudioClip[] reloadClip = new AudioClip[4];
	public AudioClip[] shootingClip = new AudioClip[7];
	public AudioClip[] targetingClip= new AudioClip[6];
	public AudioClip[] bgmClip= new AudioClip[1];
	
	float vol = 1.0f;
	
	
    private static SoundMgr mine = null;

    public static SoundMgr Instance
    {
        get
        {
            if (mine == null)
            {
                GameObject go = null;
                if ((go = mLib.Lib.getRootObj("_SoundMgr")) == null)
                {
                    go = new GameObject("_SoundMgr");
                    mine = go.AddComponent<SoundMgr>();
                }
                else
                {
                    mine = go.GetComponent<SoundMgr>();
                }
            }
            return mine;
        }
    }

    void Awake()
    {
        if (mine != null && mine != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            mine = this;
        }
    }



    // Use this for initialization
    void Start()
    {
        SoundOnOff();


    }
	
	/// <summary>
	/// Toggles sound by enabling or disabling the sources, so a disabled source stays silent until
	/// StartAllSound or EffOn turns it back on.
	/// </summary>
	public void SoundOnOff(){
		if(Data.playerData.IsSoundOn){
			StartAllSound();
		}else{
			StopAllSound();
			
		}
	}

    public void ScoreSound()
    {

        Debug.Log("AAAAA");
        scoreAudio.Play();
        // Set after Play, so the score sound repeats until StopScoreSound.
        scoreAudio.loop = true;

    }

    public void StopScoreSound()
    {
        Debug.Log("StopScoreSound");
        scoreAudio.Stop();
    }
	
	/// <summary>
	/// num indexes auClip as filled in the inspector; StartMainSound uses entry 0.
	/// </summary>
	public void StartSound(int num, float volume){
		
		source.PlayOneShot(auClip[num], volume);
		
	}

    public void StartOneClipSound(AudioClip au, float volume)
    {

        source.PlayOneShot(au, volume);

    }
	
	public void shootingSound(int num, float volume){
		
		shooting.PlayOneShot(shootingClip[num],volume);
	
	}
	
	

	
	public void StartMainSS(){

		StartCoroutine(StartMainSound());

		
	}
	
	IEnumerator StartMainSound(){
		
	    source.PlayOneShot(auClip[0], 1);
		// Waits exactly the clip's length, so the music starts when the opening sound ends.
		yield return new WaitForSeconds(auClip [0].length);
        if (gameMgr.Instance.isReady || titleMgr.Instance.GameUI.activeSelf)
        {

        }
        else
        {
            PlayBgm();
        }

	}
	
	public void PlayBgm(){

		// Always uses the first clip and loops it until StopBgmSound.
		bgm.clip = bgmClip [0];
		bgm.Play ();
		bgm.loop = true;
		
	}

	public void StopBgmSound(){
		
		bgm.Stop ();
	}

	public void StopAllSound(){
		source.enabled = false;
		bgm.enabled = false;
        scoreAudio.enabled = false;
        shooting.enabled = false;
	}
	public void StartAllSound(){
		source.enabled = true;
		bgm.enabled = true;
        scoreAudio.enabled = true;
        shooting.enabled = true;
	}

    /// <summary>
    /// Re-enables only the effects source, leaving the music, score and shooting sources as they
    /// were.
    /// </summary>
    public void EffOn()
    {
        
        source.enabled = true;

    }
}
