/*
 * Loads the saved settings and global data, then loads the game's JSON tables one per frame,
 * reporting the share done. Initialize starts the table loading through the coroutine runner, so
 * that runner must already exist. IsInitialized turns true only after the last table, and late
 * progress subscribers rely on that flag. The saved data is written whenever the application loses
 * focus, and once more on Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataProvider.Entries;
using DataProvider.Game;
using DataProvider.Save;
using GameDevWare.Serialization;
using Helpers.Extension;
using Helpers.Modules;
using UnityEngine;

namespace DataProvider
{
    /// <summary>
    /// Loads the saved data and the game data, reporting progress, and saves on focus loss and quit.
    /// </summary>
    public class DataProvider : IModule
    {
        /// <summary>
        /// Backing delegate for OnDataLoading; the custom accessors wrap it so a subscriber can be
        /// told at once when loading is already over.
        /// </summary>
        private static Action<float> _onDataLoading;

        /// <summary>
        /// Loading progress from 0 to 1; a subscriber added after loading gets 1 at once.
        /// </summary>
        public static event Action<float> OnDataLoading
        {
            add
            {
                _onDataLoading += value;
                if (_.DataProvider != null && _.DataProvider.IsInitialized)
                {
                    value(1);
                }
            }
            remove
            {
                _onDataLoading -= value;
            }
        }

        public static event Action OnDataLoadingComplete;

        public bool IsInitialized { get; set; }

        public Settings Settings { get; private set; }
        public GlobalData GlobalData { get; private set; }
        public DataRaw DataRaw { get; private set; }

        public Dictionary<int, ScenarioEntry> ScenarioEntries { get; private set; }
        public Dictionary<int, TaskEntry> TaskEntries { get; private set; }
        public Dictionary<int, BranchEntry> BranchEntries { get; private set; }
        public Dictionary<int, BuildingEntry> BuildingEntries { get; private set; }
        public Dictionary<int, NationEntry> NationEntries { get; private set; }
        public Dictionary<int, QuestionEntry> QuestionEntries { get; private set; }
        public Dictionary<int, GameEventEntry> GameEventEntries { get; private set; }

        public void Initialize()
        {
            // Both save objects load synchronously before any table, so they are usable as soon as
            // Initialize returns.
            Settings = SaveController.Load<Settings>();
            GlobalData = SaveController.Load<GlobalData>();
            DataRaw = Resources.Load<DataRaw>("Data/DataRaw");
            // Dispose removes this handler, so each Initialize must be paired with one Dispose.
            ApplicationManagerComponent.OnApplicationFocusLost += Save;
            // The tables load over the following frames; until OnDataLoadingComplete fires, the
            // entry dictionaries are null.
            _.CoroutineManager.StartCoroutine(LoadEntries());
        }

        private IEnumerator LoadEntries()
        {
            // Each loader fills one dictionary; their order fixes the order of the progress steps.
            var loaders = new Action[]
            {
                () => ScenarioEntries = Load<ScenarioEntry>("Scenarios"),
                () => TaskEntries = Load<TaskEntry>("Tasks"),
                () => BranchEntries = Load<BranchEntry>("Branches"),
                () => BuildingEntries = Load<BuildingEntry>("Buildings"),
                () => NationEntries = Load<NationEntry>("Nations"),
                () => QuestionEntries = Load<QuestionEntry>("Questions"),
                () => GameEventEntries = Load<GameEventEntry>("GameEvents")
            };
            for (var i = 0; i < loaders.Length; i++)
            {
                loaders[i]();
                // With seven loaders, progress after the third is 3/7, about 0.43, and the last
                // step gives exactly 1.
                _onDataLoading.SafeInvoke((i + 1f) / loaders.Length);
                // Waiting a frame after each table lets the progress be shown between loads.
                yield return null;
            }
            // The completion event fires before IsInitialized is set, so a handler that subscribes
            // to OnDataLoading right then is not called with 1.
            OnDataLoadingComplete.SafeInvoke();
            IsInitialized = true;
        }

        /// <summary>
        /// A missing file gives no entries.
        /// </summary>
        private static Dictionary<int, T> Load<T>(string fileName) where T : BaseEntry
        {
            var asset = Resources.Load<TextAsset>("Data/" + fileName);
            // ToDictionary throws when two entries share an Id, so every Id in a file must be
            // unique.
            return asset == null
                ? new Dictionary<int, T>()
                : Json.Deserialize<List<T>>(asset.text).ToDictionary(e => e.Id);
        }

        private void Save()
        {
            GlobalData.PrefSave();
            Settings.PrefSave();
        }

        public void Dispose()
        {
            ApplicationManagerComponent.OnApplicationFocusLost -= Save;
            // Unsubscribing first and then saving writes the data exactly once on shutdown.
            Save();
            IsInitialized = false;
        }
    }
}
