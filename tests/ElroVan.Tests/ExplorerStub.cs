namespace ElroVan.Tests;

/// <summary>
/// Runs an export with stubs/ first on PATH, so its Process.Start("explorer.exe", file) reaches
/// the stand-in script, and returns the file the export handed to it.
/// </summary>
internal static class ExplorerStub
{
    private static readonly object Gate = new();

    public static string Capture(Action export)
    {
        lock (Gate)
        {
            var stubs = FindStubs();
            var log = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            var path = Environment.GetEnvironmentVariable("PATH") ?? "";
            try
            {
                Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + path);
                Environment.SetEnvironmentVariable("EXPLORER_LOG", log);
                export();

                // The script runs in its own process: wait until its whole line is in the log.
                for (int i = 0; i < 200 && !(File.Exists(log) && File.ReadAllText(log).EndsWith('\n')); i++)
                    Thread.Sleep(50);

                return File.ReadAllLines(log).Last();
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.SetEnvironmentVariable("EXPLORER_LOG", null);
            }
        }
    }

    private static string FindStubs()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "stubs", "explorer.exe")))
            dir = dir.Parent;
        return Path.Combine(dir?.FullName ?? throw new DirectoryNotFoundException("stubs/"), "stubs");
    }
}
