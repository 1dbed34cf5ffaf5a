using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Helpers.Modules
{
    /// <summary>
    /// Creates the modules held by a type's static properties in declaration order, each one after
    /// the previous is initialized.
    /// </summary>
    public static class ModuleInitializator
    {
        public static Transform Parent { get; set; }

        private static PropertyInfo[] GetProperties(Type holder)
        {
            return holder.GetProperties(BindingFlags.Public | BindingFlags.Static);
        }

        public static void InitializeServices(Type holder, MonoBehaviour owner)
        {
            owner.StartCoroutine(Initialize(holder));
        }

        private static IEnumerator Initialize(Type holder)
        {
            foreach (var property in GetProperties(holder))
            {
                var module = Create(property.PropertyType);
                // Set before Initialize, so the module can already be reached through the holder.
                property.SetValue(null, module);
                module.Initialize();
                while (!module.IsInitialized)
                {
                    yield return null;
                }
            }
        }

        private static IModule Create(Type type)
        {
            var attribute = (ModuleAttribute)Attribute.GetCustomAttribute(type, typeof(ModuleAttribute));
            if (attribute != null)
            {
                return (IModule)Object.Instantiate(Resources.Load<GameObject>(attribute.PrefabPath), Parent).GetComponent(type);
            }
            if (typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                var gameObject = new GameObject(type.Name);
                gameObject.transform.SetParent(Parent, false);
                return (IModule)gameObject.AddComponent(type);
            }
            return (IModule)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Disposes in reverse order; a module never created is skipped.
        /// </summary>
        public static void DisposeServices(Type holder)
        {
            foreach (var property in GetProperties(holder).Reverse())
            {
                var module = (IModule)property.GetValue(null);
                if (module != null)
                {
                    module.Dispose();
                }
                property.SetValue(null, null);
            }
        }
    }
}
