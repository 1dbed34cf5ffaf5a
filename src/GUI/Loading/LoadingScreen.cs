/*
 * Fades a full-screen fader in before loading and out after it, with IsLoading ignoring double
 * starts and finishes. StartLoading turns the screen on and fades the alpha up to opaque in 0.25
 * s, then calls back. FinishLoading fades it back, hides the screen, then calls back.
 */
using System;
using System.Collections;
using GUI.Base;
using Helpers;
using Helpers.Extension;
using UnityEngine;
using DG.Tweening;

namespace GUI.Loading
{
    [GUIComponent((int)GUIControllers.LoadingScreen, "GUI/LoadingScreen")]
    public class LoadingScreen: GUIComponent<LoadingScreenInformer>
    {
        /// <summary>
        /// Never assigned, so it stays at the float default of 0, fully transparent.
        /// </summary>
        private readonly float _transparentAlpha;
        private readonly float _opaqueAlpha = 1f;
        private const float FadeTime = .25f;
       
        public LoadingScreen(GUIManager guiManager, GameObject view) : base(guiManager, view)
        {
            IsLoading = false;
            Informer.Fader.alpha = _transparentAlpha;
            Informer.Loader.SetActive(false);
            SetActive(false);
        }

        private IEnumerator Wait(float sec, Action callback)
        {
            yield return new WaitForSeconds(sec);
            callback.Invoke();
        }

        public bool IsLoading { get; private set; }

        public void StartLoading(Action callback)
        {
            // A second start while loading skips the fade and calls back at once.
            if (IsLoading)
            {
                callback.SafeInvoke();
                return;
            }
            // A fade-out still running from FinishLoading ends first, so it cannot hide this load.
            Informer.Fader.DOKill(true);
            IsLoading = true;
            // Must follow the kill, because completing the old fade-out runs its handler, which
            // hides the screen.
            SetActive(true);
            Informer.Loader.SetActive(false);
            Informer.Fader.alpha = _transparentAlpha;
            Informer.Fader.DOFade(_opaqueAlpha, FadeTime).OnComplete(
                () => 
                {
                    callback.SafeInvoke();
                });
        }

        public void FinishLoading(Action callback)
        {
            if (!IsLoading)
            {
                callback.SafeInvoke();
                return;
            }
            // Cleared before the fade, so a StartLoading during the fade-out takes the new-load
            // path and kills this tween.
            IsLoading = false;
            Informer.Loader.SetActive(false);
            // Starts from opaque even if the fade-in was cut short.
            Informer.Fader.alpha = _opaqueAlpha;
            Informer.Fader.DOFade(_transparentAlpha, FadeTime).OnComplete(
                () =>
                {
                    SetActive(false);
                    callback.SafeInvoke();
                });
            
        }

        public override void OnDispose()
        {
            
        }
    }
}
