/*
 * Shows a message in a UI text and fades its alpha from 1 to 0 over a number of frames, then hides
 * it. Each new message takes a new id, so a fade requested for an older message is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fade : MonoBehaviour
{
    public UnityEngine.UI.Text m_Text;

    int frame;
    int fadeOutFrames;
    bool startFadeOut;
    public static Fade instance;

    int m_textId;

    private void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (startFadeOut)
        {
            if(frame < fadeOutFrames)
            {
                float lerp;

                lerp = (float)frame / fadeOutFrames;
                // For 180 fade frames, frame 90 gives alpha 0.5; the last frame drawn has alpha
                // 1/180 before the text is hidden.
                float alpha = Mathf.Lerp(1, 0, lerp);
                m_Text.color = new Color(m_Text.color.r, m_Text.color.g, m_Text.color.b, alpha);
                frame++;
                if (frame == fadeOutFrames)
                {
                    startFadeOut = false;
                    m_Text.gameObject.SetActive(false);
                }
            }
        }
    }

    public void setText(string text, int textId = 0)
    {
        m_textId = textId;
        m_Text.text = text;
        startFadeOut = false;
        m_Text.gameObject.SetActive(true);
        frame = 0;
        fadeOutFrames = 0;
        m_Text.color = new Color(m_Text.color.r, m_Text.color.g, m_Text.color.b, 1);
    }

    public void fadeOut(float fadeOutTime, int textId)
    {
        // A mismatched id means a newer message has replaced this one.
        if (m_textId == textId)
        {
            // Counts frames at an assumed 60 per second, so 3 seconds gives 180.
            fadeOutFrames = (int)(fadeOutTime * 60);
            startFadeOut = true;
        }
    }

    public void textFadeOut(string text, float fadeOutTime = 3)
    {
        m_textId++;
        setText(text, m_textId);
        fadeOut(fadeOutTime, m_textId);
    }

    public void textFadeOut(string text, float showTime, float fadeOutTime)
    {
        m_textId++;
        setText(text, m_textId);
        StartCoroutine(WaitForFadeOut(showTime, fadeOutTime, m_textId));
    }

    public IEnumerator WaitForFadeOut(float showTime, float fadeOutTime, int textId)
    {
        // The id passed in lets a message set during the wait cancel this fade.
        yield return new WaitForSeconds(showTime);
        fadeOut(fadeOutTime, textId);
    }
}
