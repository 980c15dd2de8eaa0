using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Microsoft.Win32;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
    const string Key = @"HKEY_CURRENT_USER\SOFTWARE\DalvaVex\DankaguPL_Like";

    [Fact]
    public void MainMenuStoresTheVersionAndShowsTheReleaseStatus()
    {
        Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\DalvaVex\DankaguPL_Like", false);
        Until(_ => Text("Version").Contains("ゲームの状態"));
        // The answer may come before Start's own line, when the request completes at once.
        Assert.Contains("Version: 0.0.14\n", Text("Version"));
        Assert.Equal("ゲームの状態: 公開中\n", Text("Version").Replace("Version: 0.0.14\n", ""));
        Assert.Equal("0.0.14", Registry.GetValue(Key, "Version", null));
        Assert.EndsWith("/DankagPLlike.exe", (string)Registry.GetValue(Key, "GamePath", null));
    }

    [Fact]
    public void StoppedReleaseShowsItsReason()
    {
        Files["/dankagPLlike/release.json"] = "{\"Stop_release\": true, \"reason\": \"メンテナンス\"}";
        Until(_ => Text("Version").Contains("理由"));
        Assert.Contains("Version: 0.0.14\n", Text("Version"));
        Assert.Equal("ゲームの公開が停止されています \n理由:メンテナンス\n", Text("Version").Replace("Version: 0.0.14\n", ""));
    }

    [Fact]
    public void UpdateCheckComparesTheStoredVersionWithTheServers()
    {
        Run("wait 1", "click Menu CheckUpdate");
        Until(_ => Text("Ver_show") != "読み込み中...");
        Assert.Equal("最新バージョンです", Text("Ver_show"));
        Files["/dankagPLlike/Downloads/"] = "0.0.15";
        Run("click Menu CheckUpdate");
        Until(_ => Text("Ver_show") != "読み込み中...");
        Assert.Equal("新しいバージョンがあります", Text("Ver_show"));
    }

    [Fact]
    public void UnreachableServerIsLoggedAndTheGameGoesOn()
    {
        Environment.SetEnvironmentVariable("DANKAG_SERVER", "http://127.0.0.1:1");
        Player.Start();
        var log = Run("wait 1", "click Menu CheckUpdate") + Until(l => l.Split(new[] { "HttpRequestException" }, 0).Length > 2);
        Assert.Equal(3, log.Split(new[] { "Error: System.Net.Http.HttpRequestException" }, 0).Length);
        Assert.Equal("Version: 0.0.14\n", Text("Version"));
        Run("click Menu OpenMenu");
        Assert.Equal("V.0.0.14", Text("Ver_show"));
    }

    [Fact]
    public void MenuPanelOpensAndClosesByTurns()
    {
        Run("wait 1", "click Menu OpenMenu");
        Assert.NotNull(GameObject.Find("MenuPanel"));
        Assert.Equal("V.0.0.14", Text("Ver_show"));
        Run("click Menu OpenMenu");
        Assert.Null(GameObject.Find("MenuPanel"));
    }

    [Fact]
    public void StartGameDownloadsTheTypedChartAndSavesItAsJson()
    {
        File.Delete(Scenes.JsonPath);
        Run("wait 1", $"type \"InputField (TMP)\" {Server}/danmaku.dl", "click Menu startGame", "wait 1");
        Assert.Equal(Files["/danmaku.dl"], File.ReadAllText(Scenes.ChartPath));
        var json = File.ReadAllText(Scenes.JsonPath);
        Assert.StartsWith("{\n  \"VERSION\": \"1\",\n  \"TITLE\": \"Sample\"", json.Replace("\r", ""));
        var notes = JsonDocument.Parse(json).RootElement.GetProperty("NOTES");
        Assert.Equal(new[] { "EASY", "HARD" }, notes.EnumerateObject().Select(p => p.Name));
        Assert.Equal(new[] { "0000000", "0001000", "0000000", "1000000" }, notes.GetProperty("EASY")[0].EnumerateArray().Select(r => r.GetString()));
        Assert.Equal(2, notes.GetProperty("HARD").GetArrayLength());
        Assert.Equal("1000001", notes.GetProperty("HARD")[1][3].GetString());
    }

    [Fact]
    public void BadChartUrlIsLoggedAndTheGameGoesOn()
    {
        File.Delete(Scenes.ChartPath);
        var log = Run("wait 1", $"type \"InputField (TMP)\" {Server}/none.dl", "click Menu startGame", "wait 1", "click search onClick", "wait 1");
        Assert.Contains("Error: Error downloading file", log);
        Assert.DoesNotContain("FileNotFoundException", log);
        Assert.Contains("Error: File not found: " + Scenes.ChartPath, log);
        Assert.NotNull(GameObject.Find("Notes"));
    }

    [Fact]
    public void SettingsListTheSixteenByNineModesAndApplyAPick()
    {
        Run("click Menu ToSettings", "wait 1");
        var dropdown = GameObject.Find("Dropdown").GetComponent<TMP_Dropdown>();
        Assert.Equal(new[] { "1280x720", "1920x1080" }, dropdown.options.Select(o => o.text));
        Assert.Equal(1, dropdown.value);
        Assert.True(GameObject.Find("Toggle").GetComponent<Toggle>().isOn);
        Run("select Dropdown 0", "toggle Toggle off");
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        Run("click Settings Back");
        Assert.NotNull(GameObject.Find("Menu"));
        Run("click Menu ToSettings", "wait 1");
        Assert.Equal(0, GameObject.Find("Dropdown").GetComponent<TMP_Dropdown>().value);
        Assert.False(GameObject.Find("Toggle").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void EndGameQuits()
    {
        Run("wait 1", "click Menu EndGame");
        Assert.True(Player.Quitting);
    }

    [Fact]
    public void DroppedFileIsShownAndDebugIsMarked()
    {
        var file = Path.GetTempFileName();
        File.WriteAllText(file, "chart");
        var output = Example("debug " + file);
        Assert.Contains("text: Data: \n    chart", output);
        Assert.Contains("text: Version: 0.0.14\n    Debug Mode", output);
        Assert.Contains("text: No Data", Example(""));
        Assert.Contains("Warning: 無効なファイルパス: /none.txt", Example("/none.txt"));
    }

    // The example started with the game's command-line arguments, as when a file is dropped on it.
    static string Example(string arguments)
    {
        var start = new ProcessStartInfo("mono", "example.exe " + arguments)
        {
            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8,
        };
        using (var example = Process.Start(start))
        {
            // The menu waits for the server's answer: Mono may hang for 40 s ending with a request open.
            example.StandardInput.Write("wait 25\nshow\n");
            example.StandardInput.Close();
            return example.StandardOutput.ReadToEnd();
        }
    }

    [Fact]
    public void DropdownSampleShowsTheSelectionOrAnError()
    {
        Run("load DropdownSample", "click DropdownSample OnButtonClick");
        Assert.Equal("Error: Please make a selection", Text("Text"));
        Run("select Dropdown 2", "select \"Dropdown (Placeholder)\" 0", "click DropdownSample OnButtonClick");
        Assert.Equal("Selected values:\n2 - 0", Text("Text"));
    }
}
