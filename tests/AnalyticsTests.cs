/*
 * Starts the stats server as a separate dotnet process once for the whole test class, points the
 * process-wide http_proxy variable at it, and checks the lines it prints after JALNEBEXProc posts.
 * Each test reads only the lines printed after its own instance was built, then plays frames until
 * the expected line appears or 15 seconds pass. One test instead points the proxy at a closed port
 * and then at a one-connection loopback server that answers resultcode 0. It reads the console to
 * see that no install is recorded in either case.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The stats server stand-in, started for these tests on a free loopback port; its printed lines are kept.</summary>
public sealed class StatsServerProcess : IDisposable
{
    readonly Process _process;
    readonly List<string> _lines = new List<string>();
    public readonly string Proxy;

    public StatsServerProcess()
    {
        // Port 0 lets the OS pick a free loopback port; the listener is stopped so that the server
        // process can bind that port.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        // Swaps the tests/bin part of this assembly's output folder for stubs/StatsServer/bin, so
        // the server's build folder with the same configuration and framework subfolders is used.
        var dll = AppContext.BaseDirectory.Replace(Path.Combine("tests", "bin"), Path.Combine("stubs", "StatsServer", "bin")) + "StatsServer.dll";
        _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {port}") { RedirectStandardOutput = true, UseShellExecute = false });
        // The handler runs on another thread, so the list is locked here and in Lines; a null Data
        // marks the end of output.
        _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
        _process.BeginOutputReadLine();
        var until = DateTime.Now.AddSeconds(30);
        while (!Lines.Any(l => l.Contains("listening")) && DateTime.Now < until) Thread.Sleep(20);
        Proxy = "http://127.0.0.1:" + port;
    }

    public string[] Lines { get { lock (_lines) return _lines.ToArray(); } }

    public void Dispose()
    {
        _process.Kill();
        _process.Dispose();
    }
}

/// <summary>JALNEBEXProc's posts against the stats server stand-in.</summary>
public class AnalyticsTests : GameTest, IClassFixture<StatsServerProcess>
{
    readonly StatsServerProcess _server;
    readonly int _from;

    public AnalyticsTests(StatsServerProcess server)
    {
        _server = server;
        // xUnit builds a new instance for each test while the fixture is shared, so this index
        // marks where this test's output begins.
        _from = server.Lines.Length;
        Environment.SetEnvironmentVariable("http_proxy", server.Proxy);
    }

    /// <summary>The lines the server printed during this test.</summary>
    string[] Printed => _server.Lines.Skip(_from).ToArray();

    /// <summary>Plays frames (the posts' coroutines) until done, for at most 15 seconds.</summary>
    static void Until(Func<bool> done)
    {
        var until = DateTime.Now.AddSeconds(15);
        while (!done() && DateTime.Now < until)
        {
            // Each frame lets the posts' coroutines advance; the short sleep leaves time for the
            // network and the server's output thread.
            Commands.Frames(1);
            Thread.Sleep(2);
        }
        // Fails the test if the 15 seconds ran out first.
        Assert.True(done());
    }

    void UntilPrinted(string text) => Until(() => Printed.Any(l => l.Contains(text)));

    [Fact]
    public void InstallIsPostedOnceThenEvents()
    {
        Load("Level2");
        var proc = new JALNEBEXProc(GameManager.getInstance());
        Until(proc.checkSendInstall);
        proc.SendProc(EProcType.OpenLevel, "2", "x");
        UntilPrinted("proc=OpenLevel par1=2 par2=x");
        new JALNEBEXProc(GameManager.getInstance()).SendProcASync(EProcType.ExitApplication, "1");
        UntilPrinted("proc=ExitApplication par1=1 par2=-");
        // The install line must be the first this test printed and must appear only once, even
        // though two JALNEBEXProc objects were made.
        Assert.StartsWith("install", Printed[0]);
        Assert.Single(Printed, l => l.StartsWith("install"));
    }

    [Fact]
    public void InstallIsPostedAgainForANewVersion()
    {
        Load("Level2");
        PlayerPrefs.SetString("jalnebex_sendInstall", "0.0.0"); // an older version was reported
        var proc = new JALNEBEXProc(GameManager.getInstance(), false);
        // With an older version stored, checkSendInstall is false; after SendInstallAsync and one
        // frame it is true, before the server has printed the line.
        Assert.False(proc.checkSendInstall());
        proc.SendInstallAsync();
        Commands.Frames(1);
        Assert.True(proc.checkSendInstall());
        UntilPrinted("install device=");
    }

    /// <summary>A one-post server on a loopback port that answers resultcode 0 (refused).</summary>
    static string Refuser()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        listener.AcceptTcpClientAsync().ContinueWith(accepted =>
        {
            using var stream = accepted.Result.GetStream();
            var buffer = new byte[65536];
            var request = "";
            while (!request.EndsWith("--\r\n")) request += Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer));
            var body = "<result><resultcode>0</resultcode><message>refused</message></result>";
            stream.Write(Encoding.UTF8.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n{body}"));
            listener.Stop();
        });
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    [Fact]
    public void ARefusedOrUnreachablePostStoresNothing()
    {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            Load("Level2");
            // Nothing is expected to listen on loopback port 9, so the post fails with a request
            // error.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
            var proc = new JALNEBEXProc(GameManager.getInstance());
            Until(() => log.ToString().Contains("JALNEBEX Request Error"));
            Assert.False(proc.checkSendInstall());

            Environment.SetEnvironmentVariable("http_proxy", Refuser());
            proc.SendInstall();
            Until(() => log.ToString().Contains("Result Code : 0"));
            // Two more frames let any handling after the logged result code finish before the
            // stored state is checked.
            Commands.Frames(2);
            Assert.False(proc.checkSendInstall());
        }
        finally { Console.SetOut(console); }
    }

    [Fact]
    public void WinAndTheX2GiftArePosted()
    {
        Load("Level2");
        FlowTests.Win();
        UntilPrinted("proc=FinishLevel par1=2 par2=3");
        Run("click X2GiftButton");
        UntilPrinted("proc=WatchADS par1=2");
    }
}
