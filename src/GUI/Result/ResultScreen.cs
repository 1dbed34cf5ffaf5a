/*
 * Builds the turn result screen. The constructor clones one row per branch of the current session,
 * so the screen can only be made while a session runs. OnActivate hides the rows and resets the
 * money text. The coroutines then reveal the rows or show the changes one at a time, disabling
 * Next while they run. Attack blocks are cloned from a template for each attacker and stay until
 * RemoveAttacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GUI.Base;
using Helpers.Extension;
using UnityEngine;

namespace GUI.Result
{
    /// <summary>
    /// Turn results: a change per branch, the money change, the attacks and the Next button.
    /// </summary>
    [GUIComponent((int) GUIOrder.Normal, "GUI/Game/ResultScreen")]
    public class ResultScreen : GUIComponent<ResultScreenInformer>
    {
        /// <summary>
        /// The delay, in seconds, between revealing successive rows or deltas.
        /// </summary>
        private const float AnimationTime = 0.3f;

        /// <summary>
        /// Keyed by branch entry Id, so updates find their row through branch.Entry.Id.
        /// </summary>
        private readonly Dictionary<int, ResultBranchInformer> _branchInformers = new Dictionary<int, ResultBranchInformer>();
        /// <summary>
        /// Holds the cloned attack blocks so RemoveAttacks can destroy them.
        /// </summary>
        private readonly List<GameObject> _attacks = new List<GameObject>();

        public Action OnNext;

        public ResultScreen(GUIManager guiManager, GameObject view) : base(guiManager, view)
        {
            foreach (var branch in _.GameController.CurrentSession.Branches.Values)
            {
                // Two branches with the same entry Id would make Add throw.
                var informer = Clone(Informer.BranchTemplate, "branch" + branch.Entry.Id).GetComponent<ResultBranchInformer>();
                informer.Icon.sprite = branch.Entry.Icon.Sprite;
                informer.Name.text = branch.Entry.Name;
                _branchInformers.Add(branch.Entry.Id, informer);
            }

            Informer.NextButton.onClick.AddListener(() => OnNext.SafeInvoke());
        }

        /// <summary>
        /// Copies the template under the template's own parent, active.
        /// </summary>
        private static GameObject Clone(GameObject template, string name)
        {
            var clone = UnityEngine.Object.Instantiate(template);
            // Passing false keeps the template's local layout for the copy.
            clone.transform.SetParent(template.transform.parent, false);
            clone.name = name;
            clone.SetActive(true);
            return clone;
        }

        /// <summary>
        /// Hides the branch rows until PlayBranchAppearAnimation shows them.
        /// </summary>
        public void OnActivate()
        {
            foreach (var informer in _branchInformers.Values)
            {
                informer.gameObject.SetActive(false);
            }

            // The reset is needed because SetMoneyDifference counts up from a given start value.
            Informer.MoneyText.text = "0";
        }

        /// <summary>
        /// Next stays disabled while the rows appear.
        /// </summary>
        public IEnumerator PlayBranchAppearAnimation(Action onDone)
        {
            Informer.NextButton.interactable = false;
            // Rows appear in dictionary order; with three branches, Next is enabled again after
            // 0.9 seconds.
            foreach (var informer in _branchInformers.Values)
            {
                informer.gameObject.SetActive(true);
                yield return new WaitForSeconds(AnimationTime);
            }

            Informer.NextButton.interactable = true;
            onDone.SafeInvoke();
        }

        /// <summary>
        /// Shows each delta in turn; Next stays disabled meanwhile.
        /// </summary>
        public IEnumerator OnBranchUpdate(Dictionary<Game.Logic.Branch, int> deltas)
        {
            Informer.NextButton.interactable = false;
            foreach (var delta in deltas)
            {
                // This call goes to the single-branch overload, not back into this coroutine.
                OnBranchUpdate(delta.Key, delta.Value);
                yield return new WaitForSeconds(AnimationTime);
            }

            Informer.NextButton.interactable = true;
        }

        public void OnBranchUpdate(Game.Logic.Branch branch, int amount)
        {
            // A change of 5 shows as "+5", -3 as "-3", and 0 as "0".
            _branchInformers[branch.Entry.Id].Change.text = amount.ToSignString();
        }

        public void SetMoneyDifference(int from, int to)
        {
            // N0 shows no decimals and groups thousands with that culture's separator.
            Informer.MoneyText.AnimateCount(from, to, "{0:N0}", new System.Globalization.CultureInfo("is-IS"));
        }

        /// <summary>
        /// Keys are attacker names; each tuple is the previous owner's flag, the region name and
        /// whether it was captured.
        /// </summary>
        public void ShowAttacks(Dictionary<string, List<Helpers.Tuple<Sprite, string, bool>>> attacksByAttacker)
        {
            foreach (var attacker in attacksByAttacker)
            {
                // Blocks are named by their running index, so names stay unique until
                // RemoveAttacks.
                var attack = Clone(Informer.AttackTemplate, "attack" + _attacks.Count);
                _attacks.Add(attack);
                var informer = attack.GetComponent<ResultAttackInformer>();
                informer.AttackerName.text = attacker.Key;
                foreach (var region in attacker.Value)
                {
                    // Each region row is named after its region.
                    var regionInformer = Clone(informer.RegionTemplate, region.Item2).GetComponent<ResultRegionInformer>();
                    regionInformer.Flag.sprite = region.Item1;
                    regionInformer.RegionName.text = region.Item2;
                    // Item3 picks between the captured and the not captured label.
                    regionInformer.Result.text = region.Item3 ? "захвачен" : "не захвачен";
                }
            }
        }

        public void RemoveAttacks()
        {
            _attacks.ForEach(UnityEngine.Object.Destroy);
            _attacks.Clear();
        }

        public override void OnDispose()
        {
        }
    }
}
