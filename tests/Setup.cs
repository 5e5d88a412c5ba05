// In-process tests share the engine stand-in and the game's singletons, so they run one at a time
// with their own PlayerPrefs file.
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class Setup
{
    [ModuleInitializer]
    internal static void Init()
    {
        System.Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Directory.CreateTempSubdirectory("snakerace-tests").FullName, "prefs.json"));
    }
}
