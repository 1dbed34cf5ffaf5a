/*
 * Decides whether the current session has ended in a loss or a win, scores it and hands the result
 * to the end screens. CheckConditions is the entry point: it asks CheckLoseCondition first and
 * CheckWinCondition second. Only when either fires does it count the player's regions and forts,
 * compute the player and target scores, and branch. A loss goes through the rollback screen, whose
 * callback either re-checks the session or shows the lose screen. A win removes the saved session,
 * computes stars, updates the per-scenario best result and shows the win screen.
 */
using System;
using System.Linq;
using Game.Controller.Map;
using Helpers.Extension;
using UnityEngine;

namespace Game.Manager
{
    public class GameCompleteManager
    {
        /// <summary>
        /// Score weights shared by the target and player formulas, so one captured region is worth
        /// twenty branch points or twenty fort levels.
        /// </summary>
        private const int MultiplierCapturedRegions = 100;
        private const int MultiplierBranches = 5;
        private const int MultiplierForts = 5;

        private readonly GameController _controller;

        /// <summary>
        /// The numeric values of these reasons, other than None, index the scenario's
        /// LoseTextByReasons in CheckConditions. BranchUnrecoverable and Error take 5 and 6
        /// implicitly.
        /// </summary>
        public enum LoseType
        {
            None = -1,

            Money        = 0
          , Capital      = 1
          , Regions      = 2
          , Branch20     = 3
          , Branch0      = 4
          , BranchUnrecoverable
          , Error
        }

        public GameCompleteManager(GameController controller) { _controller = controller; }

        /// <summary>
        /// Gives 1 star below the target, 2 at or above it if any help advice was used this
        /// session, and 3 otherwise. For example, score 520, target 518 and AdviceUsedTimes 0
        /// yields 3.
        /// </summary>
        private int CalculateStars(Session.Session session, int score, int targetScore)
        {
            var result = 1;
            if (score < targetScore) { return result; }
            result++;
            if (session.AdviceUsedTimes > 0) { return result; }
            result++;
            return result;
        }

        /// <summary>
        /// Net regions gained: the player-owned regions minus the count ParseInterval yields for
        /// the scenario's starting regions. It goes negative when the player ends with fewer
        /// regions than the scenario starts with.
        /// </summary>
        private int CalculateCapturedRegions(Session.Session session, RegionController[] ownRegions) { return ownRegions.Length - session.Scenario.StartingRegions.ParseInterval().Count; }

        /// <summary>
        /// Negative fort levels are clamped to zero so they cannot lower the sum.
        /// </summary>
        private int CalculateFortLevels(RegionController[] ownRegions) { return ownRegions.Sum(r => Mathf.Max(0, r.FortLevel)); }

        /// <summary>
        /// Target = target regions×100 + sum of branch targets×5 + each building's ScoreMultiplier
        /// times its WinTargetBuildings entry + target fort levels×5. For example, 3 regions,
        /// branch targets summing to 40, one building with multiplier 2 and target 4, and 2 fort
        /// levels give 300+200+8+10 = 518.
        /// </summary>
        private int CalculateTargetScore(Session.Session session)
        {
            var        entry       = session.Scenario;
            var result = 0;
            result += entry.WinTargetCapturedRegions * MultiplierCapturedRegions;
            result += entry.WinTargetBranches.Sum()  * MultiplierBranches;
            // Pairs buildings with WinTargetBuildings only by the dictionary's iteration order, so
            // the array needs an entry for each building in that order.
            var i = 0;
            foreach (var building in session.Buildings.Values)
            {
                result += building.Entry.ScoreMultiplier * entry.WinTargetBuildings[i];
                i++;
            }

            result += entry.WinTargetFortLevels * MultiplierForts;
            return result;
        }

        /// <summary>
        /// Starts from the scenario's WinScore and adds the same weights as the target. Each
        /// building counts its multiplier times Level + 1, so a level-0 building still scores its
        /// multiplier once.
        /// </summary>
        private int CalculatePlayerScore(Session.Session session, int capturedRegions, int fortLevels)
        {
            var result = session.Scenario.WinScore;
            result += capturedRegions * MultiplierCapturedRegions;
            result += session.Branches.Values.Sum(b => b.Amount) * MultiplierBranches;
            result += session.Buildings.Values.Sum(b => b.Entry.ScoreMultiplier * (b.Level + 1));
            result += fortLevels * MultiplierForts;
            return result;
        }

