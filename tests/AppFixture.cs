using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts what the README's start command starts, on this machine only: the server stand-in on a
/// free port and a socat pty pair whose one end is COM3 in the player's working folder. The tests
/// then load scenes directly, behind the licence check.
/// </summary>
public class AppFixture : IDisposable
{
    public readonly string strDir = Path.Combine(Path.GetTempPath(), "campus-tests-" + Environment.ProcessId);
    Process socat;
    Process server;

    public AppFixture()
    {
        string strRun = Path.Combine(strDir, "run");
        Directory.CreateDirectory(strRun);
        socat = start("socat", "pty,raw,echo=0,link=" + strRun + "/COM3 pty,raw,echo=0,link=" + strRun + "/bus");
        // Waits at most 50 × 100 ms = 5 s for socat to create the bus link, then goes on whether
        // or not it exists.
        for (int i = 0; i < 50 && !File.Exists(strRun + "/bus"); i++)
            Thread.Sleep(100);
        // The port lies in 20000 to 39999; for example, process id 45678 gives 20000 + 45678 %
        // 20000 = 25678.
        int port = 20000 + Environment.ProcessId % 20000;
        // The server's build output folder is found by replacing the tests folder segment of this
        // assembly's own path with stubs/Servers.
        string strServer = AppContext.BaseDirectory.Replace(Path.DirectorySeparatorChar + "tests" + Path.DirectorySeparatorChar,
            Path.DirectorySeparatorChar + "stubs" + Path.DirectorySeparatorChar + "Servers" + Path.DirectorySeparatorChar);
        server = start("dotnet", Path.Combine(strServer, "Servers.dll") + " --port " + port + " --data " + strDir + " --pty " + strRun + "/bus");
        // The first line the server prints must be exactly ready; otherwise both processes are
        // killed and the folder is removed before throwing.
        if (server.StandardOutput.ReadLine() != "ready")
        {
            Dispose();
            throw new InvalidOperationException("the server stand-in did not start: " + strServer);
        }
        Environment.SetEnvironmentVariable("CAMPUS_DATA_DIR", Path.Combine(strDir, "persistent"));
        Environment.SetEnvironmentVariable("CAMPUS_OUTSIDE_HOST", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("CAMPUS_PRIVATE_KEY", Path.Combine(strDir, "keys", "app_private.xml"));
        Environment.SetEnvironmentVariable("CAMPUS_PUBLIC_KEY", Path.Combine(strDir, "keys", "server_public.xml"));
        // Tests open COM3 by a relative name, so it resolves to the socat link in this folder.
        Environment.CurrentDirectory = strRun;
        Program.ApplySettings();
        Program.RegisterScenes();
    }

    static Process start(string strFile, string strArgs)
    {
        var info = new ProcessStartInfo(strFile, strArgs) { RedirectStandardOutput = true, UseShellExecute = false };
        return Process.Start(info);
    }

    public void Dispose()
    {
        foreach (Process pro in new[] { server, socat })
        {
            pro.Kill(true);
            pro.WaitForExit();
        }
        Directory.Delete(strDir, true);
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFixture>
{
}
