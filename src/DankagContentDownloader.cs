/*
 * Downloads a chart file from a configured URL to a local path, splits its text into '#'-separated
 * fields and writes them out as indented JSON. Start drives the chain: DownloadFile must return
 * true before Analysis reads the file, and Analysis's dictionary is serialized and handed to
 * SaveJson. Plain fields become strings. NOTES fields are grouped by the label before their first
 * colon into lists of row lists, one per comma block. Both file helpers create the target folder
 * when it is missing, and log their failures instead of throwing.
 */
using UnityEngine;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json; // System.Text.Jsonを使用

public class DankagContentDownloader : MonoBehaviour
{
    // JSON形式で出力したいテキストファイルのパス
    public string jsonOutputPath = @"C:\DankagLike\DankagPLlike\temp\result.json";

    public string webUrl = @"https://dalvavex.example/danmaku.dl";
    public string localPath = @"C:\DankagLike\DankagPLlike\temp\danmaku.dl";

    /// <summary>
    /// Stops before parsing when the download fails, so no JSON is written in that case.
    /// </summary>
    void Start()
    {
        // ダウンロードを実行
        if (!DownloadFile(webUrl, localPath))
            return;

        // JSONデータを作成
        var jsonData = Analysis(localPath);

        // JSONデータをシリアライズ（文字列化）
        var jsonString = JsonSerializer.Serialize(jsonData, new JsonSerializerOptions
        {
            WriteIndented = true, // 整形して見やすくする
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping // エスケープ処理を無効化
        });

        // JSON形式でファイルに保存
        SaveJson(jsonOutputPath, jsonString);

        Debug.Log($"JSON result saved to {jsonOutputPath}");
    }

    /// <summary>
    /// Returns true only after the download completes; any exception, such as an unreachable URL or
    /// an unwritable path, is logged and gives false.
    /// </summary>
    private static bool DownloadFile(string url, string destinationPath)
    {
        try
        {
            using (var client = new WebClient())
            {
                // ファイルをURLからダウンロード
                string directoryPath = Path.GetDirectoryName(destinationPath);
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                client.DownloadFile(url, destinationPath);

                Debug.Log($"File downloaded successfully to {destinationPath}");
                return true;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError($"Error downloading file: {ex.Message}");
            return false;
        }
    }

    private static Dictionary<string, object> Analysis(string filePath)
    {
        // Each '#' begins a new field; a chunk with no ':' is dropped by the length check below.
        var lines = File.ReadAllText(filePath).Split('#');

        // 解析結果を格納する辞書
        var parsedData = new Dictionary<string, object>();

        foreach (var line in lines)
        {
            // `:`で最初に分割し、残りは値として保持する
            var keyValue = line.Split(new[] { ':' }, 2);
            if (keyValue.Length == 2)
            {
                var key = keyValue[0].Trim(); // キー部分
                // Removes carriage returns and every ';', including any inside the value itself.
                var value = keyValue[1].Trim().Replace("\r","").Replace(";", ""); // 値部分

                if (key == "NOTES")
                {
                    string note_show = "";
                    value = value.Replace("dankaglike:\n", "");

                    // For a value like "EASY:\n1000000,\n0100000", the label becomes "EASY" and
                    // the rest is kept; with no colon the label stays empty.
                    var note_splite_check = value.Split(new[] { ':' }, 2);
                    if (note_splite_check.Length > 1)
                    {
                        note_show = note_splite_check[0].Trim();
                        value = note_splite_check[1];
                    }
                    // Drops the first character left after the label, such as the newline after
                    // "EASY:"; an empty value here makes Substring throw.
                    value = value.Substring(1);

                    // Each comma closes one block, and blank blocks are skipped.
                    var value_list = value.Split(',').Select(v => v.Trim()).Where(v => !string.IsNullOrEmpty(v)).ToList();

                    var value_result = new List<List<string>>();
                    foreach (var p in value_list)
                    {
                        // A block "1000000\n0100000" becomes ["1000000", "0100000"].
                        value_result.Add(p.Split('\n').Select(v => v.Trim()).ToList());
                    }

                    if (!parsedData.ContainsKey(key))
                    {
                        // All NOTES fields share one inner dictionary keyed by label, so a
                        // repeated label replaces the earlier entry.
                        parsedData[key] = new Dictionary<string, List<List<string>>>();
                    }
                    ((Dictionary<string, List<List<string>>>)parsedData[key])[note_show] = value_result;
                }
                else
                {
                    // A repeated plain key overwrites the earlier value.
                    parsedData[key] = value;
                }
            }
        }

        return parsedData;

    }

    /// <summary>
    /// Errors are logged, not thrown, so Start's closing log runs whether or not the write
    /// succeeded.
    /// </summary>
    private static void SaveJson(string filePath, string jsonContent)
    {
        try
        {
            string directoryPath = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            File.WriteAllText(filePath, jsonContent);
        }
        catch (System.Exception ex)
        {
            Debug.LogError($"Error saving JSON file: {ex.Message}");
        }
    }
}
