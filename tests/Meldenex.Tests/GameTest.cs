using System;
using System.IO;
using meldenex.control;
using meldenex.example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace meldenex.tests {
    // A game joined as the example joins it, each in a folder of its own.
    public static class GameTest {
        /// <summary>
        /// A new folder for each call, so saves never mix between tests.
        /// </summary>
        public static string NewFolder() {
            return Path.Combine(Path.GetTempPath(), "meldenex-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Passing the same folder again is how a restart is tested.
        /// </summary>
        public static GameControl Start(string folder = null) {
            return Scene.Build(folder ?? NewFolder());
        }
    }
}
