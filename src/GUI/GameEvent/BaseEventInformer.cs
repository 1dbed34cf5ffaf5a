/*
 * Unity component with no logic: public UI references and a wait time, set in the inspector.
 */
using Helpers.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GUI.GameEvent
{
    public class BaseEventInformer : MonoBehaviour
    {
        public Text Name;
        public Image Image;
        public Image Background;
        public UIBranchText TaskText;
        /// <summary>
        /// Unity serializes public fields, so a value saved in the inspector replaces this 1.5
        /// default.
        /// </summary>
        public float WaitTime = 1.5f;
    }
}
