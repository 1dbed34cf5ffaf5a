/*
 * Tracks the help advice the player can spend, which is the sum of a persistent global count and a
 * per-session count. Spending takes from the session pool first and then the global pool, records
 * the usage on the session, raises OnHelpAdviceCountUpdate with the new total and saves prefs.
 * Running short opens the shop instead. It also filters task lists down to tasks without negative
 * amounts.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Game.Task.Base;
using Game.Task;
using Helpers.Extension;

namespace Game.Manager
{
    public class HelpAdviceManager
    {
        private readonly GameController _controller;

        /// <summary>
        /// Raised with the combined total after each add or spend.
        /// </summary>
        public event Action<int> OnHelpAdviceCountUpdate;
        public int HelpAdviceCount
        {
            get
            {
                // Outside a session only the global count is available.
                var result = _.DataProvider.GlobalData.HelpAdvice.Value;
                if (_.GameController.CurrentSession != null)
                {
                    result += _.GameController.CurrentSession.SessionHelpAdvice;
                }

                return result;
            }
        }

        public HelpAdviceManager(GameController gameController)
        {
            _controller = gameController;
        }

        public void AddAmount(int amount)
        {
            _.DataProvider.GlobalData.HelpAdvice.Value += amount;
            OnHelpAdviceCountUpdate.SafeInvoke(HelpAdviceCount);
            _.DataProvider.GlobalData.PrefSave();
        }

        /// <summary>
        /// Rejects concrete-branch, random-branch and money tasks whose Amount is below zero; any
        /// other task type passes.
        /// </summary>
        private bool HasNoNegativeAmount(DataProvider.Entries.TaskEntry taskEntry)
        {
            var task = taskEntry.Data;
            if (task is BrachConcreteTask && ((BrachConcreteTask) task).Amount < 0)
            {
                return false;
            }

            if (task is BranchRandomTask && ((BranchRandomTask) task).Amount < 0)
            {
                return false;
            }

            if (task is MoneyTask && ((MoneyTask) task).Amount < 0)
            {
                return false;
            }

            return true;
        }

        public ReadOnlyCollection<DataProvider.Entries.TaskEntry> GetChangedTasks(ReadOnlyCollection<DataProvider.Entries.TaskEntry> tasks)
        {
            return new ReadOnlyCollection<DataProvider.Entries.TaskEntry>(tasks.Where(HasNoNegativeAmount).ToList());
        }

        public bool HaveHelpAdvice() { return HaveHelpAdvice(1); }

        public bool HaveHelpAdvice(int count) { return HelpAdviceCount >= count; }

        public void TryAcquireHelpAdvice() { _.GameController.ScenarioController.ShopSetActive(true, false); }

        public bool TryUseHelpAdvice() { return TryUseHelpAdvice(1); }

        /// <summary>
        /// With session 1 and global 3, spending 2 leaves session 0 and global 2.
        /// </summary>
        public bool TryUseHelpAdvice(int count)
        {
            if (HaveHelpAdvice(count) == false)
            {
                // Opens the non-full shop so the player can get more; nothing is spent.
                TryAcquireHelpAdvice();
                return false;
            }

            // Each use counts against the session, and any use denies the third star in
            // CalculateStars.
            _controller.CurrentSession.AdviceUsedTimes += count;
            for (int i = 0; i < count; i++)
            {
                if (_.GameController.CurrentSession.SessionHelpAdvice > 0)
                {
                    _.GameController.CurrentSession.SessionHelpAdvice--;
                }
                else
                {
                    _.DataProvider.GlobalData.HelpAdvice.Value--;
                }
            }
            
            OnHelpAdviceCountUpdate.SafeInvoke(HelpAdviceCount);
            _.DataProvider.GlobalData.PrefSave();
            return true;
        }
    }
}
