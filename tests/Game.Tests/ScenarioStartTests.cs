/*
 * Drives the game through its GUI from the main menu to check how a scenario opens. A free
 * scenario starts at once. A paid one starts only when a purchase is switched on. A locked one
 * opens only once another scenario is recorded as completed. The tutorial shown on entry can be
 * paged and skipped, and it is remembered across restarts. Each test begins with Start and then
 * reads Session, Screen and Visible to check the result.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class ScenarioStartTests : GameTest
    {
        [Fact]
        public void FreeScenarioStartsFromMainMenuWithTutorialOnTop()
        {
            Start();
            Click("StartGameButton");
            Assert.Contains("Орда", Screen);
            Click("scenario1/Button");

            Assert.Equal(1, Session.Scenario.Id);
            Assert.Equal(100, Session.Money);
            Assert.Equal(0, Session.Turn);
            // Amounts are compared in the order Session.Branches yields its values, so this
            // depends on that order as well as on the starting amounts.
            Assert.Equal(new[] {8, 15, 4}, Session.Branches.Values.Select(b => b.Amount));
            Assert.True(Visible("branch3/Button"));
            Assert.Contains("Церковь", Screen);
            Assert.True(Visible("Page1/NextButtons[0]"));
        }

        [Fact]
        public void PremiumScenarioStartsOnlyOncePaid()
        {
            Start();
            Click("StartGameButton");
            Click("scenario2/Button");
            // A failed purchase creates no session and leaves the scenario list open with the
            // failure message.
            Assert.Null(Session);
            Assert.Contains("Покупка не удалась", Screen);
            Assert.True(Visible("scenario2/Button"));

            Click("SecondButton");
            // The flag is static, so it is reset in finally; otherwise later tests would also see
            // purchases succeed.
            StandardPurchasingModule.PurchasesSucceed = true;
            try
            {
                Click("scenario2/Button");
            }
            finally
            {
                StandardPurchasingModule.PurchasesSucceed = false;
            }
            Assert.Equal(2, Session.Scenario.Id);
        }

        [Fact]
        public void ScenarioLockedByAnotherOpensOnceThatOneIsCompleted()
        {
            Start();
            Click("StartGameButton");
            // Engine.Click reports whether the click took effect, and a locked scenario button
            // refuses it.
            Assert.False(Engine.Click("scenario3/Button"));
            Assert.True(Visible("scenario3/LockText"));

            // Scenario 1 is marked completed directly in the global data, and Restart is needed so
            // the scenario list is built again from it.
            _.DataProvider.GlobalData.CompletedScenarios[1] = Helpers.Tuple.Create(150, 1);
            Restart();
            Click("StartGameButton");
            Assert.False(Visible("scenario3/LockText"));
            Click("scenario3/Button");
            Assert.Equal(3, Session.Scenario.Id);
        }

        [Fact]
        public void TutorialPagesMoveCloseAndStayShownAfterRestart()
        {
            Start();
            Click("StartGameButton");
            Click("scenario1/Button");
            Assert.False(Visible("NextButtons[1]"));

            Click("NextButtons[0]");
            Assert.True(Visible("Page2/NextButtons[1]"));
            Assert.False(Visible("Page1"));
            Click("PrevButton");
            Assert.True(Visible("Page1"));
            Click("NextButtons[0]");
            Click("NextButtons[1]");
            Assert.False(Visible("SkipButton"));
            // Finishing the last page records the tutorial as shown, which is why it stays hidden
            // after the Restart below.
            Assert.True(_.DataProvider.GlobalData.IsTutorialShown);

            // TutorialButton reopens the tutorial on demand at its first page, and SkipButton then
            // closes it.
            Click("TutorialButton");
            Assert.True(Visible("Page1"));
            Click("SkipButton");
            Assert.False(Visible("SkipButton"));

            Restart();
            Click("StartGameButton");
            Click("scenario1/Button");
            Assert.False(Visible("SkipButton"));
        }
    }
}
