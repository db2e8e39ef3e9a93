/*
 * Implements a stack-based object pool. Constructors given a factory prefill nMaxNum objects, and
 * the others start empty. nMaxNum sets only the initial capacity and prefill count, so set() keeps
 * pushing beyond it. get() returns null once the stack is empty instead of creating more objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace mLib.mObj
{
    [System.Serializable]
    [AddComponentMenu("mLib/mObj/mObjBaseList")]
    public class mObjBaseList : IDisposable
    {
        //管理するmObjBaseクラスの初期化数
        private const int NUM_DEFAULT = 10;

        //管理するmObjBaseクラスのインスタンス
        private Stack<mObjBase> stack_mObj;

        //mObjBaseクラスのインスタンスを生成して返すためのデリゲート
        private GETmObjBase func;

        public mObjBaseList(GETmObjBase func) : this(func, NUM_DEFAULT) { }
        public mObjBaseList(GETmObjBase func, int nMaxNum)
        {
            this.func = func;

            this.nMaxNum = nMaxNum;

            // For example, newmObjList(OBJKIND.CHA) passes NUM_DEFAULT, so ten Cha objects are
            // pushed here; ten get() calls succeed and the eleventh returns null.
            this.stack_mObj = new Stack<mObjBase>(this.nMaxNum);

            alloc();
        }

        public mObjBaseList() : this(NUM_DEFAULT) { }
        public mObjBaseList(int nMaxNum)
        {
            this.nMaxNum = nMaxNum;
            this.stack_mObj = new Stack<mObjBase>(this.nMaxNum);
        }

        //管理するmObjBaseクラスの数
        public int nMaxNum { get; private set; }

        //mObjBaseクラスのインスタンスをnMaxNum分生成してstackにpushする
        private void alloc()
        {
            for (int i = 0; i < nMaxNum; i++)
            {
                stack_mObj.Push(func());
            }
        }

        //mObjBaseクラスのインスタンスを返す
        public mObjBase get()
        {
            if (stack_mObj.Count > 0)
            {
                return stack_mObj.Pop();
            }
            return null;
        }

        //使い終わったmObjBaseクラスのインスタンスをstackに戻す
        public void set(mObjBase obj)
        {
            // Pushes without any check, so the same object or extra objects can end up in the
            // stack.
            stack_mObj.Push(obj);
        }

        public void Dispose()
        {
            
        }
    }
}
