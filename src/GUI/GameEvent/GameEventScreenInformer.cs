/*
 * Links the event screen to its conspiracy and base panels.
 */
using UnityEngine;

namespace GUI.GameEvent
{
    public class GameEventScreenInformer : MonoBehaviour
    {
        public ConspiracyInformer ConspiracyInformer;
        public BaseEventInformer BaseEventInformer;
    }
}
