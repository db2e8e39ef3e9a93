using UnityEngine;
using mLib.mObj;

namespace mLib.mEff
{
    /// <summary>
    /// Pooled effect object, built by mObjBaseCtrl for OBJKIND.EFF.
    /// </summary>
    [System.Serializable]
    [AddComponentMenu("mLib/mEff/Eff")]
    public class Eff : mObjBase
    {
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
