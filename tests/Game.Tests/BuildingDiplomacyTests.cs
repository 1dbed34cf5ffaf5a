/*
 * Drives the game through its screens by clicking named UI objects, then checks both the session
 * state and the texts shown for building upgrades and diplomacy. Each test starts a fresh free
 * scenario. Some tests first shift the money with Session.IncreaseMoney so it lands on one side of
 * a price or a trade condition. Relations are always read as a nation's relation toward id -1, the
 * side the diplomacy buttons change.
 */
using DataProvider.Entries;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BuildingDiplomacyTests : GameTest
    {
        /// <summary>
        /// Finds the object by path and reads its Text component, so the path must name an object
        /// that has one.
        /// </summary>
        private static string TextOf(string path) => Engine.Find(path).GetComponent<Text>().text;

        /// <summary>
        /// The relation is read from the nation's side toward -1, which is the value the
        /// ToFriendly, ToNeutral and ToEnemy buttons change in these tests.
        /// </summary>
        private static NationEntry.Relations Relation(int nationId) => Session.Nations[nationId].GetRelationWith(-1);

        [Fact]
        public void UpgradePaysRaisesLevelAndShowsNewProduction()
        {
            StartFreeScenario();
            Click("BuildingsButton");
            Click("building1/Button");
            // At level 0, building1 shows 10 money of production; the upgrade below should double
            // it.
            Assert.Equal("10 money", TextOf("InfoInformer/Production"));

            Click("InfoInformer/UpgradeButton");

            // The free scenario starts with 100 money (see the fort price in MapTests), so this
            // first upgrade cost 40: 100 - 40 = 60. Level is zero-based internally, while the
            // informer shows Level + 1.
            Assert.Equal(60, Session.Money);
            Assert.Equal(1, Session.Buildings[1].Level);
            Assert.Equal("2", TextOf("InfoInformer/Level"));
            Assert.Equal("20 money", TextOf("InfoInformer/Production"));
            Assert.Equal("80 money", TextOf("UpgradeContainer/UpgradePrice"));
            Click("InfoInformer/CloseButton");
            // The building list is checked after closing, to see that it also picked up the new
            // level and not just the informer.
            Assert.Equal("2", TextOf("building1/Level"));
        }

        [Fact]
        public void UnaffordableUpgradeKeepsMoneyAndLevelAndSaysSo()
        {
            StartFreeScenario();
            // 100 - 70 leaves 30, below the 40 the first upgrade of building1 costs.
            Session.IncreaseMoney(-70);
            Click("BuildingsButton");
            Click("building1/Button");

            Click("InfoInformer/UpgradeButton");

            Assert.Equal(30, Session.Money);
            Assert.Equal(0, Session.Buildings[1].Level);
            Assert.Equal("Не хватает ресурсов", TextOf("MessageText"));
        }

        [Fact]
        public void LastLevelHidesPriceAndUpgrade()
        {
            StartFreeScenario();
            Click("BuildingsButton");
            Click("building2/Button");
            // building2 has exactly one upgrade left, from 0 to 1, so the price is shown only
            // until this click.
            Assert.True(Visible("UpgradeContainer/UpgradePrice"));

            Click("InfoInformer/UpgradeButton");

            Assert.False(Visible("UpgradeContainer"));
            Assert.False(Visible("UpgradeProductionContainer"));
            Assert.True(Visible("MaxLevelContainer"));
            // Engine.Click returns false here because the upgrade button can no longer be pressed.
            // The session method refuses as well, so the cap holds even without the UI.
            Assert.False(Engine.Click("InfoInformer/UpgradeButton"));
            Assert.False(Session.TryIncreaseBuildingLevel(2));
            Assert.Equal(1, Session.Buildings[2].Level);
        }

        [Fact]
        public void DiplomacyOpensFromBranchAndBuildingScreensWithRelations()
        {
            StartFreeScenario();
            Click("DiplomacyButton");
            Assert.Contains("Дипломатия", Screen);
            // The nation at war has its name tinted 192/57/43 out of 255, while the neutral second
            // nation stays white. The relation icons use sprites named after the relation.
            Assert.Equal(new Color(192 / 255f, 57 / 255f, 43 / 255f), Engine.Find("NationName").GetComponent<Text>().color);
            Assert.Equal(Color.white, Engine.Find("NationName#2").GetComponent<Text>().color);
            Assert.Equal("Icons/enemy", Engine.Find("RelationImage").GetComponent<Image>().sprite.name);
            Assert.Equal("Icons/neutral", Engine.Find("RelationImage#2").GetComponent<Image>().sprite.name);

            Click("InfoButton");
            Assert.Equal("Лидер: Ахмат", TextOf("NationInformer/LeaderName"));
            Assert.Equal("15 money", TextOf("NationInformer/TradeTasks"));
            // Opening the warring nation shows only the War section's buttons; the Neutral section
            // stays hidden.
            Assert.True(Visible("War/ToNeutralButton[0]"));
            Assert.False(Visible("Neutral"));

            Click("DiplomacyScreen/CloseButton");
            // Diplomacy must also open from the buildings screen, not only from the branch screen
            // it was first reached from.
            Click("BuildingsButton");
            Click("DiplomacyButton");
            Assert.True(Visible("InfoButton#2"));
        }

        [Fact]
        public void TradeFollowsTradeCondition()
        {
            StartFreeScenario();
            // 100 - 60 leaves 40 money, where nation 2 refuses trade. The +10 below brings it to
            // 50, where the same request is accepted.
            Session.IncreaseMoney(-60);
            Click("DiplomacyButton");
            Click("InfoButton#2");

            Click("ToFriendlyButton[0]");
            Assert.Equal(NationEntry.Relations.Neutral, Relation(2));
            Assert.Equal("Литва не соглашается на предложенный торговый союз", TextOf("MessageText"));
            // FirstButton dismisses the refusal message before the second try.
            Click("FirstButton");

            Session.IncreaseMoney(10);
            Click("InfoButton#2");
            Click("ToFriendlyButton[0]");
            Assert.Equal(NationEntry.Relations.Friendly, Relation(2));
            Assert.False(Visible("MessageText"));
            Click("InfoButton#2");
            // Once nation 2 is friendly, its informer shows the Trade section, whose second button
            // turns it into an enemy.
            Assert.True(Visible("Trade/ToEnemyButton[1]"));
        }

        [Fact]
        public void PeaceRefusedWhilePeaceConditionFails()
        {
            StartFreeScenario();
            Click("DiplomacyButton");
            Click("InfoButton");

            // The peace condition fails in a fresh scenario, so nation 1 stays Enemy and a refusal
            // is shown.
            Click("ToNeutralButton[0]");

            Assert.Equal(NationEntry.Relations.Enemy, Relation(1));
            Assert.Equal("Орда не соглашается на перемирие", TextOf("MessageText"));
        }

        [Fact]
        public void DeclaringWarAlwaysPasses()
        {
            StartFreeScenario();
            // With money at 0, declaring war still succeeds and shows no message, since war
            // carries no condition.
            Session.IncreaseMoney(-100);
            Click("DiplomacyButton");
            Click("InfoButton#2");

            Click("ToEnemyButton[0]");

            Assert.Equal(NationEntry.Relations.Enemy, Relation(2));
            Assert.False(Visible("MessageText"));
        }

        [Fact]
        public void LeavingTheGameClosesDiplomacy()
        {
            StartFreeScenario();
            Click("DiplomacyButton");

            // Leaving the campaign from settings while diplomacy is open must land on the main
            // menu without leaving the nation list visible.
            Click("SettingsButton");
            Click("ExitCampaingButton");
            Click("FirstButton");

            Assert.True(Visible("StartGameButton"));
            Assert.False(Visible("InfoButton"));
        }
    }
}
