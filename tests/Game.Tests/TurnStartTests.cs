/*
 * Plays whole turns of the free scenario through the GUI and checks what happens as the next turn
 * starts. It covers game events with tasks and durations, events that repeat, and nation proposals
 * that are accepted or refused and come back. It also covers defeat messages, conspiracies and
 * enemy captures. EndTurn answers a branch question and runs the engine long enough for the next
 * turn's events to pass. NextSeeded reseeds Random before every Next press, so the rolls come out
 * the same on every run. _moneyChanges collects each value OnMoneyUpdated reports once
 * StartRecordingMoney has hooked it.
 */
using System.Collections.Generic;
using System.Linq;
using DataProvider.Entries;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TurnStartTests : GameTest
    {
        private readonly List<int> _moneyChanges = new List<int>();

        private void StartRecordingMoney()
        {
            StartFreeScenario();
            // The handler is added after the scenario has started, so the starting money is not
            // recorded.
            Session.OnMoneyUpdated += _moneyChanges.Add;
        }

        /// <summary>
        /// Plays a turn and waits for the next turn's events to pass.
        /// </summary>
        private static void EndTurn(int branchId, bool positive)
        {
            PlayTurn(branchId, positive);
            Engine.Run(8);
        }

        /// <summary>
        /// Presses Next until the branch screen is back, seeding the rolls before each press;
        /// returns what the screens showed.
        /// </summary>
        private static string NextSeeded()
        {
            var seen = "";
            // The loop header seeds before the first press and again after each one, and stops
            // when Engine.Click finds no Next button to press.
            for (Random.InitState(1); Engine.Click("NextButton"); Random.InitState(1))
            {
                Engine.Run(3);
                // Screens are joined together so callers can search for text that appeared on any
                // step.
                seen += Screen;
            }
            return seen;
        }

        [Fact]
        public void GameEventShowsAndRunsItsTasksForItsDuration()
        {
            StartFreeScenario();
            var fire = Session.GameEvents[1];

            PlayTurn(3, true);
            Assert.Contains("Пожар в Москве", Screen);
            // The event card lists its tasks: money -10 and branch_3 -1.
            Assert.Contains("-10 money branch_3 -1", Screen);
            Engine.Run(4);
            Assert.DoesNotContain("Пожар в Москве", Screen);
            Assert.Equal(5, Session.Branches[3].Amount);
            Assert.True(fire.IsActive);

            EndTurn(2, false);
            Click("SecondButton", 8);
            Assert.True(fire.IsCompleted);

            EndTurn(1, true);
            // CurrentTurn 2 with IsActive false shows the event ran for its turns and then
            // stopped.
            Assert.Equal(2, fire.CurrentTurn);
            Assert.False(fire.IsActive);
        }

        [Fact]
        public void RepeatableEventStartsAgainAfterCompleting()
        {
            StartRecordingMoney();
            // Money is set to exactly 40 before each run of event 2, so both runs start from the
            // same amount and the value 30 must be recorded once per run.
            Session.IncreaseMoney(40 - Session.Money);
            EndTurn(1, false);
            Assert.True(Session.GameEvents[2].IsCompleted);

            Session.IncreaseMoney(40 - Session.Money);
            EndTurn(2, false);
            Click("SecondButton", 8);

            Assert.Equal(2, _moneyChanges.FindAll(m => m == 30).Count);
        }

        [Fact]
        public void AcceptedTradeProposalMakesFriendsWhoPayTrade()
        {
            StartRecordingMoney();
            EndTurn(3, true);
            EndTurn(2, false);
            Assert.Contains("Литва предлагает торговое соглашение. Принять?", Screen);

            Click("FirstButton", 8);
            Assert.Equal(NationEntry.Relations.Friendly, Session.Nations[2].GetRelationWith(-1));
            // The trade payment of 15 is not made on accepting, only at the following turn.
            Assert.DoesNotContain(15, _moneyChanges);

            EndTurn(1, true);
            Assert.Contains(15, _moneyChanges);
        }

        [Fact]
        public void RefusedProposalComesBackAfterItsDelay()
        {
            StartFreeScenario();
            EndTurn(3, true);
            EndTurn(2, false);
            Click("SecondButton", 8);
            // A refused proposal leaves the relation neutral.
            Assert.Equal(NationEntry.Relations.Neutral, Session.Nations[2].GetRelationWith(-1));

            EndTurn(1, false);
            // No proposal shows on the very next turn, so the refused one is held back for its
            // delay.
            Assert.False(Visible("FirstButton"));
            EndTurn(3, true);
            Assert.Contains("Орда желает заключить мир", Screen);
            Click("SecondButton", 8);
            Assert.False(Visible("FirstButton"));

            EndTurn(2, false);
            Assert.Contains("Литва предлагает торговое соглашение", Screen);
        }

        [Fact]
        public void DefeatMessageWaitsForTheOpenProposal()
        {
            StartFreeScenario();
            EndTurn(3, true);
            EndTurn(2, false);
            var horde = Session.Nations[1];

            // Removing every region of nation 1 while the nation 2 proposal is open must hold the
            // defeat message until that proposal is answered.
            horde.CurrentRegions.ToList().ForEach(horde.RemoveRegion);
            Assert.Contains("Литва предлагает", Screen);
            Assert.DoesNotContain("повержено", Screen);

            Click("FirstButton");
            Assert.Contains("Государство Орда повержено", Screen);
            Click("FirstButton");
            Assert.False(Visible("FirstButton"));
        }

        [Fact]
        public void DefeatedNationMakesNoMoreProposals()
        {
            StartFreeScenario();
            EndTurn(3, true);
            EndTurn(2, false);
            Click("SecondButton", 8);
            EndTurn(1, false);
            EndTurn(3, true);
            Assert.Contains("Орда желает заключить мир", Screen);
            Click("FirstButton", 8);

            var horde = Session.Nations[1];
            // Nation 1 is left with only region 4 and the others get no owner, so a single capture
            // can defeat it.
            horde.CurrentRegions.Where(r => r.Entry.Id != 4).ToList().ForEach(r => r.SetOwner(null, true));
            Click("MapButton");
            Click("Regions[3]");
            Click("AttackButton");
            Click("FirstButton");
            Engine.Set("ArmyCountSlider", 3);
            Click("ArmyCountButtonOk");
            Session.DelayedPercentage = 100;
            Click("BackButton");
            PlayTurn(2, false);
            Assert.Contains("Государство Орда повержено", Screen);
            Click("FirstButton", 8);

            // Once nation 1 is defeated its peace offer no longer appears, and the next proposal
            // shows instead.
            Assert.DoesNotContain("Орда желает заключить мир", Screen);
            Assert.Contains("Литва предлагает торговое соглашение", Screen);
        }

        [Fact]
        public void PeacefulConspiracyPaysItsPrice()
        {
            StartRecordingMoney();
            Click("branch3/Button");
            Click("NegativeButton");
            NextSeeded();

            Click("PeacefulButton");
            // The peaceful option costs 30 money.
            Assert.Contains(-30, _moneyChanges);
            // Set to 5, then the fire takes 1.
            Assert.Equal(4, Session.Branches[3].Amount);
        }

        [Fact]
        public void ViolentConspiracyPutsBranchInPrisonForItsTurns()
        {
            StartFreeScenario();
            // With 25 money the peaceful option is disabled, which leaves only the violent one.
            Session.IncreaseMoney(25 - Session.Money);
            Click("branch3/Button");
            Click("NegativeButton");
            NextSeeded();
            Assert.Contains("[PeacefulButton] (disabled)", Screen);

            Click("ViolentButton");
            var church = Session.Branches[3];
            // The violent choice takes branch 3 out of play: it is inactive, its button refuses
            // clicks and the screen shows it in prison.
            Assert.False(church.IsActive);
            NextSeeded();
            Assert.Contains("В тюрьме", Screen);
            Assert.False(Engine.Click("branch3/Button"));
            Click("SecondButton", 8);

            // After its prison turns the branch is active again, at amount 3.
            EndTurn(1, true);
            Assert.True(church.IsActive);
            Assert.Equal(3, church.Amount);
        }

        [Fact]
        public void EnemyWithEnoughArmyCapturesWeakRegion()
        {
            StartFreeScenario();
            var horde = Session.Nations[1];
            var ryazan = Session.Regions[3];

            EndTurn(3, true);
            // After one turn nation 1 has an army of 2 and region 3 has no owner yet.
            Assert.Equal(2, horde.Army);
            Assert.Null(ryazan.Owner);

            Click("branch2/Button");
            Click("NegativeButton");
            var seen = NextSeeded();
            Assert.Same(horde, ryazan.Owner);
            // The capture costs nation 1 one army, and the seeded screens mention the region and
            // the capture.
            Assert.Equal(1, horde.Army);
            Assert.Contains("Рязань", seen);
            Assert.Contains("захвачен", seen);
        }
    }
}
