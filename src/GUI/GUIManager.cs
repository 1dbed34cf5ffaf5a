/*
 * Creates the GUI root and one empty container per layer, in layer order, and then builds the
 * three global screens. Each screen type's GUIComponent attribute gives its prefab path and its
 * layer. The prefab is placed under that layer's container, and the screen object is built around
 * it by reflection.
 */
using System;
using GUI.Base;
using GUI.Loading;
using GUI.Settings;
using Helpers.Modules;
using UnityEngine;

namespace GUI
{
    /// <summary>
    /// Builds screens from their prefabs into ordered layer containers, and holds the global screens.
    /// </summary>
    public class GUIManager : IModule
    {
        /// <summary>
        /// GUI layers, shared with GUIControllers and GUIOrder: a higher value draws over a lower one.
        /// </summary>
        public enum LayerOrder
        {
            BaseScreen = 1,
            GameTopInformerScreen = 2,
            PopUpScreen = 6,
            MessageBox = 7
        }

        /// <summary>
        /// Indexed by the layer number from each screen's attribute. Index 0 exists but holds no
        /// enum value.
        /// </summary>
        private Transform[] _layers;

        public bool IsInitialized { get; set; }

        public MessageBoxPanel MessageBoxPanel { get; private set; }
        public LoadingScreen LoadingScreen { get; private set; }
        public SettingsScreen SettingsScreen { get; private set; }

        public void Initialize()
        {
            var root = new GameObject("GUI").transform;
            root.SetParent(ModuleInitializator.Parent, false);
            // Later children draw over earlier ones.
            _layers = new Transform[(int)GUIControllers.LoadingScreen + 1];
            for (var i = 0; i < _layers.Length; i++)
            {
                _layers[i] = new GameObject("Layer" + i).transform;
                _layers[i].SetParent(root, false);
            }

            // Other screens can use the message box, so it is built first.
            MessageBoxPanel = InitializeComponent<MessageBoxPanel>();
            LoadingScreen = InitializeComponent<LoadingScreen>();
            SettingsScreen = InitializeComponent<SettingsScreen>();
            IsInitialized = true;
        }

        public T InitializeComponent<T>() where T : GUIComponentBase
        {
            // A screen type without the attribute gives null here, and the next line then throws.
            var attribute = (GUIComponentAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(GUIComponentAttribute));
            var view = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(attribute.PrefabPath), _layers[attribute.Layer]);
            view.name = typeof(T).Name;
            // Each screen type needs a public constructor that takes this manager and the created
            // view, in that order.
            return (T)Activator.CreateInstance(typeof(T), this, view);
        }

        public void DisposeScreen<T>(T screen) where T : GUIComponentBase
        {
            screen.Dispose();
        }

        public void Dispose()
        {
            IsInitialized = false;
        }
    }
}
