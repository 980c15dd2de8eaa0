/*
 * A button handler loads "SampleScene" and, once that scene has loaded, looks up the
 * Note_generator on the object tagged "generate". The handler then removes itself from
 * sceneLoaded, so it runs for only that one load.
 */
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;

public class search : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }


    public void onClick()
    {
        SceneManager.sceneLoaded += GameSceneLoaded;
        SceneManager.LoadScene("SampleScene");
    }

    void GameSceneLoaded(Scene next ,LoadSceneMode mode)
    {
        var note_generated = GameObject.FindWithTag("generate").GetComponent<Note_generator>();
        SceneManager.sceneLoaded -= GameSceneLoaded;
    }

    public string jsonOutputPath = @"C:\DankagLike\DankagPLlike\temp\result.json";
}
