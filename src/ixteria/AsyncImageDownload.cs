/*
 * Puts remote images into UI elements, caching each one under persistentDataPath/ImageCache by an
 * MD5 of its URL. SetAsyncImage fills a CircleImage: "male" and "female" use sprites loaded in
 * Awake, a cached file is read from disk, and anything else is downloaded, re-encoded to PNG and
 * saved. SetAsyncImageCommon fills a RawImage under listParent, keeps the downloaded bytes
 * unchanged and plays .gif files through UniGifPlayer. Both paths share dicUrl, which holds URLs
 * that are downloading so repeat requests are dropped; each download coroutine removes its entry
 * when it ends, whatever the result.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
namespace ixteria {
    public class AsyncImageDownload : MonoBehaviour {

        string path = string.Empty;
        public GameObject listParent;

        /// <summary>
        /// Keys are the URL's GetHashCode as text and values are the URL. A URL that is downloading
        /// through one public method blocks the same URL in the other.
        /// </summary>
        private Dictionary<string, string> dicUrl = new Dictionary<string, string>();
        // The GIF each player plays, so a new GIF for that image stops only its earlier one.
        private Dictionary<UniGifPlayer, Coroutine> gifCoroutines = new Dictionary<UniGifPlayer, Coroutine>();
        public Texture2D maskTexture;
        private Sprite spriteMale = null;
        private Sprite spriteFemale = null;


        void Awake()
        {
            // Every coroutine writes into this folder, so it has to exist before the first
            // download.
            if (!Directory.Exists(Application.persistentDataPath + "/ImageCache/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/ImageCache/");
            }
            // The two stock sprites are taken from prefabs at startup so that "male" and "female"
            // need no download.
            spriteMale = Resources.Load<GameObject>("prefabs/ResRef/role_008").GetComponent<SpriteRenderer>().sprite;
            spriteFemale = Resources.Load<GameObject>("prefabs/ResRef/role_009").GetComponent<SpriteRenderer>().sprite;
        }

        public void SetAsyncImage(string url, string name, bool isFromParent = false)
        {
            CircleImage icon = GetIcon(name, isFromParent);
            // The target is resolved first, so an unknown name skips both download and disk read.
            if (icon == null || url == string.Empty)
            {
                return;
            }

            if (url.Equals("male") || url.Equals("female"))
            {
                if (url.Equals("male") && spriteMale != null)
                {
                    icon.sprite = spriteMale;
                }
                else if (url.Equals("female") && spriteFemale != null)
                {
                    icon.sprite = spriteFemale;
                }
                return;
            }

            if (!System.IO.File.Exists(getFileName(url)))
            {
                // Dropped while the same URL downloads, or while this object is inactive and no
                // coroutine can start. When that download finishes, only the icon named in the
                // first request is set.
                if (dicUrl.ContainsKey(url.GetHashCode().ToString()) || !gameObject.activeInHierarchy)
                {
                    return;
                }
                dicUrl.Add(url.GetHashCode().ToString(), url);

                StartCoroutine(DownloadImage(url, name, isFromParent));
            }
            else
            {
                // Loading from disk starts only if this object is active itself; nothing is queued
                // for later.
                if (gameObject.activeSelf)
                {
                    StartCoroutine(LoadLocalImage(url, name, isFromParent));
                }
            }
        }

        public void SetAsyncImageCommon(string url, string imageName)
        {
            RawImage icon = listParent.transform.FindChild(imageName).GetComponent<RawImage>();
            if (!System.IO.File.Exists(getFileName(url)))
            {
                if (dicUrl.ContainsKey(url.GetHashCode().ToString()))
                {
                    return;
                }
                dicUrl.Add(url.GetHashCode().ToString(), url);
                // These coroutines run on the network manager rather than on this component, and
                // this path has no active-object check.
                LuaFramework.LuaHelper.GetNetManager().StartCoroutine(LoadOnlineImage_Coroutine(url, icon));
            }
            else
            {
                {
                    LuaFramework.LuaHelper.GetNetManager().StartCoroutine(LoadLocalImage_Coroutine(url, icon));
                }
            }
        }



        private CircleImage GetIcon(string name, bool isFromParent)
        {
            Transform setTrans = null;
            if (isFromParent)
            {
                // The name is searched across the whole scene, and the CircleImage sits on the
                // found object itself.
                if (GameObject.Find(name) == null)
                {
                    return null;
                }
                setTrans = GameObject.Find(name).transform;
            }
            else
            {
                // Here name is a child of listParent, and the image sits on that child's
                // "icon_url" child.
                setTrans = listParent.transform.FindChild(name);
            }

            CircleImage icon = null;
            if (setTrans != null)
            {
                if (isFromParent)
                {
                    icon = setTrans.GetComponent<CircleImage>();
                }
                else
                {
                    icon = setTrans.FindChild("icon_url").GetComponent<CircleImage>();
                }
            }
            return icon;
        }

        IEnumerator DownloadImage(string url, string name, bool isFromParent)
        {
            WWW www = new WWW(url);
            yield return www;


            if (www.isDone && www.error == null)
            {
                try
                {
                    Texture2D image = www.texture;
                    // A failed decode can yield a texture with a zero side, and such an image is
                    // neither saved nor shown.
                    if (image.width == 0 || image.height == 0)
                    {
                        Debug.LogError("图片有问题  不做保存");
                    }
                    else
                    {
                        // Whatever format arrived, it is re-encoded so the cached file matches the
                        // .png name that getFileName gives non-gif URLs.
                        byte[] pngData = image.EncodeToPNG();
                        System.IO.File.WriteAllBytes(getFileName(url), pngData);
                        // The icon is looked up again because its object may have been removed
                        // while the download ran.
                        CircleImage icon = GetIcon(name, isFromParent);
                        if (icon != null)
                        {
                            // A zero pivot anchors the sprite at its bottom-left corner.
                            icon.sprite = Sprite.Create(image, new Rect(0.0f, 0.0f, image.width, image.height), Vector2.zero);
                        }
                        else
                        {
                            Debug.Log("OBJ  已回收");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(" 捕获异常:" + ex.ToString());
                }
            }
            else
            {
                Debug.LogError(www.error);
            }

            // This runs after errors too, so a failed URL can be requested again.
            dicUrl.Remove(url.GetHashCode().ToString());
        }

        IEnumerator LoadLocalImage(string url, string name, bool isFromParent)
        {
            // The cached file is read back through WWW with a file URL, so disk and network loads
            // share one code path.
            string filePath = "file:///" + getFileName(url);
            WWW www = new WWW(filePath);
            yield return www;
            Texture2D image = www.texture;
            CircleImage icon = GetIcon(name, isFromParent);
            if (icon != null)
            {
                icon.sprite = Sprite.Create(image, new Rect(0.0f, 0.0f, image.width, image.height), Vector2.zero);
            }
            else
            {
                Debug.Log("OBJ  已回收");
            }
        }

        /// <summary>
        /// The existence check and the writers both use this path: ImageCache/&lt;MD5 of the url in
        /// hex&gt; plus ".gif" for .gif URLs, else ".png".
        /// </summary>
        public String getFileName(String url)
        {
            if (path == string.Empty)
            {
                path = Application.persistentDataPath + "/ImageCache/";
            }

            String fileName;
            String name = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(url)));
            if (url.EndsWith(".gif"))
            {
                fileName = path + name + ".gif";
            }
            else
            {
                fileName = path + name + ".png";
            }

            return fileName;
        }

        IEnumerator LoadOnlineImage_Coroutine(string url, RawImage targetImage)
        {
            WWW www = new WWW(url);
            yield return www;
            if (www.isDone && www.error == null)
            {
                try
                {
                    // Raw bytes are saved without re-encoding, so a GIF keeps its frames in the
                    // cache.
                    byte[] data = www.bytes;
                    System.IO.File.WriteAllBytes(getFileName(url), data);
                    if (url.EndsWith(".gif"))
                    {
                        UniGifPlayer gifPlayer = GetUniGifPlayer(targetImage);
                        if (gifPlayer != null)
                        {
                            // Any GIF already playing on this image is stopped before this one
                            // starts from the downloaded bytes.
                            PlayGif(gifPlayer, gifPlayer.SetGifBytesCoroutine(data, true));
                        }
                    }
                    else
                    {
                        Texture2D texture = www.texture;
                        targetImage.texture = texture;
                        SetImageSize(targetImage, texture);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(" download file error" + ex.ToString());
                }
            }
            else
            {
                Debug.LogError(www.error);
            }
            dicUrl.Remove(url.GetHashCode().ToString());
        }

        IEnumerator LoadLocalImage_Coroutine(string url, RawImage targetImage)
        {
            if (targetImage == null)
            {
                yield break;
            }
            string filePath = "file:///" + getFileName(url);
            if (url.EndsWith(".gif"))
            {
                UniGifPlayer gifPlayer = GetUniGifPlayer(targetImage);
                if (gifPlayer != null)
                {
                    // The GIF player reads the cached file itself, so no WWW request is made here.
                    PlayGif(gifPlayer, gifPlayer.SetGifFromUrlCoroutine(filePath, true));
                }
            }
            else
            {
                WWW www = new WWW(filePath);
                yield return www;
                Texture2D texture = www.texture;
                targetImage.texture = texture;
                SetImageSize(targetImage, texture);
            }

            // In the GIF branch this runs right after playback starts, before any frame is set.
            targetImage.SetNativeSize();
        }

        // Stops this image's earlier GIF playback before its new GIF starts on the network manager.
        void PlayGif(UniGifPlayer gifPlayer, IEnumerator gif)
        {
            if (gifCoroutines.ContainsKey(gifPlayer))
                LuaFramework.LuaHelper.GetNetManager().StopCoroutine(gifCoroutines[gifPlayer]);
            gifCoroutines[gifPlayer] = LuaFramework.LuaHelper.GetNetManager().StartCoroutine(gif);
        }

        UniGifPlayer GetUniGifPlayer(RawImage targetImage)
        {
            if (targetImage == null)
            {
                return null;
            }

            // The player is reused if present, and its image binding is reset on every call.
            UniGifPlayer gifPlayer = targetImage.gameObject.GetComponent<UniGifPlayer>();
            if (gifPlayer == null)
            {
                gifPlayer = targetImage.gameObject.AddComponent<UniGifPlayer>();
            }
            gifPlayer.rawImage = targetImage;
            gifPlayer.useCoroutineGetTexture = true;

            return gifPlayer;
        }

        void SetImageSize(RawImage targetImage, Texture texture)
        {
            // Example: a 128x64 texture on a 100x100 image sets the rect to 128x64, and also any
            // LayoutElement's preferred size, so a layout group keeps that size.
            if (targetImage.rectTransform.sizeDelta.x != texture.width || targetImage.rectTransform.sizeDelta.y != texture.height)
            {
                targetImage.rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
                LayoutElement layout = targetImage.gameObject.GetComponent<LayoutElement>();
                if (layout != null)
                {
                    layout.preferredWidth = texture.width;
                    layout.preferredHeight = texture.height;
                }
            }
        }
    }
}
