/*
 * A singleton keeps one object pool per OBJKIND in a dictionary. A pool is created either
 * prefilled by a kind-specific factory or seeded with a single object. getmObj takes an object
 * from the kind's pool, and setmObj returns one to it, creating the pool first when the kind has
 * none.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using mLib.mCha;
using mLib.mEff;

namespace mLib.mObj
{
    [System.Serializable]
    [AddComponentMenu("mLib/mObj/mObjBaseCtrl")]
    public class mObjBaseCtrl : MonoBehaviour, IDisposable
    {
        private static mObjBaseCtrl mine = null;

        //key:OBJKIND value:mObjBaseListのインスタンス
        private Dictionary<OBJKIND, mObjBaseList> dic_mObjBaseList = new Dictionary<OBJKIND, mObjBaseList>();

        /// <summary>
        /// Uses the same root-object lookup as the other controllers, but under the name "_MObjBase
        /// Ctrl".
        /// </summary>
        public static mObjBaseCtrl Instance
        {
            get
            {
                if (mine == null)
                {
                    GameObject go = null;
                    if ((go = Lib.getRootObj("_MObjBase Ctrl")) == null)
                    {
                        go = new GameObject("_MObjBase Ctrl");
                        mine = go.AddComponent<mObjBaseCtrl>();
                    }
                    else
                    {
                        mine = go.GetComponent<mObjBaseCtrl>();
                    }
                }

                return mine;
            }
        }

        void Awake()
        {
            // When a second controller wakes, it destroys its own GameObject, so the pools stay in
            // one place.
            if (mine != null && mine != this)
            {
                Destroy(gameObject);
            }
            else
            {
                mine = this;
            }
        }

        //mObjBaseCtrlのインスタンスによって
        //使用するmObjBaseListのインスタンスを初期化
        //mObjBaseListのインスタンスは、このメソッド内でmObjBaseをnMaxNum分
        //mObjBaseListのプロパティのstackにpushしておく
        public void newmObjList(OBJKIND objkind)
        {
            // Each kind can be registered only once, because a second newmObjList for the same
            // kind makes Dictionary.Add throw.
            mObjBaseList mList = new mObjBaseList(getNewFunc(objkind));
            dic_mObjBaseList.Add(objkind, mList);
        }

        public void newmObjList(OBJKIND objkind, int nMaxNum)
        {
            mObjBaseList mList = new mObjBaseList(getNewFunc(objkind), nMaxNum);
            dic_mObjBaseList.Add(objkind, mList);
        }

        public void newmObjList(OBJKIND objkind, mObjBase obj)
        {
            // This pool has no factory and starts out empty, so it holds only obj until more
            // objects are handed back.
            mObjBaseList mList = new mObjBaseList();
            dic_mObjBaseList.Add(objkind, mList);
            dic_mObjBaseList[objkind].set(obj);
        }

        public void newmObjList(OBJKIND objkind, mObjBase obj, int nMaxNum)
        {
            mObjBaseList mList = new mObjBaseList(nMaxNum);
            dic_mObjBaseList.Add(objkind, mList);
            dic_mObjBaseList[objkind].set(obj);
        }

        private GETmObjBase getNewFunc(OBJKIND objkind)
        {
            // Only CHA and EFF have a factory, and any other kind yields null.
            switch (objkind)
            {
                case OBJKIND.CHA:
                    return new GETmObjBase(newChaObj);
                case OBJKIND.EFF:
                    return new GETmObjBase(newEffObj);
                default:
                    return null;
            }
        }

        private void setNewFunc(OBJKIND objkind)
        {
            // Unlike getNewFunc, this stores the factory in the static Lib.getmObjBase rather than
            // returning it.
            switch (objkind)
            {
                case OBJKIND.CHA:
                    Lib.getmObjBase = new GETmObjBase(newChaObj);
                    break;
                case OBJKIND.EFF:
                    Lib.getmObjBase = new GETmObjBase(newEffObj);
                    break;
                default:
                    Lib.getmObjBase = null;
                    break;
            }
        }

        private Cha newChaObj()
        {
            // Each call creates a fresh scene GameObject named "Cha" that carries a Cha component,
            // and factory-built pools call it once per slot.
            GameObject go = new GameObject("Cha");
            return go.AddComponent<Cha>();
        }

        private Eff newEffObj()
        {
            GameObject go = new GameObject("Eff");
            return go.AddComponent<Eff>();
        }

        public mObjBaseList getmObjList(OBJKIND objkind)
        {
            if (dic_mObjBaseList.ContainsKey(objkind))
            {
                return dic_mObjBaseList[objkind];
            }
            return null;
        }

        /// <summary>
        /// Returns null both for a kind without a pool and for an empty pool, because pools don't
        /// create objects on demand.
        /// </summary>
        public mObjBase getmObj(OBJKIND objkind)
        {
            if (dic_mObjBaseList.ContainsKey(objkind))
            {
                return dic_mObjBaseList[objkind].get();
            }
            return null;
        }

        public void setmObj(mObjBaseList mobjList, mObjBase obj)
        {
            mobjList.set(obj);
        }

        public void setmObj(OBJKIND objkind, mObjBase obj)
        {
            // A kind with no pool yet gets one through newmObjList, with default capacity and obj
            // as its first entry.
            if (dic_mObjBaseList.ContainsKey(objkind))
            {
                dic_mObjBaseList[objkind].set(obj);
            }
            else
            {
                newmObjList(objkind, obj);
            }
        }

        public void Dispose()
        {
            // Destroys the controller's GameObject. Since Unity treats a destroyed object as equal
            // to null, the next Instance call builds a new controller.
            Destroy(this.gameObject);
        }
    }
}