        /// <summary>
        /// Tests the enabled lose rules in a fixed order and returns the first that fires: money
        /// outranks branches, branches outrank regions, and regions outrank the capital.
        /// brokenBranch is set only by the two branch rules.
        /// </summary>
        private LoseType CheckLoseCondition(Session.Session session, out Logic.Branch brokenBranch)
        {
            var entry = session.Scenario;
            brokenBranch = null;
            if (entry.CanLoseByMoney && session.Money <= 0)
            {
                return LoseType.Money;
            }

            if (entry.CanLoseByBranch20)
            {
                // Only active branches count; the first one found at 20 or more is reported.
                brokenBranch = session.Branches.Values.FirstOrDefault(b => b.IsActive && b.Amount >= 20);
                if (brokenBranch != null)
                {
                    return LoseType.Branch20;
                }
            }

            if (entry.CanLoseByBranch0)
            {
                // Replaces the null left by the Branch20 check when an active branch has dropped
                // to 0 or below.
                brokenBranch = session.Branches.Values.FirstOrDefault(b => b.IsActive && b.Amount <= 0);
                if (brokenBranch != null)
                {
                    return LoseType.Branch0;
                }
            }

            if (entry.CanLoseByRegions)
            {
                // Regions with no Owner are treated as the player's, as in CheckConditions. With 6
                // starting regions the limit is 3, so holding only 2 loses.
                var count = session.Regions.Values.Count(r => r.Owner == null);
                if (count < entry.StartingRegions.ParseInterval().Count / 2)
                {
                    return LoseType.Regions;
                }
            }

            if (entry.CanLoseByCapital)
            {
                // Loses when none of the player's regions is a capital.
                if (session.Regions.Values.Any(r => r.Owner == null && r.Entry.IsCapital) == false)
                {
                    return LoseType.Capital;
                }
            }

            return LoseType.None;
        }

        /// <summary>
        /// Wins once the session turn reaches WinTurnCount.
        /// </summary>
        private bool CheckWinCondition(Session.Session session)
        {
            if (session.Turn >= session.Scenario.WinTurnCount)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// When a lose rule and the win condition both hold, the loss is handled.
        /// </summary>
        public void CheckConditions(Session.Session session)
        {
            Logic.Branch brokenBranch;
            var loseType = CheckLoseCondition(session, out brokenBranch);
            if (CheckWinCondition(session) || loseType != LoseType.None)
            {
                var entry         = session.Scenario;
                // Scores are computed once here, before the rollback prompt, and the lose callback
                // captures these values.
                var ownRegions = session.Regions.Values.Where(r => r.Owner == null).ToArray();
                var capturedRegions = CalculateCapturedRegions(session, ownRegions);
                var fortLevels = CalculateFortLevels(ownRegions);
                var playerScore = CalculatePlayerScore(session, capturedRegions, fortLevels);
                var targetScore = CalculateTargetScore(session);
                if (loseType != LoseType.None)
                {
                    // The rollback screen reports whether the player recovered. On recovery the
                    // whole check runs again on the updated session, which can bring the prompt
                    // back if another rule still fires.
                    _controller.ScenarioController.LoseRollbackScreen.ShowRollbackOption(loseType, brokenBranch, delegate(bool recovered)
                    {
                        if (recovered)
                        {
                            CheckConditions(session);
                            return;
                        }
                        DataProvider.Save.SaveController.RemoveSavedSession();
                        // Branch reasons format the broken branch's name into the text; other
                        // reasons use the text as it is.
                        var reason = loseType == LoseType.Branch0 || loseType == LoseType.Branch20
                                         ? string.Format(entry.LoseTextByReasons[(int)loseType], brokenBranch.Entry.Name)
                                         : entry.LoseTextByReasons[(int)loseType];
                        _controller.ScenarioController.EndResultScreen.ShowLose(session, playerScore, targetScore, (int)loseType, reason, _controller.EndGame);
                        _.AnalyticsController.SessionLose(session, loseType);
                    });
                }
                else
                {
                    DataProvider.Save.SaveController.RemoveSavedSession();
                    var stars = CalculateStars(session, playerScore, targetScore);
                    var isRecord = false;
                    Helpers.Tuple<int, int> lastResult;
                    // A stored best result is replaced only by a strictly higher score, which is
                    // then flagged as a record. A first completion is stored but not flagged.
                    if (_.DataProvider.GlobalData.CompletedScenarios.TryGetValue(entry.Id, out lastResult))
                    {
                        if (lastResult.Item1 < playerScore)
                        {
                            lastResult.Item1 = playerScore;
                            lastResult.Item2 = stars;
                            isRecord = true;
                        }
                    }
                    else
                    {
                        _.DataProvider.GlobalData.CompletedScenarios.Add(entry.Id, Helpers.Tuple.Create(playerScore, stars));
                    }

                    _controller.ScenarioController.EndResultScreen.ShowWin(session, playerScore, targetScore, stars, isRecord, capturedRegions, fortLevels, _controller.EndGame);
                    _.AnalyticsController.SessionWin(session);
                }
            }
        }
    }
}
