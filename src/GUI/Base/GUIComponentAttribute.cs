/*
 * Class attribute that gives a GUI component its layer and prefab path, as BranchScreen's
 * declaration uses it.
 */
using System;

namespace GUI.Base
{
    [AttributeUsage(AttributeTargets.Class)]public class GUIComponentAttribute : Attribute
    {
        public readonly int Layer;
        public readonly string PrefabPath;
        public GUIComponentAttribute(int layer, string prefabPath)
        {
            Layer = layer;
            PrefabPath = prefabPath;
        }
    }
}
