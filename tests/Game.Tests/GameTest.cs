using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as the player does, in a persistent folder of its own, and quits it at the end.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string PersistentPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        protected void Start()
        {
            Engine.Reset(PersistentPath);
            UnityEngine.Random.InitState(1);
            new GameObject("ApplicationManager").AddComponent<ApplicationManagerComponent>();
            Engine.Run(5);
        }

        protected void Restart()
        {
            Engine.Quit();
            Start();
        }

        /// <summary>
        /// From the main menu into the free scenario, with its first-time tutorial skipped.
        /// </summary>
        protected void StartFreeScenario()
        {
            Start();
            Click("StartGameButton");
            Click("scenario1/Button");
            if (Visible("SkipButton"))
            {
                Click("SkipButton");
            }
        }

        /// <summary>
        /// Answers the branch's question and presses Next until the branch screen is back.
        /// </summary>
        protected static void PlayTurn(int branchId, bool positive)
        {
            Click("branch" + branchId + "/Button");
            Click(positive ? "PositiveButton" : "NegativeButton");
            while (Engine.Click("NextButton"))
            {
                Engine.Run(3);
            }
        }

        protected static void Click(string path, float seconds = 3)
        {
            Assert.True(Engine.Click(path), "no such control: " + path);
            Engine.Run(seconds);
        }

        protected static bool Visible(string path) => Engine.Find(path) != null;

        protected static string Screen => Engine.Dump();

        protected static Game.Session.Session Session => _.GameController.CurrentSession;

        public void Dispose()
        {
            Engine.Quit();
            Engine.Reset(PersistentPath);
        }
    }
}
