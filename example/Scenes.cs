// The scenes' objects, as the Unity editor's scene files would hold them: only the objects that
// the scripts look up or have assigned, with their inspector values. Engine scenes are not written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // The example's one setting: the content server's address.
    public static string Server => Environment.GetEnvironmentVariable("DANKAG_SERVER") ?? "http://127.0.0.1:8000";

    // Where the chart is downloaded, parsed and read again: a folder beside the game.
    static string Temp => Path.Combine(Path.GetDirectoryName(Application.dataPath), "temp");
    public static string ChartPath => Path.Combine(Temp, "danmaku.dl");
    public static string JsonPath => Path.Combine(Temp, "result.json");

    public static void Register()
    {
        Engine.Scenes["mainmenu"] = MainMenu;
        Engine.Scenes["Setting_menu"] = SettingMenu;
        Engine.Scenes["difficults"] = Difficults;
        Engine.Scenes["SampleScene"] = SampleScene;
        Engine.Scenes["DropdownSample"] = DropdownSample;
    }

    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    // A private [SerializeField] field, set as the inspector does.
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    static void MainMenu()
    {
        var menu = Add<exit>("Menu");
        menu.releaseUrl = Server + "/dankagPLlike/release.json";
        menu.latestVersionUrl = Server + "/dankagPLlike/Downloads/?latest_version";
        menu.MenuPanel = new GameObject("MenuPanel");
        menu.MenuPanel.SetActive(false);
        Add<TextMeshProUGUI>("Version");
        Add<TextMeshProUGUI>("Ver_show");
        Add<TMP_InputField>("InputField (TMP)").onEndEdit.AddListener(_ => menu.seturl());
        Add<DragAndDrop>("DragAndDrop").display = Add<TextMeshProUGUI>("Display");
    }

    static void SettingMenu()
    {
        var settings = Add<Settings>("Settings");
        Set(settings, "dropdown", Add<TMP_Dropdown>("Dropdown"));
        Set(settings, "toggle", Add<Toggle>("Toggle"));
    }

    static void Difficults()
    {
        var downloader = Add<DankagContentDownloader>("Downloader");
        downloader.gameObject.tag = "generate";
        downloader.localPath = ChartPath;
        downloader.jsonOutputPath = JsonPath;
        Add<search>("search");
    }

    static void SampleScene()
    {
        var generator = Add<Note_generator>("Note_generator");
        generator.gameObject.tag = "generate";
        Set(generator, "filePath", ChartPath);
        Add<Notes>("Notes").gameObject.AddComponent<Note_ms>();
        var show = Add<show_judge>("judge_show");
        foreach (var rating in new[] { "Perfect", "Brilliant", "Great", "Fast", "Slow", "Bad", "Miss" })
            show.GetType().GetField(rating.ToLower()).SetValue(show, new GameObject(rating));
        Light<Lights_S>("Light_S");
        Light<Lights_D>("Light_D");
        Light<Lights_F>("Light_F");
        Light<Lights_J>("Light_J");
        Light<Lights_K>("Light_K");
        Light<Lights_L>("Light_L");
        Add<miss>("miss");
        Add<bad>("bad");
    }

    static void Light<T>(string name) where T : MonoBehaviour, new() => Add<SpriteRenderer>(name).gameObject.AddComponent<T>();

    static void DropdownSample()
    {
        var sample = Add<DropdownSample>("DropdownSample");
        Set(sample, "text", Add<TextMeshProUGUI>("Text"));
        var options = new List<string> { "Option A", "Option B", "Option C" };
        var without = Add<TMP_Dropdown>("Dropdown");
        without.AddOptions(options);
        var with = Add<TMP_Dropdown>("Dropdown (Placeholder)");
        with.AddOptions(options);
        with.value = -1;
        Set(sample, "dropdownWithoutPlaceholder", without);
        Set(sample, "dropdownWithPlaceholder", with);
    }
}
