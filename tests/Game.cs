// Plays the game as the example does: typed commands against its scenes, from the main menu, with
// the content server on 127.0.0.1 serving stubs/server's files, which a test may change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game
{
    protected static readonly Dictionary<string, string> Files = new Dictionary<string, string>();
    protected static readonly string Server = Serve();

    protected Game()
    {
        var root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server");
        lock (Files)
        {
            Files.Clear();
            foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                Files[file.Substring(root.Length).Replace("index.html", "")] = File.ReadAllText(file);
        }
        Environment.SetEnvironmentVariable("DANKAG_SERVER", Server);
        Screen.SetResolution(1920, 1080, true);
        foreach (KeyCode key in Enum.GetValues(typeof(KeyCode))) Engine.Release(key);
        Player.Start();
    }

    static string Serve()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                var context = listener.GetContext();
                string body;
                lock (Files) Files.TryGetValue(context.Request.Url.AbsolutePath, out body);
                var bytes = Encoding.UTF8.GetBytes(body ?? "");
                if (body == null) context.Response.StatusCode = 404;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return url.TrimEnd('/');
    }

    // The typed commands, as the example reads them; returns what the game logged.
    protected static string Run(params string[] commands)
    {
        var log = new StringWriter();
        var outer = Console.Out;
        Console.SetOut(log);
        try { foreach (var command in commands) Player.Execute(command); }
        finally { Console.SetOut(outer); }
        return log.ToString();
    }

    // Lets frames pass until done sees what it waits for, as a player waits for the server's answer.
    protected static string Until(Func<string, bool> done)
    {
        var log = "";
        for (int frame = 0; frame < 250 && !done(log); frame++) log += Run("wait 1");
        return log;
    }

    protected static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

    protected static List<judge> Judges() => Engine.ActiveObjects.Select(o => o.GetComponent<judge>()).Where(j => j != null).ToList();
}
