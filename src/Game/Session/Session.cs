/*
 * Holds the state of one running game built from a scenario entry: money, turn count, branches,
 * buildings, events, nations, regions and questions, and raises events when these change.
 * Initialize must run first because it builds every collection; Load then copies saved scalar
 * values onto that fresh state and drops nations absent from the save. Player attacks wait in
 * DelayedAttacks and are resolved together by MakeAttacks, while nation attacks resolve at once;
 * both go through CompleteAttack, which records results and adjusts the carry-over win bonus. The
 * turn methods pass registered callbacks to InvokeAllByOne along with an action that raises
 * OnEndTurn or OnStartTurn.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using DataProvider.Entries;
using DataProvider.Save;
using Game.Controller.Map;
using Game.Logic;
using Helpers.EditorHelper;
using Helpers.Extension;
using UnityEngine;

namespace Game.Session
{
    using Helpers;
    public class Session
    {
        public Dictionary<int, Branch> Branches;
        public Dictionary<int, Building> Buildings;
        public Dictionary<int, GameEvent> GameEvents;
        public Dictionary<int, Nation> Nations;
        public Dictionary<int, RegionController> Regions;

        /// <summary>
        /// The player's carry-over bonus, in percentage points, added to the win rate of the next
        /// player attack; it grows after each failed attack and returns to 0 after a capture.
        /// </summary>
        public float DelayedPercentage;
        public int AdviceUsedTimes;
        public int SessionHelpAdvice;

        /// <summary>
        /// Maps turn index to branch id to the questions for that pair; excluded from serialization
        /// and rebuilt by Initialize from the scenario.
        /// </summary>
        [IgnoreDataMember]
        public Dictionary<int, Dictionary<int, List<Question>>> Questions;

        /// <summary>
        /// Callbacks that StartTurn passes to InvokeAllByOne; each takes an Action argument. Added
        /// and removed through SetupTurnCallback.
        /// </summary>
        private List<Action<Action>> _turnCallbackStart = new List<Action<Action>>();

        /// <summary>
        /// Like the start list, but used by EndTurn.
        /// </summary>
        private List<Action<Action>> _turnCallbackEnd = new List<Action<Action>>();

        /// <summary>
        /// Each entry is (attacking nation, target region, army). A null nation means the player.
        /// Only player attacks wait here, because nation attacks resolve immediately in
        /// RegisterAttack.
        /// </summary>
        [IgnoreDataMember]
        public readonly List<Tuple<Nation, RegionController, int>> DelayedAttacks = new List<Tuple<Nation, RegionController, int>>();

        /// <summary>
        /// Each entry is (attacker, owner of the region before the attack, region, captured), where
        /// a null attacker means the player. Filled by CompleteAttack and cleared at StartTurn.
        /// </summary>
        [IgnoreDataMember]
        public readonly List<Tuple<Nation, Nation, RegionController, bool>> CompletedAttacks = new List<Tuple<Nation, Nation, RegionController, bool>>();

        public int LastUsedBranchId = -1;

        [IgnoreDataMember]
        public ScenarioEntry Scenario { get; private set; }

        [IgnoreDataMember]
        public ReadOnlyCollection<TaskEntry> EndTurnTasks { get; private set; }

        public int Money { get; private set; }

        public int Turn { get; private set; }

        public event Action<int> OnMoneyUpdated;
        public event Action<Branch, int> OnBranchUpdated;
        public event Action<Building> OnBuildingUpgraded;
        public event Action OnEndTurn;
        public event Action OnStartTurn;
        public event Action OnAttackToRegionChanged;

        /// <summary>
        /// Resolves every queued player attack, then empties the queue and raises
        /// OnAttackToRegionChanged once for the whole batch.
        /// </summary>
        private void CompleteAttacks()
        {
            foreach (Tuple<Nation, RegionController, int> attack in DelayedAttacks)
            {
                CompleteAttack(attack);
            }

            DelayedAttacks.Clear();

            OnAttackToRegionChanged.SafeInvoke();
        }

        private void CompleteAttack(Tuple<Nation, RegionController, int> attack)
        {
            Nation nation = attack.Item1;
            RegionController target = attack.Item2;
            // The bonus belongs to whoever attacks: the nation's own value, or the session's value
            // for the player.
            float percentage = nation != null ? nation.DelayedPercentage : DelayedPercentage;
            // Example: army 50 against defence 150 with a bonus of 10 gives 50 / 200 * 100 + 10 =
            // 35.
            float winRate = CalculateWinRate(attack.Item3, target.TotalDefence, percentage);
            // The defender is read before TryAttack runs, so the record keeps the owner as it was
            // before the attack.
            Tuple<Nation, Nation, RegionController, bool> attackRecord = new Tuple<Nation, Nation, RegionController, bool>(nation, target.Owner, target, false);

            bool regionCaptured = target.TryAttack(nation, winRate);

            if (regionCaptured)
            {
                if (nation != null)
                    nation.DelayedPercentage = 0;
                else
                    DelayedPercentage = 0;
            }
            else
            {
                // A failed attack adds a third of the missing chance to the next one: a win rate
                // of 35 adds 65 / 3, about 21.7 points.
                float delayedAttackPercentage = (100f - winRate) / 3;

                if (nation != null)
                    nation.DelayedPercentage += delayedAttackPercentage;
                else
                    DelayedPercentage += delayedAttackPercentage;
            }

            attackRecord.Item4 = regionCaptured;
            CompletedAttacks.Add(attackRecord);

            // Only player attacks are reported to analytics.
            if (nation == null)
                _.AnalyticsController.PlayerAttackedRegion(target, attack.Item3, regionCaptured);
        }

        /// <summary>
        /// Builds the whole session from the scenario. ToDictionary throws on duplicate ids, and
        /// the First lookups throw if a branch or building id has no initial entry.
        /// </summary>
        public void Initialize(ScenarioEntry scenario)
        {
            Scenario = scenario;
            Money = Scenario.InitialMoney;
            SessionHelpAdvice = Scenario.FreeSessionHelpAdvice;
            Turn = 0;

            EndTurnTasks = Scenario.EndTurnTasks
                .Select(t => _.DataProvider.TaskEntries[t])
                .ToList()
                .AsReadOnly();
            Regions = Scenario.MapRegionEntries.ToDictionary(e => e.Id, e => new RegionController(e, Scenario.FortTaskPriceByLevel, Scenario.FortDefenceByLevel, Scenario.Color.Color));
            Branches = Scenario.BranchIds.ToDictionary(id => id, id => new Branch(_.DataProvider.BranchEntries[id], Scenario.InitialBranchAmounts.First(p => p.Item0 == id).Item1));
            Buildings = Scenario.BuildingIds.ToDictionary(id => id, id => new Building(_.DataProvider.BuildingEntries[id], Scenario.InitialBuildingLevels.First(p => p.Item0 == id).Item1));
            GameEvents = Scenario.GameEventIds.ToDictionary(id => id, id => new GameEvent(_.DataProvider.GameEventEntries[id]));
            // Nations are created after Regions because each nation receives the region
            // dictionary.
            Nations = Scenario.Nations.ToDictionary(h => h.NationId, h => new Nation(_.DataProvider.NationEntries[h.NationId], h, Regions));

            Questions = new Dictionary<int, Dictionary<int, List<Question>>>();

            // Questions are grouped by turn index and then by branch id, creating the inner
            // dictionary and list the first time a pair appears.
            foreach (int questionId in Scenario.QuestionIds.ParseInterval())
            {
                Question question = new Question(_.DataProvider.QuestionEntries[questionId]);
                int turnIndex = question.Entry.TurnIndex;
                int branchId = question.Entry.BranchId;

                if (!Questions.ContainsKey(turnIndex))
                    Questions.Add(turnIndex, new Dictionary<int, List<Question>>());

                Dictionary<int, List<Question>> turn = Questions[turnIndex];

                if (!turn.ContainsKey(branchId))
                    turn.Add(branchId, new List<Question>());

                turn[branchId].Add(question);
            }

            // A null owner stands for the player, so the listed starting regions become the
            // player's.
            foreach (int regionId in scenario.StartingRegions.ParseInterval())
                Regions[regionId].SetOwner(null, true);

            // Forces a garbage collection after the large setup allocations.
            GC.Collect();
        }

        /// <summary>
        /// Adds target to the turn-start list, or to the turn-end list when isTurnEnd is set; with
        /// subscribe false it removes the first matching entry instead.
        /// </summary>
        public void SetupTurnCallback(Action<Action> target, bool isTurnEnd = false, bool subscribe = true)
        {
            List<Action<Action>> list = isTurnEnd ? _turnCallbackEnd : _turnCallbackStart;

            if (subscribe)
                list.Add(target);
            else
                list.Remove(target);
        }

        /// <summary>
        /// Amount may be negative; the event receives the change, not the new total.
        /// </summary>
        public void IncreaseMoney(int amount)
        {
            Money += amount;
            OnMoneyUpdated.SafeInvoke(amount);
        }

        /// <summary>
        /// The event gets the change measured before and after IncreaseAmount, not the requested
        /// amount.
        /// </summary>
        public void IncreaseBranchLevel(int id, int amount)
        {
            Branch branch = Branches[id];
            int prevAmount = branch.Amount;
            branch.IncreaseAmount(amount);
            OnBranchUpdated.SafeInvoke(branch, branch.Amount - prevAmount);
        }

        /// <summary>
        /// Moves every branch toward 10 by adding 10 minus its current amount, so 7 gets +3 and 12
        /// gets -2; the event receives that computed difference.
        /// </summary>
        public void ResetBranchLevels(int amount)
        {
            foreach (Branch branch in Branches.Values)
            {
                int prevAmount = branch.Amount;
                int needAmount = 10 - prevAmount;
                branch.IncreaseAmount(needAmount);

                OnBranchUpdated.SafeInvoke(branch, needAmount);
            }
        }

        /// <summary>
        /// Raises OnBuildingUpgraded only when the building accepted the upgrade.
        /// </summary>
        public bool TryIncreaseBuildingLevel(int id)
        {
            Building building = Buildings[id];
            bool result = building.TryIncreaseLevel();

            if (result)
                OnBuildingUpgraded.SafeInvoke(building);

            return result;
        }
        /// <summary>
        /// Runs the scenario's end-turn tasks first, then the turn-end step of each branch, each
        /// building and each nation's trade, in that order.
        /// </summary>
        public void PreEndTurn()
        {
            EndTurnTasks.RunTasks();

            foreach (Branch branch in Branches.Values)
            {
                branch.OnTurnEnd();
            }

            foreach (Building building in Buildings.Values)
            {
                building.OnTurnEnd();
            }

            foreach (Nation nation in Nations.Values)
                nation.OnTurnEndTrade();
        }

        /// <summary>
        /// Clears every region's IsChanged flag, resolves queued player attacks, then lets each
        /// nation attack.
        /// </summary>
        public void MakeAttacks()
        {
            foreach (RegionController region in Regions.Values)
                region.IsChanged = false;

            CompleteAttacks();

            // Iterates a copy of the nations, so the dictionary can change during a nation's
            // attack without breaking enumeration.
            foreach (Nation nation in Nations.Values.ToList())
                nation.OnTurnEndAttack();
        }

        public void EndTurn()
        {
            _turnCallbackEnd.InvokeAllByOne(() => OnEndTurn.SafeInvoke());
        }

        public void StartTurn()
        {
            // Last turn's attack results are dropped before the turn number advances.
            CompletedAttacks.Clear();
            Turn++;

            _turnCallbackStart.InvokeAllByOne(() =>
            {
                // Saving happens after Turn++, so the save stores the new turn number.
                SaveController.SaveSession(this);
                _.GameController.GameCompleteManager.CheckConditions(this);
                OnStartTurn.SafeInvoke();

                // A banner is shown only on turns listed in BannerTurnIndex.
                if (_.DataProvider.DataRaw.BannerTurnIndex.Contains(Turn))
                    _.IAPModule.ShowBanner();
            });
        }

        /// <summary>
        /// A new player attack on a region that already has a pending one replaces its army, and an
        /// army of 0 or less cancels it. A nation attack resolves at once. The callback is
        /// called on every path.
        /// </summary>
        public void RegisterAttack(RegionController target, Nation nation, int army, Action callback)
        {
            if (nation == null)
            {
                // Looks for a pending player attack on the same region.
                Tuple<Nation, RegionController, int> attack = DelayedAttacks.FirstOrDefault(t => t.Item2 == target && t.Item1 == null);

                if (attack != null)
                {
                    if (army > 0)
                        attack.Item3 = army;
                    else
                    {
                        DelayedAttacks.Remove(attack);
                        OnAttackToRegionChanged.SafeInvoke();
                    }

                    callback();
                    return;
                }
            }
            else
            {
                // Wrapped as a tuple so nation attacks resolve through the same path as queued
                // player attacks.
                CompleteAttack(Tuple.Create(nation, target, army));
                callback();
                OnAttackToRegionChanged.SafeInvoke();

                return;
            }

            // Reached only for a player attack with no pending entry for this region; it waits for
            // MakeAttacks.
            DelayedAttacks.Add(Tuple.Create(nation, target, army));
            callback();
            OnAttackToRegionChanged.SafeInvoke();
        }

        /// <summary>
        /// The attacker's share of the combined strength as a percentage, plus the bonus; the
        /// result is not capped, so a large bonus can push it past 100.
        /// </summary>
        public float CalculateWinRate(float army, float defencePoints, float delayedPercentage)
        {
            return army / (defencePoints + army) * 100 + delayedPercentage;
        }
        /// <summary>
        /// The army that gives a win rate of exactly 50: solving army / (defence + army) * 100 +
        /// bonus = 50 gives defence * (50 - bonus) / (50 + bonus). Defence 150 with bonus 10 needs
        /// 150 * 40 / 60 = 100. A bonus above 50 gives a negative result.
        /// </summary>
        public float CalculateArmyNeeded(float defencePoints, float delayedPercentage)
        {
            return defencePoints * (delayedPercentage - 50) / (50 - delayedPercentage - 100);
        }

        /// <summary>
        /// Overlays saved scalar values onto a session already built by Initialize; Load itself
        /// leaves regions, branches and buildings as they are.
        /// </summary>
        public void Load(Session saved)
        {
            Money = saved.Money;
            Turn = saved.Turn;
            DelayedPercentage = saved.DelayedPercentage;
            AdviceUsedTimes = saved.AdviceUsedTimes;
            LastUsedBranchId = saved.LastUsedBranchId;
            SessionHelpAdvice = saved.SessionHelpAdvice;

            // Nations missing from the save are collected first and removed afterwards, because a
            // dictionary cannot be changed while it is enumerated.
            KeyValuePair<int, Nation>[] nations = Nations.Where(p => !saved.Nations.ContainsKey(p.Key)).ToArray();

            foreach (KeyValuePair<int, Nation> nation in nations)
            {
                Nations.Remove(nation.Key);
            }
        }
    }
}
