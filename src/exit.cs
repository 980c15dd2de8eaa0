/*
 * Runs the main menu: at startup it writes the executable path and version string to a
 * current-user registry key, then reads the version back for display. It also starts a request for
 * a release-status JSON whose result is appended to the "Version" label. UI handlers read and
 * write the shared url field: seturl copies the input field text into it, and startGame hands it
 * to the downloader once the next scene has loaded. CheckUpdate and OpenMenu compare or show the
 * version stored in the registry rather than the field directly.
 */
using System;
using System.Net.Http;
using System.Text.Json;

using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Microsoft.Win32;
using UnityEngine.Networking;

public class exit : MonoBehaviour
{
    public string version = "0.0.14";
    private const string RegistryPath = @"HKEY_CURRENT_USER\SOFTWARE\DalvaVex\DankaguPL_Like";
    public GameObject MenuPanel;
    public string releaseUrl = "https://dalvavex.example/dankagPLlike/release.json";
    public string latestVersionUrl = "https://dalvavex.example/dankagPLlike/Downloads/?latest_version";

    # region load setting
    /// <summary>
    /// Registry.GetValue yields null when the key or value is absent, so callers receive either the
    /// stored text or null.
    /// </summary>
    string LoadFromRegistry(string key)
    {
        var value = Registry.GetValue(RegistryPath, key, null);
        if (value != null)
        {
            Debug.Log($"Loaded {key} = {value} from Registry");
        }
        else
        {
            Debug.Log($"Key {key} not found in Registry");
        }
        return value?.ToString();
    }
    #endregion

    private void SaveToRegistry(string key, object value)
    {
        // Values are always stored as strings, so the Version read back later is the exact
        // ToString text written here.
        Registry.SetValue(RegistryPath, key, value.ToString(), RegistryValueKind.String);
        Debug.Log($"Saved {key} = {value} to Registry");
    }

    public string GameReleaseStatus;

    /// <summary>
    /// System.Text.Json matches property names case-sensitively by default, so these names must
    /// equal the JSON keys exactly.
    /// </summary>
    public class ReleaseInfo
    {
        public bool Stop_release { get; set; }
        public string reason { get; set; }
    }

    /// <summary>
    /// Start does not wait on this method, so the status line is normally appended after the
    /// version line that Start writes.
    /// </summary>
    async void CheckReleaseStatus()
    {
        using (HttpClient client = new HttpClient())
        {
            string json = await client.GetStringAsync(releaseUrl);
            ReleaseInfo release = JsonSerializer.Deserialize<ReleaseInfo>(json);

            if (release.Stop_release)
            {
                GameReleaseStatus = "停止中";

                GameStopReason = release.reason;

                var Label = GameObject.Find("Version").GetComponent<TMPro.TextMeshProUGUI>();
                Label.text = Label.text + "ゲームの公開が停止されています \n" + "理由:" + GameStopReason + "\n";
            }
            else
            {
                GameReleaseStatus = "公開中";

                var Label = GameObject.Find("Version").GetComponent<TMPro.TextMeshProUGUI>();
                Label.text = Label.text + "ゲームの状態: " + GameReleaseStatus + "\n";
            }
        }
    }

    string GameStopReason;

    private string LatestVersion;

    private async Task<string> CheckNewRelease()
    {
        using (HttpClient client = new HttpClient())
        {
            return await client.GetStringAsync(latestVersionUrl);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // In a built player, dataPath is the "<product>_Data" folder, so its parent plus
        // "<product>.exe" gives the executable, e.g. "C:/Games/X_Data" becomes "C:/Games/X.exe".
        string gamefile_path = System.IO.Path.GetDirectoryName(Application.dataPath) + "/" + Application.productName + ".exe";

        SaveToRegistry("GamePath", gamefile_path);
        SaveToRegistry("Version", version);

        CheckReleaseStatus();

        var t = GameObject.Find("Version").GetComponent<TMPro.TextMeshProUGUI>();
        // Reads back the value saved just above, so the label shows this component's version
        // field.
        t.text = t.text + "Version: " + LoadFromRegistry("Version")+ "\n";

        // Cached here because seturl reads it later; seturl depends on Start having run first.
        _InputField = GameObject.Find("InputField (TMP)").GetComponent<TMPro.TMP_InputField>();
    }

    // 更新確認
    public async void CheckUpdate()
    {
        var update_Version = GameObject.Find("Ver_show").GetComponent<TMPro.TextMeshProUGUI>();
        update_Version.text = "読み込み中...";
        string currentVersion = LoadFromRegistry("Version");

        string latestVersion = await CheckNewRelease();

        // A plain string comparison: stored "0.0.14" against fetched "0.0.15" reports a new
        // version, and any difference in the text counts.
        if (currentVersion != latestVersion)
        {
            update_Version.text = "新しいバージョンがあります";
        }
        else
        {
            update_Version.text = "最新バージョンです";
        }

    }

    // ゲーム終了
    public void EndGame()
    {
        Application.Quit();
    }

    public void startGame()
    {
        // The handler is attached before loading so it fires when "difficults" finishes loading,
        // and it detaches itself so repeated calls do not stack handlers.
        SceneManager.sceneLoaded += GameSceneLoaded;
        SceneManager.LoadScene("difficults");
    }

    void GameSceneLoaded(Scene next, LoadSceneMode mode)
    {
        var download = GameObject.FindWithTag("generate").GetComponent<DankagContentDownloader>();
        // Passes whatever seturl last copied; url stays null if seturl was never called.
        download.webUrl = url;
        SceneManager.sceneLoaded -= GameSceneLoaded;
    }

    private TMP_InputField _InputField;

    public string url;
    public void seturl()
    {
        url = _InputField.text;
    }

    public void ToSettings()
    {
        SceneManager.LoadScene("Setting_menu");
    }

    public void OpenMenu()
    {
        // Flips the panel's current active state, so each call alternates open and closed.
        MenuPanel.SetActive(!MenuPanel.active);
        var ver = GameObject.Find("Ver_show").GetComponent<TMPro.TextMeshProUGUI>();
        ver.text = "V." + LoadFromRegistry("Version");
    }
}
