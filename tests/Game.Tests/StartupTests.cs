/*
 * Covers startup and the helpers it relies on: the main menu shown first, tasks and conditions
 * created from their type values, interval strings turned into id lists, callback steps run one
 * after another, and data saved and loaded through SaveController.
 */
using System;
using System.Collections.Generic;
using DataProvider.Game;
using DataProvider.Save;
using Game.Condition;
using Game.Condition.Base;
using Game.Task;
using Game.Task.Base;
using Helpers.Extension;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartupTests : GameTest
    {
        [Fact]
        public void GameStartsIntoMainMenuWithStartButton()
        {
            Start();

            Assert.True(Visible("StartGameButton"));
            Assert.False(Visible("LoadingContainer"));
            Assert.False(Visible("LoadGameButton"));
        }

        [Fact]
        public void TasksAndConditionsAreCreatedByType()
        {
            Assert.IsType<MoneyTask>(BaseTask.Create<BaseTask>(TaskType.Money));
            Assert.IsType<BranchRandomTask>(BaseTask.Create<BaseTask>(TaskType.BrachRandom));
            Assert.IsType<AndCondition>(BaseCondition.Create<BaseCondition>(ConditionType.And));
            Assert.IsType<TurnCondition>(BaseCondition.Create<BaseCondition>(ConditionType.Turn));
        }

        [Fact]
        public void IntervalsParseIntoEveryId()
        {
            // Each bracket is an inclusive range, so [2-2] gives 2, [5-5] gives 5 and [8-40] gives
            // 33 ids, 35 in all, in ascending order.
            var ids = "[2-2][5-5][8-40]".ParseInterval();

            Assert.Equal(35, ids.Count);
            Assert.Equal(new[] {2, 5, 8, 9}, ids.GetRange(0, 4));
            Assert.Equal(40, ids[ids.Count - 1]);
        }

        [Fact]
        public void StepsRunOneByOneThenDone()
        {
            var order = new List<string>();
            Action pending = null;
            // The first step keeps its continuation instead of calling it, so nothing after it
            // runs until pending is invoked.
            var steps = new List<Action<Action>>
            {
                next => { order.Add("a"); pending = next; },
                next => { order.Add("b"); next(); }
            };

            steps.InvokeAllByOne(() => order.Add("done"));
            Assert.Equal(new[] {"a"}, order);

            // Invoking the kept continuation runs the second step, which calls its own
            // continuation at once, and then the final callback.
            pending();
            Assert.Equal(new[] {"a", "b", "done"}, order);
        }

        [Fact]
        public void SaveControllerSavesLoadsAndRefusesUnknownTypes()
        {
            // The engine is reset to PersistentPath so the first load finds no saved data and
            // returns a default with HelpAdvice at 0.
            Engine.Reset(PersistentPath);

            Assert.Equal(0, SaveController.Load<GlobalData>().HelpAdvice.Value);

            var data = new GlobalData {IsTutorialShown = true};
            data.HelpAdvice.Value = 4;
            data.CompletedScenarios[1] = Helpers.Tuple.Create(250, 2);
            SaveController.Save(data);

            var loaded = SaveController.Load<GlobalData>();
            Assert.True(loaded.IsTutorialShown);
            Assert.Equal(4, loaded.HelpAdvice.Value);
            Assert.Equal(250, loaded.CompletedScenarios[1].Item1);

            // Loading a type that was never saved returns null rather than throwing.
            Assert.Null(SaveController.Load<Unknown>());
        }

        private class Unknown
        {
        }
    }
}
