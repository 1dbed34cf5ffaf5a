using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Sharing
{
    /// <summary>
    /// The picture to share: made from its view on first use and kept; shown only while it is
    /// captured.
    /// </summary>
    public class PostingTexture : MonoBehaviour
    {
        private static PostingTexture _instance;

        public Text Text;
        public Image Image;

        public static PostingTexture Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Instantiate(Resources.Load<GameObject>("GUI/Other/PostingTexture")).GetComponent<PostingTexture>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// sharingText holds {0} for the score.
        /// </summary>
        public void Setup(int score, string sharingText, Sprite image)
        {
            Text.text = string.Format(sharingText, score);
            Image.sprite = image;
        }

        /// <summary>
        /// Captures the screen with the picture shown to share.png in persistentDataPath, then
        /// calls back with its full path.
        /// </summary>
        public IEnumerator TakeScreenShot(Action<string> onSavedFullPath)
        {
            gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();

            var texture = new Texture2D(Screen.width, Screen.height);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();
            var fullPath = Path.Combine(Application.persistentDataPath, "share.png");
            File.WriteAllBytes(fullPath, texture.EncodeToPNG());

            gameObject.SetActive(false);
            onSavedFullPath(fullPath);
        }
    }
}
