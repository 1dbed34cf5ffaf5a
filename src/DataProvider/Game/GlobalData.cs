/*
 * Player-wide state that SaveController stores under the global_data key: the observable
 * HelpAdvice, tutorial, ad and first-start flags, two timestamps, and per-scenario completion and
 * player dictionaries.
 */
using System.Collections.Generic;
using Helpers;

namespace DataProvider.Game
{
    public class GlobalData : IPrefSave {
        public Observable<int> HelpAdvice = new Observable<int>();
        public bool IsTutorialShown;
        public bool IsAdRemoved;
        public bool IsNotFirstGameStart;
        public int PlayedTimestamp;
        public int LastSharingTimestamp;

        public Dictionary<int, Tuple<int, int>> CompletedScenarios = new Dictionary<int, Tuple<int, int>>();
        public Dictionary<int, int> ScenariosPlayedPlayers = new Dictionary<int, int>();
    }
}
