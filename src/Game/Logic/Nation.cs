/*
 * Models one nation: its relations keyed by other ids, the regions it owns, its army, and the
 * proposals it raises at turn start. The constructor creates the relation and region containers
 * before calling SetOwner on each starting region, then registers OnTurnStart with the session.
 * OnTurnStart may show a yes/no box and defers its callback until an answer, while ChangeRelation
 * gates some changes behind entry conditions. At turn end, OnTurnEndTrade runs trade tasks while
 * the relation under key -1 is Friendly, and OnTurnEndAttack grows the army and registers attacks
 * on neighbouring enemy regions. Losing the last region removes the nation from the session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using DataProvider.Entries;
using Game.Controller.Map;
using Helpers.EditorHelper;
using Helpers.Extension;
using UnityEngine;

namespace Game.Logic
{
    public class Nation
    {
        /// <summary>
        /// Turns still to skip before the next proposal: set to Entry.ProposalDelay on a refusal,
        /// cleared by any relation change that goes through.
        /// </summary>
        private int _waitBeforeProposal;
        
        #region FIELDS
        [IgnoreDataMember] public readonly NationEntry Entry;
        [IgnoreDataMember] public ReadOnlyCollection<TaskEntry> TradeTasks { get; private set; }

        /// <summary>
        /// The id list is the serialized mirror of CurrentRegions; AddRegion and RemoveRegion keep
        /// both in step, and Load rebuilds the regions from it.
        /// </summary>
        public List<int> CurrentRegionIds;
        [IgnoreDataMember] public List<RegionController> CurrentRegions { get; private set; }
        [IgnoreDataMember] public Color Color { get; private set; }
        #endregion
        
        #region LIFECYCLE
        public Nation() { }
        public Nation(NationEntry entry, EditorHelper.NationHelper nationHelper, Dictionary<int, RegionController> regions)
        {
            Entry = entry;
            Color = nationHelper.Color.Color;

            Relations = new Dictionary<int, NationEntry.Relations>();
            CurrentRegionIds = new List<int>();
            CurrentRegions = new List<RegionController>();
            
            
            nationHelper.StartingRegions.ForEach(id =>
            {
                regions[id].SetOwner(this, true);
            });
                
            Army = Entry.ArmyStartingCount;

            // TradeTasks stays null when the entry has no trade ids, which OnTurnEndTrade checks
            // for.
            if (Entry.TradeTaskIds != null && Entry.TradeTaskIds.Length > 0)
            {
                TradeTasks = Entry.TradeTaskIds
                    .Select(id => _.DataProvider.TaskEntries[id]).ToList().AsReadOnly();
            }

            Relations[-1] = nationHelper.StartingRelation;
            
            _.GameController.CurrentSession.SetupTurnCallback(OnTurnStart, false, true);
        }
        #endregion
        
        #region PROPERTIES
        public float DelayedPercentage { get; set; }
        
        public Dictionary<int, NationEntry.Relations> Relations { get; private set; }

        public int Army { get; private set; }
        #endregion

        #region PRIVATE

        /// <summary>
        /// Turn callback. Each path must invoke the callback exactly once, including both message
        /// box answers. A nation no longer in the session makes no proposal.
        /// </summary>
        private void OnTurnStart(Action callback)
        {
            if (!_.GameController.CurrentSession.Nations.ContainsKey(Entry.Id))
            {
                callback.SafeInvoke();
                return;
            }

            // With ProposalDelay 2, the two turn starts after a refusal only count down; the third
            // may propose again.
            if (_waitBeforeProposal > 0)
            {
                _waitBeforeProposal--;
                callback.SafeInvoke();
                return;
            }
            
            // The indexer needs key -1 to be present, which the constructor sets and Load copies;
            // a missing key throws KeyNotFoundException.
            var currentRelation = Relations[-1];
            
            var messageFormat = string.Empty;
            var showMessage = false;
            var newRelation = NationEntry.Relations.Neutral;
            
            // A Friendly relation has no case, so it never produces a proposal.
            switch (currentRelation)
            {
                case NationEntry.Relations.Neutral:
                    if (Entry.WillMakeTradeCondition.SafeCheck())
                    {
                        messageFormat = "{0} предлагает торговое соглашение. Принять?";
                        newRelation = NationEntry.Relations.Friendly;
                        showMessage = true;
                    }
                    break;
                case NationEntry.Relations.Enemy:
                    if (Entry.WillMakePeaceCondition.SafeCheck())
                    {
                        messageFormat = "{0} желает заключить мир. Согласны?";
                        newRelation = NationEntry.Relations.Neutral;
                        showMessage = true;
                    }
                    break;
            }

            if (showMessage)
            {
                _.GUIManager.MessageBoxPanel.Show(
                    string.Format(messageFormat, Entry.Name),
                    "Да", () =>
                    {
                        // Accepting forces the change, skipping the TradeCondition or
                        // PeaceCondition check in ChangeRelation.
                        ChangeRelation(-1, newRelation, true);
                        
                        callback.SafeInvoke();
                    },
                    "Нет", () =>
                    {
                        // A refusal changes no relation, only delays the next offer.
                        _waitBeforeProposal = Entry.ProposalDelay;
                        
                        callback.SafeInvoke();
                    });
            }
            else
            {
                callback.SafeInvoke();
            }
        }

        private bool CanPlanAttack(int regionId, out RegionController region)
        {
            if (!_.GameController.CurrentSession.Regions.TryGetValue(regionId, out region))
                return false;
            
            var owner = region.Owner;
            // An unowned region is attackable only while the relation under -1 is Enemy; an owned
            // one uses the owner's id, and an unlisted owner counts as Neutral, so it is not
            // attacked.
            return owner == null ? 
                GetRelationWith(-1) == NationEntry.Relations.Enemy : 
                GetRelationWith(owner.Entry.Id) == NationEntry.Relations.Enemy;
        }

        private void TryDoAttack()
        {
            // One region can border several owned regions, so targets are deduplicated before
            // sorting.
            var targets = new List<RegionController>();
            
            for (var i = 0; i < CurrentRegions.Count; i++)
            {
                var region = CurrentRegions[i];
                
                for (var j = 0; j < region.Informer.Links.Length; j++)
                {
                    var id = region.Informer.Links[j];
                    RegionController target;
                    if (CanPlanAttack(id, out target) && !targets.Contains(target))
                    {
                        targets.Add(target);
                    }
                }
            }
            
            // Uses RegionController's default comparison, so that comparison decides the order in
            // which targets are tried against the army.
            targets.Sort();
            
            for (var i = 0; i < targets.Count; i++)
            {
                var region = targets[i];
                // The needed army is rounded up, e.g. 4.2 becomes 5. Army itself is reduced only
                // inside the callback handed to RegisterAttack.
                var needArmy = (int) Mathf.Ceil(_.GameController.CurrentSession.CalculateArmyNeeded(region.TotalDefence, DelayedPercentage));
                if (needArmy > Army) continue;
                _.GameController.CurrentSession.RegisterAttack(region, this, needArmy, () =>
                {
                    Army -= needArmy;
                });
            }
        }
        #endregion
        #region PUBLIC
        public NationEntry.Relations GetRelationWith(int otherId)
        {
            NationEntry.Relations relation;
            // Any id without an entry reads as Neutral.
            return Relations.TryGetValue(otherId, out relation) ? relation : NationEntry.Relations.Neutral;
        }

        public void ChangeRelation(int otherId, NationEntry.Relations relation, bool force = false)
        {
            Debug.Log($"[Nation] ChangeRelation :: {otherId} to {relation} ({force})");
            
            var currentRelation = GetRelationWith(otherId);

            // An unchanged relation returns early and leaves _waitBeforeProposal as it is.
            if (currentRelation == relation) return;
            
            // Only Neutral to Friendly and Enemy to Neutral are gated; other changes, such as
            // Friendly to Enemy, always apply. A refusal shows a box and leaves the relation and
            // delay unchanged.
            if (currentRelation == NationEntry.Relations.Neutral && relation == NationEntry.Relations.Friendly && !force && !Entry.TradeCondition.SafeCheck())
            {
                _.GUIManager.MessageBoxPanel.Show(
                    $"{Entry.Name} не соглашается на предложенный торговый союз", 
                    "Ясно", 
                    null);
                return;
            }
            
            if (currentRelation == NationEntry.Relations.Enemy && relation == NationEntry.Relations.Neutral && !force && !Entry.PeaceCondition.SafeCheck())
            {
                _.GUIManager.MessageBoxPanel.Show(
                    $"{Entry.Name} не соглашается на перемирие", 
                    "Ясно", 
                    null);
                return;
            }
            
            _waitBeforeProposal = 0;
            Relations[otherId] = relation;
        }

        public void OnTurnEndTrade()
        {
            if (Relations[-1] == NationEntry.Relations.Friendly &&
                TradeTasks != null)
            {
                TradeTasks.RunTasks();
            }
        }
        
        public void OnTurnEndAttack()
        {
            // The army grows by Entry.ArmyIncrementSpeed only on turns when some relation is
            // Enemy.
            if (Relations.Any(p => p.Value == NationEntry.Relations.Enemy))
            {
                Army += Entry.ArmyIncrementSpeed;
                
                TryDoAttack();
            }
        }

        public void Load(Nation value, Dictionary<int, RegionController> regions)
        {
            // Copies the saved relations so this instance does not share the other's dictionary;
            // DelayedPercentage and _waitBeforeProposal keep their current values.
            Relations = new Dictionary<int, NationEntry.Relations>(value.Relations);
            CurrentRegionIds = new List<int>();
            CurrentRegions = new List<RegionController>();
            // Walks the saved instance's ids, since this instance's list was just emptied.
            value.CurrentRegionIds.ForEach(id =>
            {
                regions[id].SetOwner(this, true);
            });

            Army = value.Army;
        }

        
        public void AddRegion(RegionController target)
        {
            CurrentRegions.Add(target);
            CurrentRegionIds.Add(target.Entry.Id);
        }
        
        public void RemoveRegion(RegionController target)
        {
            // List.Remove drops the first match and does nothing when the region is absent.
            CurrentRegions.Remove(target);
            CurrentRegionIds.Remove(target.Entry.Id);
            
            if (CurrentRegions.Count <= 0)
            {
                // Once removed from Nations, later OnTurnStart calls pass straight to the
                // callback.
                _.GameController.CurrentSession.Nations.Remove(Entry.Id);
                
                _.GUIManager.MessageBoxPanel.Show($"Государство {Entry.Name} повержено", "Понятно", null);
            }
        }
        #endregion
    }
}
