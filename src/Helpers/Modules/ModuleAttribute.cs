using System;

namespace Helpers.Modules
{
    /// <summary>
    /// The module is instantiated from the prefab at PrefabPath.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ModuleAttribute : Attribute
    {
        public string PrefabPath { get; set; }
    }
}
