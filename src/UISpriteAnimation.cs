/*
 * Plays a frame-by-frame sprite animation on a UI Image each time the object is enabled, then
 * deactivates the object. When no sprites are assigned, Awake loads them from Resources instead.
 * Each coroutine step waits m_Speed seconds, shows the next sprite and starts a fresh coroutine
 * for the following frame, until the index passes the last sprite.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    public Image m_Image;
    public Sprite[] m_SpriteArray;
    public float m_Speed = 0.02f;
    int m_IndexSprite = 0;
    Coroutine m_CoroutineAnim;
    bool IsDone;

    public void Awake()
    {
        // Only an empty Inspector array triggers the Resources load, so sprites assigned in the
        // Inspector take precedence.
        if (m_SpriteArray.Length == 0)
        {
            print("Loading sprites from resources...");
            Sprite[] files;
            files = Resources.LoadAll<Sprite>("Avatar/Lvl1Intro1/images");
            print("Files length:" + files.Length);

            m_SpriteArray = new Sprite[files.Length];
            for (int i = 0; i < files.Length; i++)
            {
                m_SpriteArray[i] = files[i];
            }
        } 
    }
    public void OnEnable()
    {
        print("OnEnable playing animation..");
        Func_PlayUIAnim();
    }
    IEnumerator Func_PlayAnimUI()
    {
        yield return new WaitForSeconds(m_Speed);

        // Reaching the end resets the index to 0, so the next enable replays from the first frame,
        // and then hides the object.
        if (m_IndexSprite >= m_SpriteArray.Length)
        {
            m_IndexSprite = 0;
            Func_StopUIAnim();
        }
        else
        {
            m_Image.sprite = m_SpriteArray[m_IndexSprite];
            m_IndexSprite++;
            if (!IsDone)
            {
                m_CoroutineAnim = StartCoroutine(Func_PlayAnimUI());
            }
        }
    }
    public void Func_PlayUIAnim()
    {
        IsDone = false;
        StartCoroutine(Func_PlayAnimUI());
    }
    public void Func_StopUIAnim()
    {
        IsDone = true;
        StopCoroutine(Func_PlayAnimUI());
        gameObject.SetActive(false);
    }
}
