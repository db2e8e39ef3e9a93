/*
 * Provides a lazily created singleton found or made under the root object "_Scene Ctrl", using the
 * same lookup as the other controllers. There is no Awake, so duplicates are not removed, and
 * loadScene is a coroutine that only waits one frame.
 */
using UnityEngine;
using System.Collections;

namespace mLib.mScene
{
    [System.Serializable]
    [AddComponentMenu("mLib/mScene/sceneCtrl")]
    public class sceneCtrl : MonoBehaviour
    {
        private static sceneCtrl mine = null;

        public static sceneCtrl Instance
        {
            get
            {
                if (mine == null)
                {
                    GameObject go = null;
                    if ((go = Lib.getRootObj("_Scene Ctrl")) == null)
                    {
                        go = new GameObject("_Scene Ctrl");
                        mine = go.AddComponent<sceneCtrl>();
                    }
                    else
                    {
                        mine = go.GetComponent<sceneCtrl>();
                    }
                }

                return mine;
            }
        }

        IEnumerator loadScene()
        {
            // Yielding null suspends the coroutine until the next frame, after which it ends.
            yield return null;
        }
    }
}
