/*
 * Covers how a game ends: the win screen and its stored best score, the loss screens for money and
 * for land, the two ways to undo a loss, continuing a saved game and the share bonus. Turns are
 * played through the UI. Some end states are forced instead by editing the session and calling the
 * end-game check directly. Best scores, advice counts and the played timestamp live in the global
 * data, which lasts across games within a test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataProvider.Game;
using DataProvider.Save;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class EndGameTests : GameTest
    {
        private static string TextOf(string path) => Engine.Find(path).GetComponent<Text>().text;

        /// <summary>
        /// CompletedScenarios maps a scenario id to a (score, stars) pair, and HelpAdvice holds the
        /// advice count the share bonus adds to.
        /// </summary>
        private static GlobalData Global => _.DataProvider.GlobalData;

        /// <summary>
        /// Runs the end-game check on the current session without ending a turn. The three engine
        /// steps that follow let the resulting screen appear before any assertions.
        /// </summary>
        private static void CheckConditions()
        {
            _.GameController.GameCompleteManager.CheckConditions(Session);
            Engine.Run(3);
        }

        /// <summary>
        /// Plays the turns, declining the offers that hold up the next turn.
        /// </summary>
        private static void Play(params (int Branch, bool Positive)[] turns)
        {
            foreach (var turn in turns)
            {
                PlayTurn(turn.Branch, turn.Positive);
                // SecondButton is tried first, so a two-button offer is declined; a one-button
                // message falls through to FirstButton. The loop stops once neither can be
                // clicked.
                while (Engine.Click("SecondButton") || Engine.Click("FirstButton"))
                {
                    Engine.Run(3);
                }
                Engine.Run(5);
            }
        }

        private void Win()
        {
            StartFreeScenario();
            // Five (branch, positive) turns that reach the scenario's last turn without a loss, so
            // the win screen shows.
            Play((3, true), (2, false), (1, true), (3, true), (2, false));
        }

        [Fact]
        public void LastTurnWinsStoresBestScoreAndMainMenuEndsGame()
        {
            Win();
            var best = Global.CompletedScenarios[1];
            var score = best.Item1;
            Assert.Equal(score.ToString(), TextOf("YourScore[0]"));
            Assert.Equal("320", TextOf("TargetScore[0]"));
            // Counts which of the three star objects are visible; that count must equal the stars
            // stored with the best score.
            Assert.Equal(best.Item2, Enumerable.Range(0, 3).Count(i => Visible("Stars[" + i + "]")));
            Assert.Contains("Вы удержали власть, но соперник сильнее.", Screen);
            Assert.Equal("10", TextOf("branch1/TargetNumber"));
            // A finished game leaves no saved scenario to continue.
            Assert.False(SaveController.TryGetSavedScenario(out var saved));

            // A higher score replaces the stored best; a lower one does not.
            Session.IncreaseBranchLevel(3, 5);
            CheckConditions();
            // Five more levels of branch 3 add 25 points, so the new score is stored. Dropping 10
            // levels then scores lower and leaves the stored best unchanged.
            Assert.Equal(score + 25, Global.CompletedScenarios[1].Item1);
            Session.IncreaseBranchLevel(3, -10);
            CheckConditions();
            Assert.Equal(score + 25, Global.CompletedScenarios[1].Item1);

            Click("TutorialButton");
            Click("MainMenuButtons[0]");
            // Going to the main menu from the end screen clears the session. With no save left,
            // Load is hidden.
            Assert.Null(Session);
            Assert.True(Visible("StartGameButton"));
            Assert.False(Visible("LoadGameButton"));
            Assert.False(Visible("SkipButton"));
        }

        [Fact]
        public void LosingMoneyOffersRollbackThenLoseScreenRemovesSave()
        {
            StartFreeScenario();
            // Positive choices on branches 1 and 2 empty the treasury. The money loss then offers
            // buying money but not advices.
            Play((1, true), (2, true));
            Assert.True(Visible("MoneyBlock/BuyMoney"));
            Assert.False(Visible("UseAdvice"));

            // Events are cleared so that Single in LoseEvent finds only this loss's event; it
            // throws if there are none or several.
            Analytics.SentEvents.Clear();
            Click("JustLoseButton");
            Assert.Contains("Казна пуста. Войско разбежалось, бояре свергли вас с престола.", Screen);
            Assert.Equal("Казна пуста", TextOf("LoseShortText"));
            Assert.Equal(true, LoseEvent()["firstGame"]);
            // The loss removed the save, so after a restart only a new game can be started.
            Restart();
            Assert.True(Visible("StartGameButton"));
            Assert.False(Visible("LoadGameButton"));

            // The next start of the game is no longer the first.
            Analytics.SentEvents.Clear();
            Click("StartGameButton");
            Click("scenario1/Button");
            Play((1, true), (2, true));
            Click("JustLoseButton");
            // A second game in the same run reports firstGame as false.
            Assert.Equal(false, LoseEvent()["firstGame"]);
        }

        private static IDictionary<string, object> LoseEvent() =>
            Analytics.SentEvents.Single(e => e.Key == "session_lose").Value;

        [Theory]
        [InlineData(2, "Земли потеряны")]
        [InlineData(1, "Столица пала")]
        public void EachLoseRuleShowsItsReason(int rule, string shown)
        {
            StartFreeScenario();
            // Regions without an Owner are the player's. Rule 2 hands every one of them to nation
            // 1, while rule 1 hands over only the capital.
            foreach (var region in Session.Regions.Values.Where(r => r.Owner == null && (rule == 2 || r.Entry.IsCapital)))
            {
                region.SetOwner(Session.Nations[1], true);
            }
            CheckConditions();
            Assert.Contains(shown, Screen);
            // Losing land offers neither rollback, only the short reason.
            Assert.False(Visible("BuyMoney"));
            Assert.False(Visible("UseAdvice"));
            Assert.True(Visible("LoseShortText"));
        }

        [Fact]
        public void RollbackGoesOnWithMoneyOrThreeAdvices()
        {
            StartFreeScenario();
            Session.IncreaseMoney(-Session.Money);
            CheckConditions();
            // With an empty treasury the first press leaves close buttons on screen. After 50 is
            // added, the same press resumes the game and the lose button goes away.
            Click("BuyMoney");
            Assert.True(Visible("CloseButtons[0]"));
            Session.IncreaseMoney(50);
            Click("BuyMoney");
            Assert.False(Visible("JustLoseButton"));

            // Adds the difference so that branch 2 ends at exactly 20, a value that triggers a
            // loss where three advices are offered.
            Session.IncreaseBranchLevel(2, 20 - Session.Branches[2].Amount);
            CheckConditions();
            Assert.Equal("3", TextOf("AdviceCurrentCountText"));
            Click("UseAdvice");
            // Using an advice puts all three branches back at 10 and spends the advices down to 0.
            Assert.Equal(new[] {10, 10, 10}, Session.Branches.Values.Select(b => b.Amount));
            Assert.Equal(0, Session.SessionHelpAdvice);
            Assert.False(Visible("JustLoseButton"));
            Assert.False(Visible("LoseShortText"));
            PlayTurn(1, true);
            // The game goes on: one more turn brings Turn to 1.
            Assert.Equal(1, Session.Turn);
        }

        [Fact]
        public void ContinueRestoresTheSavedGame()
        {
            StartFreeScenario();
            Session.Regions[2].SetOwner(Session.Nations[2], true);
            Session.Regions[1].BuildFort();
            Session.TryIncreaseBuildingLevel(2);
            PlayTurn(3, true);
            Engine.Run(5);
            // The snapshot is taken after a turn and five engine steps, so it matches what was
            // saved.
            var saved = State();

            Restart();
            Click("LoadGameButton");
            Assert.Equal(saved, State());
            Assert.True(Visible("branch1/Button"));
        }

        /// <summary>
        /// Joins turn, money, branch amounts, building levels, each region's fort level and owner
        /// id, and each nation's relation into one string. Any field that fails to reload then
        /// breaks the equality.
        /// </summary>
        private static string State() => string.Join(";", Session.Turn, Session.Money,
            string.Join(",", Session.Branches.Values.Select(b => b.Amount)),
            string.Join(",", Session.Buildings.Values.Select(b => b.Level)),
            string.Join(",", Session.Regions.Values.Select(r => r.FortLevel + ":" + r.Owner?.Entry.Id)),
            string.Join(",", Session.Nations.Values.Select(n => n.Entry.Id + ":" + n.GetRelationWith(-1))));

        [Fact]
        public void ShareTakesScreenshotAndPaysBonusOncePerGame()
        {
            Win();
            var advices = Global.HelpAdvice.Value;
            Click("ShareButtonWithBonus");
            // Sharing writes the screenshot as share.png under the persistent path and pays 3
            // advices once.
            Assert.True(File.Exists(Path.Combine(PersistentPath, "share.png")));
            Assert.Equal(advices + 3, Global.HelpAdvice.Value);
            Assert.False(Visible("ShareButtonWithBonus"));
            Click("ShareButton");
            // A plain share in the same game pays nothing more. After PlayedTimestamp changes it
            // counts as a new game, and the bonus is paid again.
            Assert.Equal(advices + 3, Global.HelpAdvice.Value);

            Global.PlayedTimestamp++;
            Click("ShareButton");
            Assert.Equal(advices + 6, Global.HelpAdvice.Value);
        }
    }
}
