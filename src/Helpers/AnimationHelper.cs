/*
 * Component that passes an animation's end on to OnAnimationEnd.
 */
using Helpers.Extension;
using UnityEngine;
using UnityEngine.Events;

namespace Helpers
{
    public class AnimationHelper : MonoBehaviour
    {
        public Animator Animator;

        public System.Action OnAnimationEnd;

        private void Awake()
        {
            // Falls back to the Animator on the same object when none is assigned.
            if (Animator == null)
                Animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Unity animation events can invoke a method like this by name.
        /// </summary>
        private void AnimationEnd()
        {
            OnAnimationEnd.SafeInvoke();
        }
    }
}
