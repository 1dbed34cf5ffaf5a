/*
 * Stores game state as JSON strings in PlayerPrefs, one key per registered type, with type
 * information left out of the output. Save and the generic Load find that key in the SavePrefs
 * table. A saved session is also marked by a separate save_id entry that holds its scenario id. To
 * resume, Load(Session, Action) finds the scenario through that id and initializes the target
 * session from it. It then copies the loaded session's state into the target, along with each
 * region, branch, building, event and nation, before running the callback.
 */
using System;
using System.Collections.Generic;
using DataProvider.Game;
using Game.Session;
using GameDevWare.Serialization;
using UnityEngine;

namespace DataProvider.Save
{
    public static class SaveController
    {
        /// <summary>
        /// Maps each type to its PlayerPrefs key. Save looks up the object's runtime type and Load
        /// looks up the type argument, so only exactly registered types are found, not their
        /// subclasses.
        /// </summary>
        private static readonly Dictionary<Type, string> SavePrefs;

        static SaveController()
        {
            SavePrefs = new Dictionary<Type, string>
            {
                {  typeof(Session),    "save"           },
                {  typeof(GlobalData), "global_data"    },
                {  typeof(Settings),   "settings"       },
                {  typeof(Statistic),  "statistic"      }
            };
        }

        private const string SaveIdKey = "save_id";
        private const SerializationOptions SerializationOptions = GameDevWare.Serialization.SerializationOptions.SuppressTypeInformation;

        public static bool TryGetSavedScenario(out Entries.ScenarioEntry scenarioEntry)
        {
            // -1 is returned when no save_id is stored. A stored id that is no longer in
            // ScenarioEntries also yields false.
            var savedScenarioId = PlayerPrefs.GetInt(SaveIdKey, -1);
            
            if (savedScenarioId != -1)
            {
                return _.DataProvider.ScenarioEntries.TryGetValue(savedScenarioId, out scenarioEntry);
            }
            else
            {
                scenarioEntry = null;
                return false;
            }
        }

        public static void SaveSession(Session targetSession)
        {
            Save(targetSession);
            // The id is written after the session JSON, so TryGetSavedScenario only reports a save
            // once the JSON has been stored.
            PlayerPrefs.SetInt(SaveIdKey, targetSession.Scenario.Id);
        }

        public static void RemoveSavedSession()
        {
            // Both keys are removed, so TryGetSavedScenario returns false afterwards.
            PlayerPrefs.DeleteKey(SavePrefs[typeof(Session)]);
            PlayerPrefs.DeleteKey(SaveIdKey);
        }
        

        public static void Save<T>(T target) where T : class
        {
            // A null target writes nothing and leaves any earlier save in place.
            if (target == null)
            {
                return;
            }

            
            string savePrefKey;
            
            // An unregistered type is logged and skipped, and nothing is written.
            if (!SavePrefs.TryGetValue(target.GetType(), out savePrefKey))
            {
                Debug.LogError($"[{nameof(SaveController)}] NO defined PrefKey for {target.GetType()}");
                return;
            }

            var json = Json.SerializeToString(target, SerializationOptions);

            Debug.Log($"[{nameof(SaveController)}] Save {target.GetType()} {json}");
            
            PlayerPrefs.SetString(savePrefKey, json);

        }

        public static T Load<T>() where T : class, new()
        {
            string savePrefKey;
           
            if (!SavePrefs.TryGetValue(typeof(T), out savePrefKey))
            {
                Debug.LogError($"[{nameof(SaveController)}] NO defined PrefKey for {typeof(T)}");
                return null;
            }

            // A missing key reads as empty, and Load then returns a fresh default instance. Null
            // comes back only for an unregistered type.
            var json = PlayerPrefs.GetString(savePrefKey, string.Empty);

            if (string.IsNullOrEmpty(json))
            {
                return new T();
            }

            Debug.Log($"[{nameof(SaveController)}] Load {typeof(T)} {json}");
            
            return Json.Deserialize<T>(json, SerializationOptions);
        }

        public static void Load(Session targetSession, Action callback)
        {
            // Without a saved scenario the method returns early, and the callback is never
            // invoked.
            if (!TryGetSavedScenario(out var scenario))
            {
                return;
            }
            
            // Initialize runs first so the target's collections hold entries for this scenario.
            // The loops below index them by saved key, so each saved key needs a matching entry
            // there.
            targetSession.Initialize(scenario);
            var session = Load<Session>();

            targetSession.Load(session);

            foreach (var data in session.Regions)
            {
                targetSession.Regions[data.Key].Load(data.Value);
            }
            
            foreach (var data in session.Branches)
            {
                targetSession.Branches[data.Key].Load(data.Value);
            }
            
            foreach (var data in session.Buildings)
            {
                targetSession.Buildings[data.Key].Load(data.Value);
            }

            foreach (var data in session.GameEvents)
            {
                targetSession.GameEvents[data.Key].Load(data.Value);
            }

            // Nations load last and receive the already loaded regions.
            foreach (var data in session.Nations)
            {
                targetSession.Nations[data.Key].Load(data.Value, targetSession.Regions);
            }
            
            callback.Invoke();
        }
    }
}
