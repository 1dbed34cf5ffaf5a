/*
 * Fader group whose alpha LoadingScreen tweens, plus the loader object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI.Loading
{
    public class LoadingScreenInformer : MonoBehaviour
    {
        public CanvasGroup Fader;
        public GameObject Loader; 
    }
}
