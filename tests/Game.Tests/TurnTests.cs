/*
 * Plays single turns of the free scenario through the GUI and checks the money and branch amounts
 * after an answer. It also checks the texts on the branch, money and turn widgets, and the move to
 * the next turn and its save. Other tests cover how an advice removes the losses of an answer,
 * which advice pool pays for it, and what happens when a branch has no question. TextOf reads a
 * Text component by path, and Amounts lists branch amounts in the order Session.Branches yields
 * them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TurnTests : GameTest
    {
        private static string TextOf(string path) => Engine.Find(path).GetComponent<Text>().text;

        private static int[] Amounts => Session.Branches.Values.Select(b => b.Amount).ToArray();

        [Fact]
        public void AnsweredTurnShowsResultsStartsNextTurnAndSaves()
        {
            StartFreeScenario();
            Click("branch2/Button");
            Assert.Contains("Крестьяне просят снизить подати.", Screen);
            Assert.Equal("1476", TextOf("YearText"));
            Assert.Equal("Отказать", TextOf("NegativeButton/NegativeText"));

            Click("NegativeButton");
            // Answer: +30 money, Народ -2; end of turn: -20 money, level-0 buildings +10 money and Армия +1.
            Assert.Equal(120, Session.Money);
            Assert.Equal(new[] {9, 13, 4}, Amounts);
            Assert.Equal("-2", TextOf("branch2/Change"));
            Assert.Equal("+1", TextOf("branch1/Change"));
            Assert.Equal("20", TextOf("MoneyText"));
            Assert.Equal(0, Session.Turn);

            // Pressing Next until it is gone steps through the result screens, and the extra
            // Run(5) lets the next turn begin.
            while (Engine.Click("NextButton"))
            {
                Engine.Run(3);
            }
            Engine.Run(5);
            Assert.Equal(1, Session.Turn);
            Assert.Equal("4", TextOf("TurnCounter"));
            // On the new turn branch 2's button is not interactable while branch 1's is.
            Assert.False(Engine.Find("branch2/Button").GetComponent<Button>().interactable);
            Assert.True(Engine.Find("branch1/Button").GetComponent<Button>().interactable);

            Restart();
            // After Restart the load button names the saved scenario, showing the finished turn
            // was saved.
            Assert.Contains("Русь", TextOf("LoadGameButton/LoadGameButtonText"));
        }

        [Fact]
        public void AdviceDropsLossesAndSpendsSessionAdviceFirst()
        {
            StartFreeScenario();
            _.DataProvider.GlobalData.HelpAdvice.Value = 1;
            Click("branch1/Button");
            Click("AdviceButton");

            // Session advice is spent first: it falls to 2 while the global count stays at 1, and
            // the counter shows their sum, 3.
            Assert.Equal(2, Session.SessionHelpAdvice);
            Assert.Equal(1, _.DataProvider.GlobalData.HelpAdvice.Value);
            Assert.Equal("3", TextOf("AdviceCounter"));
            // Positive: Армия +2 and -50 money; negative: Армия -1 and Народ -1.
            Assert.Equal("branch_1 +2", TextOf("PositiveTasks"));
            // With the advice the negative side lists no tasks and the positive side loses its
            // money cost.
            Assert.Equal("", TextOf("NegativeTasks"));

            Click("PositiveButton");
            // Without the -50: -20 end of turn, +10 buildings, +10 for Народ at 15.
            Assert.Equal(100, Session.Money);
            // Branch 1 goes from 8 to 11: +2 from the answer and +1 at the end of the turn.
            Assert.Equal(11, Session.Branches[1].Amount);
        }

        [Fact]
        public void AdviceSpendsGlobalAdviceThenOpensShopWhenNoneLeft()
        {
            StartFreeScenario();
            // With no session advice left, the advice comes from the global count, which falls to
            // 0 without opening the shop.
            Session.SessionHelpAdvice = 0;
            _.DataProvider.GlobalData.HelpAdvice.Value = 1;
            Click("branch3/Button");
            Click("AdviceButton");
            Assert.Equal(0, _.DataProvider.GlobalData.HelpAdvice.Value);
            Assert.False(Visible("CloseButtons[0]"));

            Click("PositiveButton");
            while (Engine.Click("NextButton"))
            {
                Engine.Run(3);
            }
            Engine.Run(5);
            Click("branch1/Button");
            Click("AdviceButton");
            // With both pools empty, the advice button opens the shop view without the full list
            // and shows no tasks; only the one earlier advice is counted as used.
            Assert.True(Visible("CloseButtons[0]"));
            Assert.DoesNotContain("Все товары", Screen);
            Assert.Equal("", TextOf("PositiveTasks"));
            Assert.Equal(1, Session.AdviceUsedTimes);
        }

        [Fact]
        public void BranchWithoutQuestionLogsAndKeepsBranchScreen()
        {
            StartFreeScenario();
            // Branch 1's question for turn 0 is removed, so clicking branch 1 logs a per-branch
            // message. Removing turn 0's entries entirely then makes branch 2 log the turn-level
            // message.
            Session.Questions[0].Remove(1);
            var before = Screen;
            var error = Console.Error;
            var log = new StringWriter();
            // Console.Error is swapped for a StringWriter to capture the log, and restored in
            // finally so later tests write to the real stream.
            Console.SetError(log);
            try
            {
                Click("branch1/Button");
                Session.Questions.Remove(0);
                Click("branch2/Button");
            }
            finally
            {
                Console.SetError(error);
            }

            // Neither click leaves the branch screen.
            Assert.Equal(before, Screen);
            Assert.Contains("NO question for turn#0 branch#1", log.ToString());
            // Carriage returns are removed so the newline check holds whichever line ending the
            // log uses.
            Assert.Contains("NO question for turn#0\n", log.ToString().Replace("\r", ""));
        }
    }
}
