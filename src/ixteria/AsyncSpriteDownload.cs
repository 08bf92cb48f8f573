/*
 * Shows remote pictures on scene SpriteRenderers found by object name, using the same ImageCache
 * folder and MD5-of-URL file names. A missing file is downloaded, re-encoded to PNG and saved. An
 * existing one is read back from disk. Either way the sprite gets a centred pivot, and the object
 * is rescaled so every picture shows at one fixed size. dicUrl holds URLs being downloaded so that
 * repeat requests are dropped until the coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;

namespace ixteria
{
    public class AsyncSpriteDownload : MonoBehaviour
    {
        string path = string.Empty;

        private Dictionary<string, string> dicUrl = new Dictionary<string, string>();

        void Awake()
        {
            if (!Directory.Exists(Application.persistentDataPath + "/ImageCache/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/ImageCache/");
            }
        }

        void Start()
        {
        }


        public void SetAsyncImage(string url, string name)
        {
            SpriteRenderer icon = GetIcon(name);
            if (icon == null || url == string.Empty)
            {
                return;
            }

            // Every cached name ends in ".png", so a non-gif URL shares its file with
            // AsyncImageDownload.
            if (!System.IO.File.Exists(getFileName(url)))
            {
                // Also dropped while this object is inactive, as no coroutine can start then.
                if (dicUrl.ContainsKey(url.GetHashCode().ToString()) || !gameObject.activeInHierarchy)
                {
                    return;
                }
                dicUrl.Add(url.GetHashCode().ToString(), url);

                StartCoroutine(DownloadImage(url, name));
            }
            else
            {
                // Loading from disk is skipped, not deferred, while this object is inactive.
                if (gameObject.activeSelf)
                    StartCoroutine(LoadLocalImage(url, name));
            }
        }

        public SpriteRenderer GetIcon(string name)
        {
            // GameObject.Find searches the whole scene and finds active objects only.
            GameObject go = GameObject.Find(name);
            if (go != null)
            {
                return go.GetComponent<SpriteRenderer>();
            }
            return null;
        }

        IEnumerator DownloadImage(string url, string name)
        {
            WWW www = new WWW(url);
            yield return www;


            if (www.isDone && www.error == null)
            {
                try
                {
                    Texture2D image = www.texture;
                    if (image.width == 0 || image.height == 0)
                    {
                        Debug.LogError("图片有问题  不做保存");
                    }
                    else
                    {
                        byte[] pngData = image.EncodeToPNG();
                        System.IO.File.WriteAllBytes(getFileName(url), pngData);
                        SpriteRenderer icon = GetIcon(name);
                        if (icon != null)
                        {
                            // The pivot sits at the sprite's centre, so scaling in dealSpriteScale
                            // keeps the picture centred on the object.
                            icon.sprite = Sprite.Create(image, new Rect(0.0f, 0.0f, image.width, image.height), Vector2.one / 2f);
                            dealSpriteScale(name, image.width, image.height);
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

            // Errors also reach this line, so a failed URL can be retried.
            dicUrl.Remove(url.GetHashCode().ToString());
        }

        IEnumerator LoadLocalImage(string url, string name)
        {
            string filePath = "file:///" + getFileName(url);
            WWW www = new WWW(filePath);
            yield return www;
            Texture2D image = www.texture;
            SpriteRenderer icon = GetIcon(name);
            if (icon != null)
            {
                icon.sprite = Sprite.Create(image, new Rect(0.0f, 0.0f, image.width, image.height), Vector2.one / 2f);
                dealSpriteScale(name, image.width, image.height);
            }
            else
            {
                Debug.Log("OBJ  已回收");
            }
        }

        public void dealSpriteScale(String name, float w, float h)
        {
            GameObject target = GameObject.Find(name);
            if (target != null)
            {
                // Example: a 176x44 picture gets scale (0.5, 2). At Sprite.Create's default 100
                // pixels per unit that is 1.76 x 0.44 units, shown as 0.88 x 0.88. Every picture
                // ends up that size, whatever its aspect ratio.
                float scaleX = 88.0f / w;
                float scaleY = 88.0f / h;
                target.transform.localScale = new Vector3(scaleX, scaleY, 1);
            }
        }

        public String getFileName(String url)
        {
            if (path == string.Empty)
            {
                path = Application.persistentDataPath + "/ImageCache/";
            }

            // Gif URLs also get ".png" here, while AsyncImageDownload names them ".gif".
            String fileName = path + Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(url))) + ".png";

            return fileName;
        }
    }

}
