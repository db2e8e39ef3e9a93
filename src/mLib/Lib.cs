/*
 * Static helpers with all state in static fields shared by every caller. They hide the Android
 * navigation bar through JNI, keep a frame timer, and parse JSON into a shared LitJson object.
 * They also read and write little-endian ints and UTF-8 strings in byte arrays while advancing a
 * caller-held position, and parse numeric strings. The rest find GameObjects by name, copy layers
 * and sorting layers down a hierarchy, and instantiate prefabs and audio clips from Resources.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace mLib
{
    /// <summary>
    /// Custom Class,Method POP
    /// 2015-03-05
    /// 
    /// </summary>
    [System.Serializable]
    [AddComponentMenu("mLib/Lib")]
    public static class Lib
    {
        public static GETmObjBase getmObjBase;

        /// <summary>
        /// One accumulator for bPassTime shared by all callers; polling it from two places makes
        /// both add deltaTime to the same total and reset it.
        /// </summary>
        private static float fPassTime;

        public const int DATA_INIT = -1;
        /// <summary>
        /// Bytes per int in setInt32Len and getInt32Len.
        /// </summary>
        public const int SIZE_INT  = 4;
        public const int ANI_FPS = 30;

        // constants are defined within the SystemUIVisibility perspective    
        public const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 0x00000002;
        public const int SYSTEM_UI_FLAG_LAYOUT_STABLE = 256; 
        public const int SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 512;
        public const int SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 1024;
        public const int SYSTEM_UI_FLAG_IMMERSIVE = 2048;
        public const int SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 4096;
        public const int SYSTEM_UI_FLAG_FULLSCREEN = 0x00000004;

        public static UnityEngine.AndroidJavaObject activityInstance;
        public static UnityEngine.AndroidJavaObject windowInstance;
        public static UnityEngine.AndroidJavaObject viewInstance;

        public static LitJson.JsonData jsonData = new LitJson.JsonData();

        public delegate void RunPtr();
        /// <summary>
        /// DisableNavUI posts this to the Android UI thread. It does nothing until DisableNavUI has
        /// cached viewInstance.
        /// </summary>
        public static void Run()
        {
            // hide navigation bar 
            if (viewInstance != null)
            {
                // 5894 equals 2 + 4 + 256 + 512 + 1024 + 4096, the sum of the hide navigation,
                // fullscreen, layout stable, layout hide navigation, layout fullscreen and
                // immersive sticky constants above.
                viewInstance.Call( "setSystemUiVisibility", 5894 );
            }
        }

        /// <summary>
        /// Returns at once on platforms other than Android. It caches the activity, window and
        /// decor view in the static fields, then posts Run with runOnUiThread, because Android
        /// views may only be changed on their UI thread, not on Unity's thread.
        /// </summary>
        public static void DisableNavUI()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            using( AndroidJavaClass unity = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
            {
                activityInstance = unity.GetStatic<AndroidJavaObject>( "currentActivity" );
                windowInstance = activityInstance.Call<AndroidJavaObject>( "getWindow" );                                                              
                viewInstance = windowInstance.Call<AndroidJavaObject>( "getDecorView" );

                AndroidJavaRunnable navRunnable = new AndroidJavaRunnable( Run );
                activityInstance.Call( "runOnUiThread", navRunnable );
            }
        }

        /// <summary>
        /// Adds this frame's deltaTime and returns true once the total reaches fTime, then restarts
        /// from 0 and drops the excess. With fTime 0.5 and frames of 0.2 s it returns false, false,
        /// true (at 0.6). Call it once per frame.
        /// </summary>
        public static bool bPassTime(float fTime)
        {
            fPassTime += Time.deltaTime;
            if (fPassTime >= fTime)
            {
                fPassTime = 0f;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The previous object is cleared before parsing; if ToObject throws on bad JSON, jsonData
        /// stays as that cleared object.
        /// </summary>
        public static void setJsonData(string strJson)
        {
            if (jsonData != null)
            {
                jsonData.Clear();
            }

            jsonData = LitJson.JsonMapper.ToObject(strJson);
        }

        /// <summary>
        /// Writes nData little-endian into 4 bytes from nPos and advances nPos by 4, so 0x01020304
        /// becomes 04 03 02 01. The buffer must hold at least nPos + 4 bytes.
        /// </summary>
        public static void setInt32Len( this byte[] buffer, int nData, ref int nPos )
        {      
            for( int i = 0; i < SIZE_INT; i++ )
            {
                buffer[nPos] = (byte)( ( nData >> ( i << 3 ) ) & 0xFF );              
                ++nPos;
            }
        }

        /// <summary>
        /// Reverses setInt32Len. Byte i is shifted left by 8 times i (0, 8, 16, 24, masked below
        /// 32) and summed, which equals OR-ing because the bytes do not overlap; 04 03 02 01 reads
        /// back as 0x01020304.
        /// </summary>
        public static int getInt32Len( this byte[] buffer, ref int nPos )
        {
            int nRet = 0;

            for( int i = 0; i < SIZE_INT; i++ )
            {
                nRet += ( buffer[nPos] & 0xFF ) << ( ( i << 3 ) & 0x1F );
                ++nPos;
            }

            return nRet;
        }

        /// <summary>
        /// Copies the UTF-8 bytes with no length prefix. getString with nPos expects a 4-byte
        /// length first, so write the byte count with setInt32Len before this; that count can
        /// differ from str.Length for non-ASCII text.
        /// </summary>
        public static void setString( this byte[] buffer, string str, ref int nPos )
        {
            byte[] b = Encoding.UTF8.GetBytes(str);

            int nLen = b.Length;

            System.Array.Copy(b, 0, buffer, nPos, nLen);
            nPos += nLen;
        }

        /// <summary>
        /// 패킷입력
        /// </summary>
        public static byte[] setString(this byte[] buffer, string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }

        /// <summary>
        /// Reads a 4-byte length, then that many UTF-8 bytes, and leaves nPos just past the string.
        /// </summary>
        public static string getString(this byte[] buffer, ref int nPos)
        {
            int nLen = getInt32Len(buffer, ref nPos);

            byte[] b = new byte[nLen];

            System.Array.Copy(buffer, nPos, b, 0, nLen);
            nPos += nLen;

            return Encoding.UTF8.GetString(b);
        }

        /// <summary>
        /// Decodes the whole array as UTF-8.
        /// </summary>
        public static string getString(this byte[] buffer)
        {
            return Encoding.UTF8.GetString(buffer);
        }

        /// <summary>
        /// Null returns nDefault; any other string goes to int.Parse, which throws on empty or
        /// non-numeric text, so "42" gives 42 but "" throws.
        /// </summary>
        public static int getInt(this string str, int nDefault = 0)
        {
            int nRet = nDefault;

            if (str != null)
            {
                nRet = int.Parse(str);
            }

            return nRet;
        }

        /// <summary>
        /// Same rule as getInt, for 64-bit values.
        /// </summary>
        public static long getInt64(this string str, long n64Default = 0)
        {
            long nRet = n64Default;

            if (str != null)
            {
                nRet = long.Parse(str);
            }

            return nRet;
        }

        public static Dictionary<string, List<mObj.mObjBase>> dic_mObj = new Dictionary<string, List<mObj.mObjBase>>();

        /// <summary>
        /// 유니티에서 생성한 루트 오브젝트들에서 같은 이름이 없으므로,
        /// 이를 이용해서 루트 오브젝트를 찾는다.
        /// </summary>
        /// <param name="strRootObjName"></param>
        /// <returns></returns>
        public static GameObject getRootObj(string strRootObjName)
        {
            // GameObject.Find matches only active objects and returns null when nothing matches.
            return GameObject.Find(strRootObjName);
        }

        /// <summary>
        /// Searches the named root and all its descendants, inactive ones included, and returns the
        /// first match, which may be the root itself; null when none matches. If the root is not
        /// found, getRootObj returns null and this call throws.
        /// </summary>
        public static GameObject getChildObj(string strRootObjName, string strChildObjName)
        {
            var o = getRootObj(strRootObjName).GetComponentsInChildren<Transform>( true );

            for( int i = 0; i < o.Length; i++ )
            {
                if( o[i].gameObject.name.Equals( strChildObjName ) )
                {
                    return o[i].gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Same search, starting from a GameObject already in hand.
        /// </summary>
        public static GameObject getChildObj(GameObject rootObj, string strChildObjName)
        {
            var o = rootObj.GetComponentsInChildren<Transform>( true );

            for( int i = 0; i < o.Length; i++ )
            {
                if( o[i].gameObject.name.Equals( strChildObjName ) )
                {
                    return o[i].gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Reparents obj, then copies the parent's layer and sorting layer down obj's whole
        /// hierarchy.
        /// </summary>
        public static void setParent( GameObject obj, GameObject parentObj)
        {
            obj.transform.parent = parentObj.transform;
            setLayer(obj, parentObj);
        }

        /// <summary>
        /// Recurses through every descendant. On each object with a Renderer, the layer name is
        /// also used as the sorting layer name.
        /// </summary>
        public static void setLayer(GameObject obj, string strLayerName)
        {
            obj.layer = LayerMask.NameToLayer(strLayerName);
            foreach( Transform child in obj.transform )
            {
                setLayer(child.gameObject, strLayerName);
            }
            setSortingLayer(obj, strLayerName);
        }

        /// <summary>
        /// obj gets its layer before the loop, so each child copies from its direct parent, which
        /// already holds the new value, and the whole subtree ends on parentObj's layer.
        /// </summary>
        public static void setLayer(GameObject obj, GameObject parentObj)
        {
            obj.layer = parentObj.layer;
            foreach (Transform child in obj.transform)
            {
                setLayer(child.gameObject, obj);
            }
            setSortingLayer(obj, parentObj);
        }

        public static void setSortingLayer(GameObject obj, string strLayerName)
        {
            Renderer ren = obj.GetComponent<Renderer>();
            if( ren != null )
            {
                ren.sortingLayerName = strLayerName;
            }
        }

        public static void setSortingLayer(GameObject obj, GameObject parentObj)
        {
            Renderer ren = obj.GetComponent<Renderer>();
            if( ren != null )
            {
                ren.sortingLayerName = LayerMask.LayerToName( parentObj.layer );
            }
        }

        /// <summary>
        /// Unlike setSortingLayer, there is no Renderer check here, so obj must have a Renderer.
        /// </summary>
        public static void setSortingOrder(GameObject obj, int nSortingOrder)
        {
            Renderer ren = obj.GetComponent<Renderer>();
            ren.sortingOrder = nSortingOrder;
        }

        /// <summary>
        /// 2D UI SortingOrder 값 리턴.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static int getSortingOrder(GameObject obj)
        {
            Renderer ren = obj.GetComponent<Renderer>();
            return ren.sortingOrder;
        }

        public static void setSortingOrder(Renderer ren, int nSortingOrder)
        {
            ren.sortingOrder = nSortingOrder;
        }

        /// <summary>
        /// Resources.Load takes a path under a Resources folder, without the extension. The result
        /// is null when the loaded object is not a GameObject, and the overloads that set the name
        /// then throw.
        /// </summary>
        public static GameObject loadPrefabToGameObj(string strPath)
        {
            GameObject clone = GameObject.Instantiate(Resources.Load(strPath)) as GameObject;

            return clone;
        }

        public static GameObject loadPrefabToGameObj(string strPath, string strName)
        {
            GameObject clone = GameObject.Instantiate(Resources.Load(strPath)) as GameObject;
            clone.name = strName;

            return clone;
        }

        public static GameObject loadPrefabToGameObj(string strPath, Vector3 pos, Quaternion rot)
        {
            GameObject clone = GameObject.Instantiate(Resources.Load(strPath), pos, rot) as GameObject;

            return clone;
        }

        public static GameObject loadPrefabToGameObj(string strPath, string strName, Vector3 pos, Quaternion rot)
        {
            GameObject clone = GameObject.Instantiate(Resources.Load(strPath), pos, rot) as GameObject;
            clone.name = strName;

            return clone;
        }

        /// <summary>
        /// Null when nothing is found at strPath or the asset is not an AudioClip.
        /// </summary>
        public static AudioClip loadSndToAudioClip( string strPath )
        {
            return Resources.Load( strPath ) as AudioClip;
        }

        /// <summary>
        /// One StringBuilder shared by all callers; any text left in it carries over to the next
        /// user.
        /// </summary>
        public static StringBuilder sb = new StringBuilder();
    }
}
