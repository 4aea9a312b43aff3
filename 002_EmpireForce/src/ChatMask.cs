/*
 * Works as a loading overlay. Show activates it and reveals the graphics only after m_Delay
 * seconds, so brief waits show nothing but the object itself. Hide turns everything off and stops
 * any pending reveal. While active, the loading sign turns 30 degrees every tenth of a second of
 * real time.
 */
using UnityEngine;
using System.Collections;

public class ChatMask : MonoBehaviour
{
    public GameObject[] m_Graphics;
    public Transform m_LoadingSign;

    float mTime;
    public float m_Delay = 1.5f;

    void Awake()
    {

    }

    public void Show(string msg = null)
    {
        // Showing an overlay that is already visible does nothing, which avoids starting a second
        // reveal coroutine.
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
            StartCoroutine(ShowGraphics());
        }
    }

    IEnumerator ShowGraphics()
    {
        yield return new WaitForSeconds(m_Delay);
        foreach (GameObject go in m_Graphics)
        {
            go.SetActive(true);
        }
    }

    public void Hide()
    {
        if (gameObject.activeSelf == true)
        {
            foreach (GameObject go in m_Graphics)
            {
                go.SetActive(false);
            }
            gameObject.SetActive(false);
            StopAllCoroutines();
        }
    }

    public bool IsActive
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    void Update()
    {
        // Real time is used, so the spin keeps going even when the game's time scale is paused.
        float nowTime = Time.realtimeSinceStartup;
        if (nowTime - mTime > 0.1f)
        {
            m_LoadingSign.Rotate(0f, 0f, -30f);
            mTime = nowTime;
        }
    }
}
