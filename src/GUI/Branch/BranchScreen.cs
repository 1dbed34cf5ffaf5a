/*
 * Shows one tile per branch of the current session and turns a tile click into an animated
 * selection. The constructor clones the template for each branch, wires the buttons and calls
 * UpdateBranches. UpdateBranches sets each tile's prison, lock, count and colour from session
 * state, and LockBranch only records the id it reads. A click raises ClickLock and animates the
 * other tiles in shuffled order. Then it fires OnBranchClick and resets every tile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Game.Logic;
using GUI.Base;
using Helpers;
using Helpers.Extension;
using UnityEngine;

namespace GUI.Branch
{
    [GUIComponent((int) GUIOrder.Normal, "GUI/Game/BranchScreen")]
    public class BranchScreen : GUIComponent<BranchScreenInformer>
    {
        /// <summary>
        /// Step length, in seconds, of the click animation. The stagger, the scale tweens and both
        /// final waits are multiples of it.
        /// </summary>
        private const float AnimationTime = 0.075f;

        /// <summary>
        /// Tiles are keyed by branch Entry.Id. UpdateBranches looks them up by the session's
        /// Branches key, so the two keys must agree.
        /// </summary>
        private readonly Dictionary<int, BranchInformer> _branchInformers;
        /// <summary>
        /// -1 means no branch is locked after use.
        /// </summary>
        private int _lastUsedBranch;

        public event Action<Game.Logic.Branch> OnBranchClick;

        public Action OnBuildingsClick;
        public Action OnMapClick;
        public Action OnSettingsClick;

        public BranchScreen(GUIManager guiManager, GameObject view) : base(guiManager, view)
        {
            _branchInformers = new Dictionary<int, BranchInformer>();
            _lastUsedBranch = -1;

            Informer.DiplomacyButton.onClick.AddListener(() =>
            {
                _.GameController.ScenarioController.DiplomacyScreen.SetActive(true);
            });

            var currentSession = _.GameController.CurrentSession;

            Informer.TreatmentText.text = currentSession.Scenario.QuestionTreatment;
            Informer.ClickLock.SetActive(false);

            // Clones go under the template's parent and are activated explicitly, because
            // Instantiate copies the template's active state.
            var branchInformerTransform = Informer.BranchInformerTemplate.transform.parent;
            foreach (var branch in currentSession.Branches.Values)
            {
                var branchObject = UnityEngine.Object.Instantiate(Informer.BranchInformerTemplate);
                branchObject.transform.SetParent(branchInformerTransform, false);
                branchObject.name = "branch" + branch.Entry.Id;
                branchObject.SetActive(true);

                var informer = branchObject.GetComponent<BranchInformer>();

                informer.Icon.sprite = branch.Entry.Icon.Sprite;
                informer.Icon.SetNativeSize();

                // Anchors the icon at the tile's bottom-right corner with zero offset, after
                // SetNativeSize has sized it to its sprite.
                var iconRect = informer.Icon.GetComponent<RectTransform>();
                iconRect.anchorMax = iconRect.anchorMin = new Vector2(1, 0);
                iconRect.anchoredPosition = Vector2.zero;

                informer.Text.text = branch.Entry.Name;

                var currentBranch = branch;
                informer.Button.onClick.AddListener(() => { BranchClick(informer, currentBranch); });

                _branchInformers.Add(branch.Entry.Id, informer);
            }

            // Gives every tile its initial prison, lock, count and colour state.
            UpdateBranches();

            Informer.BuildingsButton.onClick.AddListener(() => { OnBuildingsClick.SafeInvoke(); });

            Informer.MapButton.onClick.AddListener(() => { OnMapClick.SafeInvoke(); });

            Informer.SettingsButton.onClick.AddListener(() => { OnSettingsClick.SafeInvoke(); });
            Informer.TutorialButton.onClick.AddListener(() => { _.GameController.ScenarioController.TutorialSetActive(true); });
        }
        
        /// <summary>
        /// Picks one of four quarter turns from a single random value. A value of 0.5 or more
        /// selects x and subtracts 0.5; otherwise y is chosen. A remainder of 0.25 or more negates
        /// the turn. For example, 0.8 gives (-90, 0, 0), and 0.1 gives (0, 90, 0).
        /// </summary>
        private Vector3 GetRandomRotation()
        {
            var rotation = new Vector3();
            var random = UnityEngine.Random.value;

            if (random >= 0.5f)
            {
                rotation.x = 90;
                random -= 0.5f;
            }
            else
            {
                rotation.y = 90;
            }

            if (random >= 0.25f)
            {
                rotation *= -1;
            }

            return rotation;
        }

        private void BranchClick(BranchInformer informer, Game.Logic.Branch branch)
        {
            // ClickLock blocks further clicks until the final callback clears it.
            Informer.ClickLock.SetActive(true);
            var index = 0;

            var activeBranchInformers = _branchInformers.Values.ToList();
            // Shuffling the list copy randomizes the animation order without touching the
            // dictionary.
            activeBranchInformers.Shuffle();

            foreach (var branchInformer in activeBranchInformers)
            {
                var rectTransform = (RectTransform) branchInformer.transform;

                if (branchInformer == informer)
                {
                    continue;
                }

                // Each other tile starts index steps later (0 s, 0.075 s, and so on), shrinks to
                // 0.8 and spins for 0.15 s. The clicked tile is skipped without advancing index.
                _.CoroutineManager.Wait(index * AnimationTime, () =>
                {
                    rectTransform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), AnimationTime);
                    rectTransform.DOLocalRotate(GetRandomRotation(), 0.15f);
                });

                index++;
            }

            informer.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), AnimationTime).SetEase(Ease.OutExpo);

            // The first wait counts every tile, including the clicked one, and then six more steps
            // follow. With 6 branches that is 0.45 s plus 0.45 s, and the last spin (0.3 s to 0.45
            // s) has finished before the event fires.
            _.CoroutineManager.Wait(activeBranchInformers.Count * AnimationTime, () =>
            {
                _.CoroutineManager.Wait(AnimationTime * 6, () =>
                {
                    OnBranchClick.SafeInvoke(branch);
                    Informer.ClickLock.SetActive(false);

                    // Resets every tile's rotation and scale so the tiles are upright and full
                    // size again.
                    foreach (var branchInformer in _branchInformers)
                    {
                        branchInformer.Value.transform.localRotation = Quaternion.identity;
                        branchInformer.Value.transform.localScale = Vector3.one;
                    }
                });
            });
        }

        /// <summary>
        /// Only stores the id; the lock appears on the next UpdateBranches call.
        /// </summary>
        public void LockBranch(int lastUsedBranchId)
        {
            _lastUsedBranch = lastUsedBranchId;
        }

        public void UpdateBranches()
        {
            foreach (var branchPair in _.GameController.CurrentSession.Branches)
            {
                var branchInformer = _branchInformers[branchPair.Key];

                bool isInPrison = branchPair.Value.PrisonTurns > 0;
                branchInformer.PrisonContainer.SetActive(isInPrison);
                branchInformer.Button.interactable = !isInPrison;

                // Interactable ends up true only when the branch is neither in prison nor the last
                // one used.
                bool isLastUsed = branchPair.Key == _lastUsedBranch;
                branchInformer.Button.interactable = branchInformer.Button.interactable && !isLastUsed;
                branchInformer.LockContsiner.SetActive(isLastUsed);

                var amount = branchPair.Value.Amount;

                branchInformer.Count.text = amount.ToString();

                // Below 3 (for example 2) uses colour 0 and shows the count. Above 10 (for example
                // 11) uses colour 1. Amounts from 3 to 10 use colour 2. The count shows only in
                // the low band.
                if (amount < 3)
                {
                    branchInformer.Background.color = branchInformer.ColorByAmount[0];
                    branchInformer.CountContainer.SetActive(true);
                }
                else if (amount > 10)
                {
                    branchInformer.Background.color = branchInformer.ColorByAmount[1];
                    branchInformer.CountContainer.SetActive(false);
                }
                else
                {
                    branchInformer.Background.color = branchInformer.ColorByAmount[2];
                    branchInformer.CountContainer.SetActive(false);
                }
            }
        }

        public void SetRegionMarkCount(int count)
        {
            Informer.MapRegionCounterText.text = count.ToString();
            // The counter hides when count is zero or negative.
            Informer.MapRegionCounterContainer.SetActive(count > 0);
        }

        /// <summary>
        /// Runs before the base Dispose destroys the view. It removes tile listeners, destroys the
        /// clones, clears the map, and then removes the navigation button listeners.
        /// </summary>
        public override void OnDispose()
        {
            foreach (var branchInformer in _branchInformers.Values)
            {
                branchInformer.Button.onClick.RemoveAllListeners();
                UnityEngine.Object.Destroy(branchInformer.gameObject);
            }

            _branchInformers.Clear();
            
            Informer.BuildingsButton.onClick.RemoveAllListeners();
            Informer.MapButton.onClick.RemoveAllListeners();
            Informer.SettingsButton.onClick.RemoveAllListeners();
            Informer.TutorialButton.onClick.RemoveAllListeners();
        }
    }
}
