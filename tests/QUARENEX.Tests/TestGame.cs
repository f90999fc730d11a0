/*
 * Shared test helper: builds the game's scene through the host in a fresh save folder and drives it
 * with the host's commands, as a player at the prompt would. Tests share the engine's static state,
 * so they run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melsatra;
using QUARENEX.Host;
using QUARENEX.Services;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QUARENEX.Tests
{
    public static class TestGame
    {
        /// Starts the game on a new save (or on the given folder, to start a save again), with
        /// cheats on if asked.
        public static string Start(string dataDir = null, bool enableCheat = false)
        {
            dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "quarenex-test-" + Guid.NewGuid().ToString("N"));
            Scene.Build(dataDir, enableCheat);
            return dataDir;
        }

        /// Starts a new save with a named player whose creation and first tutorials are done.
        public static string StartPlayed(bool enableCheat = false)
        {
            string dataDir = Start(null, enableCheat);
            Run("tap CreatePlayerPanelView.OnFemaleButtonClick", "tap CreatePlayerPanelView.OnNextButtonClick",
                "type CreatePlayerPanelView.PlayerNameText Ann", "tap CreatePlayerPanelView.OnConfirmNameButtonClick",
                "tap CreatePlayerPanelView.OnConfirmPlayerButtonClick", "wait 3");
            foreach (var tutorial in Service.UserTutorialDict.Values)
            {
                Service.CheckFinishTutorial(tutorial.TutorialName);
            }
            Run("wait 1");
            return dataDir;
        }

        /// Runs each command and returns the output of the last; a tap that throws fails the test.
        public static string Run(params string[] lines)
        {
            string output = "";
            foreach (string line in lines)
            {
                output = Commands.Execute(line);
                Assert.False(output != null && output.StartsWith("error:"), line + " -> " + output);
            }
            return output;
        }

        public static string Screen()
        {
            return Commands.Execute("screen");
        }

        public static UserService Service => SC.Resolve<UserService>();

        /// The active components of type T, in the order the host numbers them.
        public static List<T> Active<T>() where T : Component
        {
            return Scene.AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToList();
        }

        /// Taps the method on the active view of type T that matches, by its index as the host counts.
        public static string Tap<T>(Func<T, bool> which, string call) where T : Component
        {
            int index = Active<T>().FindIndex(x => which(x)) + 1;
            Assert.True(index > 0, "no active " + typeof(T).Name + " matches");
            return Run("tap " + typeof(T).Name + "#" + index + "." + call);
        }
    }
}
