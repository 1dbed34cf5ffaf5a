/*
 * A data holder filled in the inspector for a map view: regions, arrow objects, layout element and
 * a default maximum zoom of 3.
 */
using Helpers.EditorHelper;
using UnityEngine;
using UnityEngine.UI;

namespace Behaviours.Map
{
    public class MapInformer : MonoBehaviour
    {
        public RegionInformer[] Regions;
        public Transform ArrowHolder;
        public EditorHelper.PairIntInt[] ArrowPoints;
        public Image[] ArrowImages;
        public LayoutElement LayoutElement;
        public int MaxZoom = 3;
    }
}
