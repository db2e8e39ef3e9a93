/*
 * Shakes a camera vertically for a short time when isNeedShake is set, then puts it back. OnEnable
 * records the resting local position. Update jitters the camera around that position while the
 * shake timer counts down, then restores it and rearms the timer when time runs out.
 */
using UnityEngine;

public class ShakeCam : MonoBehaviour {

    public Transform camTransform;


    public float shake = 0.9f;
    public float shakeAmount = 0.3f;
    public float decreaseFactor = 0.1f;

    Vector3 originalPos;
    public bool isNeedShake;
    private static ShakeCam mine = null;
    void OnEnable()
    {
        // Read only here, so a camera moved later without being re-enabled still returns to the
        // old position after a shake.
        originalPos = camTransform.localPosition;
    }

    public static ShakeCam Instance
    {
        get
        {
            if (mine == null)
            {
                GameObject go = null;
                if ((go = mLib.Lib.getRootObj("ShakeCam")) == null)
                {
                    go = new GameObject("ShakeCam");
                    mine = go.AddComponent<ShakeCam>();
                }
                else
                {
                    mine = go.GetComponent<ShakeCam>();
                }
            }
            return mine;
        }
    }

    private void Awake()
    {
        if (mine != null && mine != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            mine = this;
        }

        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

	
  

    void Update()
    {

        if (shake > 0 && isNeedShake)
        {
            // Only y moves: insideUnitSphere.y lies within -1 to 1, so with shakeAmount 0.3 the
            // offset stays within ±0.3. The timer counts down in seconds, so from 0.9 at 60 fps it
            // lasts about 54 frames.
            camTransform.localPosition = new Vector3(originalPos.x, originalPos.y +
                                                Random.insideUnitSphere.y * shakeAmount,
                                                originalPos.z);

            //shake 를 빼줌으로써 다시 원위치 로  
            shake -= Time.deltaTime;
        }
        else if (isNeedShake)
        {
            // Reset to 0.9 whatever the Inspector value was, ready for the next shake.
            shake = 0.9f;
            isNeedShake = false;
            camTransform.localPosition = originalPos;
        }
    }


}
