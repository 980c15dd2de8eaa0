/*
 * Reads the program's command-line arguments once at startup and shows the text of a passed file
 * in the display label. The last argument is taken as the file path. If the first argument after
 * the executable is "debug", a "Debug Mode" line is added to the object named "Version". With no
 * extra arguments, the label shows "No Data".
 */
using TMPro;
using UnityEngine;

public class DragAndDrop : MonoBehaviour
{

    public TextMeshProUGUI display;

    void Start()
    {
        // Unity 起動時にファイルが渡されたか確認
        string[] args = System.Environment.GetCommandLineArgs();

        // args[0] is the executable itself, so a length above 1 means at least one user argument;
        // with ["game.exe","debug","a.txt"], a.txt is loaded and debug mode is also marked.
        if (args.Length > 1) // 最低でも2つの引数がある場合
        {
            // 引数から実際のファイルパスを取得
            string filePath = args[args.Length - 1];

            // 引数をチェックし、ファイルが存在する場合
            if (System.IO.File.Exists(filePath))
            {
                Debug.Log("ファイルがドロップされました: " + filePath);
                DisplayFileData(filePath);
            }
            else
            {
                Debug.LogWarning("無効なファイルパス: " + filePath);
            }

            // This check is independent of the file check, so with only "debug" passed, "debug" is
            // also tried as a file path and gets the warning.
            if (args[1] == "debug")
            {
                var label = GameObject.Find("Version").GetComponent<TMPro.TextMeshProUGUI>();
                label.text = label.text + "Debug Mode\n";
            }
        }
        else
        {
            display.text = "No Data";
            Debug.Log("ドラッグ＆ドロップされたファイルはありません。");
        }
    }

    private void DisplayFileData(string filePath)
    {
        try
        {
            // ファイルの内容を読み込む
            string fileContent = System.IO.File.ReadAllText(filePath);

            display.text = "Data: \n" + fileContent;
        }
        catch (System.Exception e)
        {
            // On failure the label keeps its earlier text; only the log records the error.
            Debug.LogError("ファイルの読み込みに失敗しました: " + e.Message);
        }
    }
}
