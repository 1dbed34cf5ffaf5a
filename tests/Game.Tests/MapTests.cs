/*
 * Checks the map screen: buying forts, planning an attack with part of the army and cancelling it,
 * refusing regions not next to the player's, and the two army formulas. Regions are opened by
 * their zero-based position in the map list, while Session.Regions is keyed by id, so index 0 is
 * region 1 and index 5 is region 6.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapTests : GameTest
    {
        private void OpenRegion(int index)
        {
            StartFreeScenario();
            Click("MapButton");
            Click("Regions[" + index + "]");
        }

        [Fact]
        public void BuildFortRaisesLevelAndDefenceForItsPrice()
        {
            OpenRegion(0);
            Assert.Contains("Москва", Screen);
            Assert.Contains("10 money", Screen);

            Click("BuildFortButton");

            // The fort goes from -1 (none) to 0 for 10 money: 100 becomes 90, defence reads 10 and
            // the next level is priced at 30.
            var moscow = Session.Regions[1];
            Assert.Equal(0, moscow.FortLevel);
            Assert.Equal(10, moscow.TotalDefence);
            Assert.Equal(90, Session.Money);
            Assert.Contains("30 money", Screen);

            Click("BackButton");
            Assert.True(Visible("branch1/Button"));
        }

        [Fact]
        public void UnpaidFortIsNotBuilt()
        {
            OpenRegion(0);
            // 100 - 95 leaves 5, below the 10 price, so both money and fort level stay as they
            // were.
            Session.IncreaseMoney(-95);

            Click("BuildFortButton");

            Assert.Equal(-1, Session.Regions[1].FortLevel);
            Assert.Equal(5, Session.Money);
        }

        [Fact]
        public void PlannedAttackCapturesRegionAtTurnEnd()
        {
            OpenRegion(5);
            Click("AttackButton");
            Assert.Contains("Объявить войну: Литва?", Screen);
            Click("FirstButton");
            // Sending 3 army shows a 38% win chance. It takes 3 from branch 1, which goes from 8
            // to the 5 asserted below.
            Engine.Set("ArmyCountSlider", 3);
            Assert.Contains("38%", Screen);
            Click("ArmyCountButtonOk");

            Assert.Equal(5, Session.Branches[1].Amount);
            Assert.Contains("Поход: Смоленск", Screen);

            // At 100 the planned attack is expected to succeed when the turn ends.
            Session.DelayedPercentage = 100;
            Click("BackButton");
            Click("branch2/Button");
            Click("NegativeButton");
            var money = Session.Money;
            Click("NextButton");

            var smolensk = Session.Regions[6];
            // A captured region has no Owner, like the player's other regions, and takes the
            // scenario color. The capture pays 30 money.
            Assert.Null(smolensk.Owner);
            Assert.Equal(money + 30, Session.Money);
            Assert.Equal(Session.Scenario.Color.Color, smolensk.Informer.TerritoryImage.color);
            Assert.Contains("захвачен", Screen);
            // "не захвачен" is the failure wording and contains the success word, so both checks
            // are needed.
            Assert.DoesNotContain("не захвачен", Screen);
        }

        [Fact]
        public void ArmyCountZeroCancelsPlannedAttackAndReturnsArmy()
        {
            OpenRegion(3);
            Click("AttackButton");
            Engine.Set("ArmyCountSlider", 3);
            Click("ArmyCountButtonOk");

            Click("Regions[3]");
            Click("AttackButton");
            // Reopening the attack shows the slider at the 3 already planned. Setting 0 and
            // confirming cancels the plan and returns the army to 8.
            Assert.Contains("ArmyCountSlider = 3", Screen);
            Engine.Set("ArmyCountSlider", 0);
            Click("ArmyCountButtonOk");

            Assert.Equal(8, Session.Branches[1].Amount);
            Assert.Empty(Session.DelayedAttacks);
            Assert.DoesNotContain("Поход: Казань", Screen);
        }

        [Fact]
        public void RegionNotNextToOursIsRefused()
        {
            OpenRegion(4);
            Click("AttackButton");

            Assert.Contains("не граничит", Screen);
            Assert.False(Visible("ArmyCountSlider"));
            Assert.Empty(Session.DelayedAttacks);
        }

        [Fact]
        public void WinRateAndArmyNeededFollowTheirExamples()
        {
            var session = new Game.Session.Session();

            // Worked examples checked to three decimal places on a bare Session, with no scenario
            // loaded: a 40% win rate for (30, 70, 10) and 66.667 army needed for (100, 10).
            Assert.Equal(40f, session.CalculateWinRate(30, 70, 10), 3);
            Assert.Equal(66.667f, session.CalculateArmyNeeded(100, 10), 3);
        }
    }
}
