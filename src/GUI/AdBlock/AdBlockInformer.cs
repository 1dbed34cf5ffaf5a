/*
 * Holds references to a banner's name text and optional boostarter block for AdBlockController.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI.AdBlock 
{
    public class AdBlockInformer : MonoBehaviour
    {
        public Text Name;
        public GameObject BoostarterBlock;
    }
}
