/*
 * Runs the in-scenario screens for the current session. It builds the sub-controllers and GUI
 * screens, keeps the top info bar in sync with money, turn and advice events, and switches control
 * between the branch, question, result and map controllers. Each switch deactivates one controller
 * and activates the next from the completion callback, so the steps run in sequence. A turn goes
 * from the branch view to a question or prison, then to the result view. There CompleteTurn
 * applies the tasks and the session's EndTurn runs, then the branch view returns and StartTurn
 * runs. Dispose tears down the controllers and screens it created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Game.Controller.GameEvent;
using Game.Controller.Map;
using Game.Logic;
using DataProvider.Entries;
using GUI.EndResult;
using GUI.Diplomacy;
using Assets.Scripts.GUI.LoseRollback;
using GUI.Shop;
using GUI.TopInfo;
using Game.Task;
using GUI.Tutorial;
using Helpers.Extension;
using UnityEngine;

namespace Game
{
    public class ScenarioController : IDisposable
    {
        /// <summary>
        /// One generated task per session branch, each lowering that branch by 1. It is built once
        /// in the constructor and filtered by OnPutToPrison.
        /// </summary>
        private readonly ReadOnlyCollection<TaskEntry> _toPrisonTasks;

        /// <summary>
        /// Top bar style for the current view: 0 on the branch view and 1 on the map. The shop uses
        /// 2 when full and this value otherwise.
        /// </summary>
        private int _topStyle;
        private readonly TopInfoScreen _topInfoScreen;

        private readonly Controller.BranchGameController _branchGameController;
        private readonly Controller.QuestionGameController _questionGameController;
        private readonly Controller.ResultGameController _resultGameController;
        private readonly GameEventController _gameEventController;
        private readonly MapController _mapController;

        public readonly ShopScreen ShopScreen;
        public readonly EndResultScreen EndResultScreen;
        public readonly DiplomacyScreen DiplomacyScreen;
        public readonly LoseRollbackScreen LoseRollbackScreen;

        private TutorialScreen _tutorialScreen;

        /// <summary>
        /// Reads CurrentSession, so a session must exist before construction. The callback goes to
        /// the branch controller, which is activated last, after all screens exist.
        /// </summary>
        public ScenarioController(Action callback)
        {
            _toPrisonTasks = _.GameController.CurrentSession.Branches.Select(b => new TaskEntry
                {
                    Id = -1, Name = "Generated_toPrisonTask", Data = new BrachConcreteTask {Amount = -1, BranchId = b.Key}
                }).ToList().AsReadOnly();
            _topInfoScreen = _.GUIManager.InitializeComponent<TopInfoScreen>();

            _branchGameController = new Controller.BranchGameController(this);
            _mapController = new MapController(this);
            _questionGameController = new Controller.QuestionGameController(this);
            _resultGameController = new Controller.ResultGameController(this);
            _gameEventController = new GameEventController(this);

            var session = _.GameController.CurrentSession;
            session.OnMoneyUpdated += OnMoneyUpdated;
            session.OnStartTurn += OnStartTurn;
            _.GameController.HelpAdviceManager.OnHelpAdviceCountUpdate += OnAdviceUpdated;

            // Pushes the current values once, because the subscriptions above only report later
            // changes.
            _topInfoScreen.OnMoneyUpdated(session.Money);
            _topInfoScreen.OnAdviceUpdated(_.GameController.HelpAdviceManager.HelpAdviceCount);
            _topInfoScreen.SetTurn(session.Turn);
            _topInfoScreen.SetActive(true);

            _gameEventController.Activate(null);

            EndResultScreen = _.GUIManager.InitializeComponent<EndResultScreen>();
            DiplomacyScreen = _.GUIManager.InitializeComponent<DiplomacyScreen>();
            ShopScreen = _.GUIManager.InitializeComponent<ShopScreen>();
            LoseRollbackScreen = _.GUIManager.InitializeComponent<LoseRollbackScreen>();
            
            // The tutorial shows only until the global flag marks it as seen.
            if (_.DataProvider.GlobalData.IsTutorialShown == false)
            {
                TutorialSetActive(true);
            }

            _branchGameController.Activate(callback);
        }

        private void OnStartTurn()
        {
            _topInfoScreen.SetTurn(_.GameController.CurrentSession.Turn);
        }

        private void OnMoneyUpdated(int amount)
        {
            _topInfoScreen.OnMoneyUpdated(amount);
        }

        private void OnAdviceUpdated(int amount)
        {
            _topInfoScreen.OnAdviceUpdated(amount);
        }

        public void ShowBranchQuestion(Branch branch)
        {
            var session = _.GameController.CurrentSession;
            // Recorded before the lookups, so it is set even when no question is found.
            session.LastUsedBranchId = branch.Entry.Id;
            Dictionary<int, List<Question>> byTurnQuestions;
            // Questions are keyed by turn, then by branch id. A missing level or an empty list
            // logs an error and leaves the branch view active.
            if (session.Questions.TryGetValue(session.Turn, out byTurnQuestions) == false)
            {
                Debug.LogError("[ScenarioController] ShowBranchQuestion :: NO question for turn#" + session.Turn);
                return;
            }
            List<Question> questions;
            if (byTurnQuestions.TryGetValue(branch.Entry.Id, out questions) == false)
            {
                Debug.LogError("[ScenarioController] ShowBranchQuestion :: NO question for turn#" + session.Turn +
                               " branch#" + branch.Entry.Id);
                return;
            }
            if (questions.Count <= 0)
            {
                Debug.LogError("[ScenarioController] ShowBranchQuestion :: Question for turn#" + session.Turn +
                               " branch#" + branch.Entry.Id + " have 0 questions");
                return;
            }
            var question = questions.GetRandom();
            // The question is picked before deactivation, and the question controller starts only
            // after the branch controller has finished deactivating.
            _branchGameController.Deactivate(delegate
            {
                _questionGameController.InitializeQuestion(branch, question);
                _questionGameController.Activate(null);
            });
        }

        /// <summary>
        /// Applies the generated tasks of every branch except branchId. With branches 1, 2 and 3
        /// and branchId 2, branches 1 and 3 each lose 1. It then runs the same turn-ending chain as
        /// OnQuestionAnswered.
        /// </summary>
        public void OnPutToPrison(int branchId)
        {
            var prisonTasks = _toPrisonTasks.Where(t => ((BrachConcreteTask) t.Data).BranchId != branchId).ToList()
                                            .AsReadOnly();
            _branchGameController.Deactivate(delegate
            {
                _resultGameController.Activate(delegate
                {
                    _resultGameController.CompleteTurn(prisonTasks, delegate
                    {
                        // EndTurn runs after the results are applied and before the result view
                        // closes; StartTurn waits until the branch view is active again.
                        _.GameController.CurrentSession.EndTurn();
                        _resultGameController.Deactivate(delegate
                        {
                            _branchGameController.Activate(delegate
                            {
                                _.GameController.CurrentSession.StartTurn();
                            });
                        });
                    });
                });
            });
        }

        public void OnQuestionAnswered(ReadOnlyCollection<TaskEntry> result)
        {
            _questionGameController.Deactivate(delegate
            {
                _resultGameController.Activate(delegate
                {
                    _resultGameController.CompleteTurn(result, delegate
                    {
                        _.GameController.CurrentSession.EndTurn();
                        _resultGameController.Deactivate(delegate
                        {
                            _branchGameController.Activate(delegate
                            {
                                _.GameController.CurrentSession.StartTurn();
                            });
                        });
                    });
                });
            });
        }

        /// <summary>
        /// Hiding the shop restores the current view's style.
        /// </summary>
        public void ShopSetActive(bool isActive, bool isFull)
        {
            if (isActive)
            {
                _topInfoScreen.SetStyleIndex(isFull ? 2 : _topStyle);
            }
            else
            {
                _topInfoScreen.SetStyleIndex(_topStyle);
            }

            ShopScreen.SetFull(isFull);
            ShopScreen.SetActive(isActive);
        }

        /// <summary>
        /// The map and branch views replace each other, and the style changes only once the
        /// outgoing controller has deactivated.
        /// </summary>
        public void MapSetActive(bool isMapActive)
        {
            if (isMapActive)
            {
                _branchGameController.Deactivate(delegate
                {
                    _topStyle = 1;
                    _topInfoScreen.SetStyleIndex(_topStyle);
                    _mapController.Activate(null);
                });
            }
            else
            {
                _mapController.Deactivate(delegate
                {
                    _topStyle = 0;
                    _topInfoScreen.SetStyleIndex(_topStyle);
                    _branchGameController.Activate(null);
                });
            }
        }

        public void SettingsSetActive(bool isActive)
        {
            _.GUIManager.SettingsScreen.SetActive(isActive);
        }

        /// <summary>
        /// Showing creates a new tutorial screen each time; hiding disposes it through the GUI
        /// manager and clears the field.
        /// </summary>
        public void TutorialSetActive(bool isActive)
        {
            if (isActive)
            {
                _tutorialScreen = _.GUIManager.InitializeComponent<TutorialScreen>();
                _tutorialScreen.SetActive(true);
            }
            else
            {
                _.GUIManager.DisposeScreen(_tutorialScreen);
                _tutorialScreen = null;
            }
        }

        /// <summary>
        /// Unsubscribes from the help advice manager, then disposes the controllers and screens.
        /// The tutorial screen is disposed only if it is still open.
        /// </summary>
        public void Dispose()
        {
            _.GameController.HelpAdviceManager.OnHelpAdviceCountUpdate -= OnAdviceUpdated;
            _mapController.Dispose();
            _gameEventController.Dispose();
            _resultGameController.Dispose();
            _questionGameController.Dispose();
            _branchGameController.Dispose();
            
            _.GUIManager.DisposeScreen(_topInfoScreen);
            _.GUIManager.DisposeScreen(EndResultScreen);
            _.GUIManager.DisposeScreen(DiplomacyScreen);
            _.GUIManager.DisposeScreen(ShopScreen);
            _.GUIManager.DisposeScreen(LoseRollbackScreen);
            _tutorialScreen?.Dispose();
        }
    }
}
