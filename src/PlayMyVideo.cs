/*
 * Shows a video clip on a RawImage under the player's object, with a caption, and hides that
 * object once playback ends or the user presses Escape or Jump. GetLegend only stores the caption,
 * so it must be called before Play for the text to appear. The videoPlaying flag is shared by
 * Play, the StopVideo coroutine and Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;

public class PlayMyVideo : MonoBehaviour
{
    string text = "";
    public VideoPlayer vidPlayer;
    RenderTexture renderTexture;
    bool videoPlaying;
    TextMeshProUGUI legend;

    public void GetLegend(string legend)
    {
        this.text = legend;
    }

    public void Play(VideoClip clip)
    {
        vidPlayer.gameObject.SetActive(true);

        if (renderTexture == null)
        {
            // The render texture is created once, at 800x480 with a 24-bit depth buffer, and
            // reused on every later Play.
            renderTexture = new RenderTexture(800, 480, 24);
        }

        RawImage image = vidPlayer.gameObject.GetComponentInChildren<RawImage>();
        legend = vidPlayer.gameObject.GetComponentInChildren<TextMeshProUGUI>();

        image.texture = renderTexture;
        legend.text = text;

        vidPlayer.renderMode = VideoRenderMode.RenderTexture;
        vidPlayer.targetTexture = renderTexture;
        vidPlayer.clip = clip;

        vidPlayer.Play();

        videoPlaying = true;

        StartCoroutine(StopVideo());
    }

    IEnumerator StopVideo()
    {
        if (videoPlaying)
        {
            // Waiting a second lets the player start before isPlaying is polled, so the loop does
            // not end at once.
            yield return new WaitForSeconds(1f);

            while (vidPlayer.isPlaying)
            {
                yield return null;
            }
        }
        // If Play runs during the half-second pause below, it sets the flag true again and the
        // object stays active.
        videoPlaying = false;

        yield return new WaitForSeconds(0.5f);
        if (!videoPlaying) // unless another clip has started meanwhile
        {
            vidPlayer.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (videoPlaying)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Jump"))
            {
                vidPlayer.Stop();
                vidPlayer.gameObject.SetActive(false);
            }
        }
    }
}
