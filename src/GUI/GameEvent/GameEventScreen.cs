/*
 * Screen wrapper that hides the conspiracy panel when it is built and exposes the conspiracy and
 * base event panels from its informer, so other code can fill and show them.
 */
using GUI.Base;
using UnityEngine;

namespace GUI.GameEvent
{
    [GUIComponent((int)GUIControllers.GameEventScreen, "GUI/Game/GameEventScreen")]
    public class GameEventScreen : GUIComponent<GameEventScreenInformer>
    {

        public GameEventScreen(GUIManager guiManager, GameObject view) : base(guiManager, view)
        {
            ConspiracyInformer.gameObject.SetActive(false);
        }

        public ConspiracyInformer ConspiracyInformer
        {
            get { return Informer.ConspiracyInformer; }
        }

        public BaseEventInformer BaseEventInformer
        {
            get { return Informer.BaseEventInformer; }
        }

        public override void OnDispose()
        {

        }   

    }
}
