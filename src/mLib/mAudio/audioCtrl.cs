/*
 * A persistent audio manager holds one background-music source, 100 indexed control-effect sources
 * and one further effect source, all added to its own GameObject. Background clips are cached by
 * file name and played through the single music source, so starting one replaces the last. Each
 * control effect is bound to a fixed slot, and its file name maps to that slot's index. Play,
 * stop, pause and resume by name all resolve the index through getEffSndIndex first, so a name
 * that was never loaded is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

namespace mLib.mAudio
{
    [System.Serializable]
    [AddComponentMenu("mLib/mAudio/audioCtrl")]
    public class audioCtrl : MonoBehaviour
    {
        /// <summary>
        /// Loaders prepend these folders to the given file name; for example, loadBgm("title")
        /// passes "sound/bgm/title" to Lib.loadSndToAudioClip.
        /// </summary>
        private const string strBgmPath = "sound/bgm/";
        private const string strCtrlEffSndPath = "sound/eff/ctrl/";
        private const string strEffSndPath = "sound/eff/";
        /// <summary>
        /// Number of control-effect slots created by initAudio, so valid slot indexes run from 0 to
        /// 99.
        /// </summary>
        private const int SIZE_EFFSND = 100;

        /// <summary>
        /// Shared instance; Instance fills it lazily, and Awake keeps it pointing at the first
        /// surviving component.
        /// </summary>
        private static audioCtrl mine = null;

        public AudioSource BGMPLAYER;
        public AudioSource[] CTRLEFFSNDPLAYER;
        public AudioSource EFFSNDPLAYER;

        //key:filename  value:AudioClip
        private Dictionary<string, AudioClip> dic_Bgm = new Dictionary<string, AudioClip>();
        //key:filename  value:index
        private Dictionary<string, int> dic_CtrlEffSnd = new Dictionary<string, int>();
        //key:filename  value:AudioClip
        private Dictionary<string, AudioClip> dic_EffSnd = new Dictionary<string, AudioClip>();

        private static string[] strBgm = { string.Empty, string.Empty };
        private static string[] strCtrlEffSnd = { string.Empty, string.Empty };
        private static string[] strEffSnd = { string.Empty, string.Empty };

        /// <summary>
        /// Resolves the instance through the root object "_Audio Ctrl": it creates that object with
        /// a new component when the lookup returns null, and otherwise takes the component already
        /// on it.
        /// </summary>
        public static audioCtrl Instance
        {
            get
            {
                if (mine == null)
                {
                    GameObject go = null;
                    if ((go = Lib.getRootObj("_Audio Ctrl")) == null)
                    {
                        go = new GameObject("_Audio Ctrl");
                        mine = go.AddComponent<audioCtrl>();
                    }
                    else
                    {
                        mine = go.GetComponent<audioCtrl>();
                    }
                }

                return mine;
            }
        }

        /// <summary>
        /// Any later copy destroys its own GameObject, which leaves a single manager. The first
        /// copy survives scene loads and builds its audio sources here.
        /// </summary>
        void Awake()
        {
            if (mine != null && mine != this)
            {
                Destroy(gameObject);
            }
            else
            {
                DontDestroyOnLoad(gameObject);
                mine = this;
                initAudio();
            }
        }

        //初期化
        public void initAudio()
        {
            // Linear rolloff and playOnAwake off are set on every source, so nothing sounds until
            // a play method assigns or uses a clip.
            BGMPLAYER = gameObject.AddComponent<AudioSource>();
            BGMPLAYER.playOnAwake = false;
            BGMPLAYER.rolloffMode = AudioRolloffMode.Linear;
            BGMPLAYER.clip = null;

            CTRLEFFSNDPLAYER = new AudioSource[SIZE_EFFSND];

            for (int i = 0; i < CTRLEFFSNDPLAYER.Length; i++)
            {
                CTRLEFFSNDPLAYER[i] = gameObject.AddComponent<AudioSource>();
                CTRLEFFSNDPLAYER[i].playOnAwake = false;
                CTRLEFFSNDPLAYER[i].rolloffMode = AudioRolloffMode.Linear;
                CTRLEFFSNDPLAYER[i].clip = null;
            }

            EFFSNDPLAYER = gameObject.AddComponent<AudioSource>();
            EFFSNDPLAYER.playOnAwake = false;
            EFFSNDPLAYER.rolloffMode = AudioRolloffMode.Linear;
            EFFSNDPLAYER.clip = null;
        }

        //読み込み
        public bool loadAudio<T>(T player, Dictionary<string, AudioClip> dic, string strPath, string strFileName)
        {
            // The generic type is only checked for null. The clip is cached in the caller's
            // dictionary under strFileName, while strPath plus strFileName is what gets loaded. A
            // name already present makes Dictionary.Add throw.
            if (player != null)
            {
                dic.Add(strFileName, Lib.loadSndToAudioClip(strPath + strFileName));
                return true;
            }

            return false;
        }

        public bool loadBgm(string strPath)
        {
            if (BGMPLAYER != null)
            {
                // The cache key is the bare name without the folder, and getBgm and playBgm look
                // clips up by that same name. A second load under the same name throws from
                // Dictionary.Add.
                dic_Bgm.Add(strPath, Lib.loadSndToAudioClip(strBgmPath + strPath));
                return true;
            }

            return false;
        }

        public bool loadEffSnd(string strPath, int nIndex)
        {
            // The slot must lie below the array length. For example, loadEffSnd("click", 3) loads
            // "sound/eff/ctrl/click" into slot 3, and after that getEffSndIndex("click") returns
            // 3.
            if (CTRLEFFSNDPLAYER != null && nIndex < CTRLEFFSNDPLAYER.Length)
            {
                CTRLEFFSNDPLAYER[nIndex].clip = Lib.loadSndToAudioClip(strCtrlEffSndPath + strPath);
                dic_CtrlEffSnd.Add(strPath, nIndex);
                return true;
            }

            return false;
        }

        public int getEffSndIndex(string strKey)
        {
            // Returns -1 for an unknown name, and every by-name method treats that value as a
            // signal to do nothing.
            if (!dic_CtrlEffSnd.ContainsKey(strKey))
            {
                return -1;
            }

            return dic_CtrlEffSnd[strKey];
        }

        public AudioClip getBgm(string strKey)
        {
            if (!dic_Bgm.ContainsKey(strKey))
            {
                return null;
            }

            return dic_Bgm[strKey];
        }
        public void setBGMVolume(float fVolume) { if (BGMPLAYER != null) { BGMPLAYER.volume = fVolume; } }
        public void setEffSndVolume(string strName, float fVolume)
        {
            // Volume is set on the named slot only, and unknown names leave every source
            // unchanged.
            int n = this.getEffSndIndex(strName);
            if (n > -1)
            {
                CTRLEFFSNDPLAYER[n].volume = fVolume;
            }
        }

        public void playBgm(string strName, float fVolume, bool bLoop)
        {
            AudioClip audioClip = null;
            // Does nothing when the name isn't cached, so background music must be loaded with
            // loadBgm before this call.
            if ((audioClip = getBgm(strName)) != null && BGMPLAYER != null)
            {
                BGMPLAYER.clip = null;
                BGMPLAYER.clip = audioClip;
                BGMPLAYER.volume = fVolume;
                BGMPLAYER.loop = bLoop;
                BGMPLAYER.Play();
            }
        }
        public void playEffSnd(string strName, float fVolume, bool bLoop)
        {
            int nIndex = -1;
            // Because each name owns its own slot, several control effects can sound at once, and
            // each one can be stopped or paused separately.
            if ((nIndex = getEffSndIndex(strName)) > -1 && CTRLEFFSNDPLAYER[nIndex].clip != null)
            {
                CTRLEFFSNDPLAYER[nIndex].volume = fVolume;
                CTRLEFFSNDPLAYER[nIndex].loop = bLoop;
                CTRLEFFSNDPLAYER[nIndex].Play();
            }
        }

        public void stopBgm()
        {
            if (BGMPLAYER != null && BGMPLAYER.isPlaying)
            {
                BGMPLAYER.Stop();
            }
        }
        public void stopEffSnd(string strName)
        {
            int nIndex = -1;
            // Only a slot that is currently playing is stopped. Names that are unknown or idle
            // have no effect.
            if ((nIndex = getEffSndIndex(strName)) > -1 && CTRLEFFSNDPLAYER[nIndex].isPlaying)
            {
                CTRLEFFSNDPLAYER[nIndex].Stop();
            }
        }
        public void allStopEffSnd()
        {
            // Stops only the control-effect slots, while the music source and EFFSNDPLAYER keep
            // playing.
            if (CTRLEFFSNDPLAYER != null)
            {
                for (int i = 0; i < CTRLEFFSNDPLAYER.Length; i++)
                {
                    if (CTRLEFFSNDPLAYER[i].clip != null && CTRLEFFSNDPLAYER[i].isPlaying)
                    {
                        CTRLEFFSNDPLAYER[i].Stop();
                    }
                }
            }
        }

        public void pauseBgm()
        {
            if (BGMPLAYER != null && BGMPLAYER.isPlaying)
            {
                BGMPLAYER.Pause();
            }
        }
        public void pauseEffSnd(string strName)
        {
            int nIndex = -1;
            if ((nIndex = getEffSndIndex(strName)) > -1 && CTRLEFFSNDPLAYER[nIndex].isPlaying)
            {
                CTRLEFFSNDPLAYER[nIndex].Pause();
            }
        }

        public void resumeBgm()
        {
            // Plays only when a clip is assigned and the source isn't already playing.
            if (BGMPLAYER != null && BGMPLAYER.clip != null && !BGMPLAYER.isPlaying)
            {
                BGMPLAYER.Play();
            }
        }
        public void resumeEffSnd(string strName)
        {
            int nIndex = -1;
            if ((nIndex = getEffSndIndex(strName)) > -1 && CTRLEFFSNDPLAYER[nIndex].clip != null && !CTRLEFFSNDPLAYER[nIndex].isPlaying)
            {
                CTRLEFFSNDPLAYER[nIndex].Play();
            }
        }
    }
}
