using UnityEngine;
using mLib.mObj;

namespace mLib.mCha
{
    /// <summary>
    /// Pooled character object, built by mObjBaseCtrl for OBJKIND.CHA.
    /// </summary>
    [System.Serializable]
    [AddComponentMenu("mLib/mCha/Cha")]
    public class Cha : mObjBase
    {
        public int abck;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
