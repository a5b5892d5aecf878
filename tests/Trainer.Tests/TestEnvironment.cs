using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Trainer.Tests
{
    /// <summary>
    /// Tests that set the static CommonSettings run one at a time.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public sealed class CommonSettingsCollection
    {
        public const string Name = "CommonSettings";
    }

    internal static class TestEnvironment
    {
        /// <summary>
        /// How long a test waits for background work: tests run while the WPF projects build, on 2 cores.
        /// </summary>
        public const int TimeoutMs = 20000;

        public static string NewProjectDirectory()
        {
            // A fresh Guid per call keeps tests from sharing files. The directories are not
            // deleted afterwards.
            var directory = Path.Combine(Path.GetTempPath(), "trainer-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory;
        }

        public static bool WaitFor(Func<bool> condition, int timeoutMs = TimeoutMs)
        {
            var stopwatch = Stopwatch.StartNew();
            while (stopwatch.ElapsedMilliseconds < timeoutMs)
            {
                if (condition())
                {
                    return true;
                }
                // The 20 ms poll keeps the wait responsive without spinning a core.
                Thread.Sleep(20);
            }
            // One last check after the deadline, so a condition that becomes true right at timeout
            // still passes.
            return condition();
        }
    }
}
