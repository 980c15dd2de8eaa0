// The Unity Player's part: builds the scenes, loads "mainmenu", then reads a player's typed
// commands, one a line. Frames pass only with "wait N", each 20 ms of real time.
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    public static bool Quitting { get; private set; }

    static Player() => Application.quitting += () => Quitting = true;

    public static void Main()
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        Start();
        for (string line; !Quitting && (line = Console.ReadLine()) != null;) Execute(line);
    }

    public static void Start()
    {
        Quitting = false;
        Engine.Restart();
        Scenes.Register();
        SceneManager.LoadScene("mainmenu");
    }

    public static void Execute(string line)
    {
        var w = Regex.Matches(line, "\"[^\"]*\"|\\S+").Cast<Match>().Select(m => m.Value.Trim('"')).ToArray();
        if (w.Length == 0) return;
        try
        {
            switch (w[0])
            {
                case "click":
                    if (!Engine.Send(Find(w[1]), w[2])) Console.WriteLine($"{w[1]} has no {w[2]}");
                    break;
                case "type":
                    var field = Find(w[1]).GetComponent<TMP_InputField>();
                    field.text = string.Join(" ", w.Skip(2));
                    field.onEndEdit.Invoke(field.text);
                    break;
                case "select": Find(w[1]).GetComponent<TMP_Dropdown>().value = int.Parse(w[2]); break;
                case "toggle": Find(w[1]).GetComponent<Toggle>().isOn = w[2] == "on"; break;
                case "press": Engine.Press(Key(w[1])); break;
                case "release": Engine.Release(Key(w[1])); break;
                case "wait": for (int i = int.Parse(w[1]); i > 0 && !Quitting; i--) Engine.Frame(); break;
                case "touch": Engine.Touch(Find(w[1]), Find(w[2])); break;
                case "load": SceneManager.LoadScene(w[1]); break;
                case "show": Show(); break;
                case "quit": Quitting = true; break;
                default: Console.WriteLine("Unknown command: " + w[0]); break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
    }

    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("No active object: " + name);

    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name);

    static void Show()
    {
        Console.WriteLine($"Screen: {Screen.width}x{Screen.height}{(Screen.fullScreen ? " full screen" : "")}");
        foreach (var obj in Engine.ActiveObjects)
            Console.WriteLine(obj.name + " " + obj.transform.position + string.Concat(obj.GetComponents<Component>().Select(Seen)));
    }

    static string Seen(Component c) => c switch
    {
        TextMeshProUGUI text => " text: " + text.text.TrimEnd('\n').Replace("\n", "\n    "),
        TMP_InputField input => " input: " + input.text,
        TMP_Dropdown dropdown => $" options: {string.Join(", ", dropdown.options.Select(o => o.text))} value: {dropdown.value}",
        Toggle toggle => " on: " + toggle.isOn,
        SpriteRenderer sprite => " color: " + sprite.color,
        _ => "",
    };
}
