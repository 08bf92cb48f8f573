// Stand-in for the UniGif plug-in's player component (UniGifPlayer): decodes a GIF's frames with
// StbImageSharp into Texture2Ds and shows them on rawImage one after another with their delays.
// Stand-in only: frames (the decoded frames).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using UnityEngine;
using UnityEngine.UI;

public class UniGifPlayer : MonoBehaviour {
    public RawImage rawImage;
    // Decode one texture per engine frame instead of all at once.
    public bool useCoroutineGetTexture;
    public List<Texture2D> frames = new List<Texture2D>();

    public IEnumerator SetGifFromUrlCoroutine(string url, bool autoPlay = true) {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null) {
            Debug.LogError("UniGifPlayer: " + www.error);
            yield break;
        }
        yield return SetGifBytesCoroutine(www.bytes, autoPlay);
    }

    // Shows the first frame once decoded; with autoPlay it then loops over the frames for as long as
    // this player and its image live (the playing runs inside this coroutine).
    public IEnumerator SetGifBytesCoroutine(byte[] bytes, bool autoPlay = true) {
        frames.Clear();
        List<float> delays = new List<float>();
        foreach (AnimatedFrameResult f in ImageResult.AnimatedGifFramesFromStream(new MemoryStream(bytes), ColorComponents.RedGreenBlueAlpha)) {
            frames.Add(ToTexture(f));
            delays.Add(f.DelayInMs / 1000f);
            if (useCoroutineGetTexture) {
                yield return null;
            }
        }
        if (frames.Count == 0 || rawImage == null) {
            yield break;
        }
        rawImage.texture = frames[0];
        if (!autoPlay || frames.Count < 2) {
            yield break;
        }
        for (int i = 0; this != null && rawImage != null; i = (i + 1) % frames.Count) {
            rawImage.texture = frames[i];
            yield return new WaitForSeconds(delays[i]);
        }
    }

    // stb gives rows top first; textures hold the bottom row first.
    static Texture2D ToTexture(ImageResult img) {
        int w = img.Width, h = img.Height;
        Color[] colors = new Color[w * h];
        for (int y = 0; y < h; y++) {
            for (int x = 0; x < w; x++) {
                int i = ((h - 1 - y) * w + x) * 4;
                colors[y * w + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
            }
        }
        Texture2D tex = new Texture2D(w, h);
        tex.SetPixels(colors);
        tex.Apply();
        return tex;
    }
}
