/*
 * Fills a dropdown with the display's 16:9 resolutions and a toggle with the fullscreen state,
 * then applies later choices to the screen; Back loads the main menu scene.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    private sealed class Resolution
    {
        public int width;
        public int height;
    }

    [SerializeField]
    private TMP_Dropdown dropdown;

    [SerializeField]
    private Toggle toggle;

    /// <summary>
    /// Index i matches dropdown option i, which the listener uses.
    /// </summary>
    private List<Resolution> resolutions = new();

    private void Start()
    {
        SetDropdown();
        SetToggle();
    }

    private void SetDropdown()
    {
        resolutions.Clear();

        dropdown.ClearOptions();

        int currentResolutioinIndex = 0;

        List<string> options = new();

        Resolution resolution;

        // The float cast avoids integer division: 1920x1080 gives 1.777 and is kept, while
        // 1920x1200 gives 1.6 and is skipped.
        for (int i = 0; i < Screen.resolutions.Length; i++)
            if (Mathf.Approximately((float)Screen.resolutions[i].width / Screen.resolutions[i].height, 16 / 9f))
            {
                // Count before Add is this entry's index; the last match wins, and with no match
                // option 0 stays selected.
                if (Screen.resolutions[i].width == Screen.width &&
                    Screen.resolutions[i].height == Screen.height)
                    currentResolutioinIndex = resolutions.Count;

                resolution = new()
                {
                    width = Screen.resolutions[i].width,
                    height = Screen.resolutions[i].height
                };
                resolutions.Add(resolution);
                options.Add(resolution.width + "x" + resolution.height);
            }

        dropdown.AddOptions(options);
        // Set before the listener is attached, so startup applies nothing.
        dropdown.value = currentResolutioinIndex;

        dropdown.onValueChanged.AddListener(x => SetResolution(resolutions[x]));
    }

    private void SetResolution(Resolution resolution)
    {
        // Keeps the current fullscreen mode.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }

    private void SetToggle()
    {
        // Read before attaching the listener, so startup changes nothing.
        toggle.isOn = Screen.fullScreen;

        toggle.onValueChanged.AddListener(x => SetScreenMode(x));
    }

    public void Back()
    {
        SceneManager.LoadScene("mainmenu");
    }

    private void SetScreenMode(bool isFullScreen)
    {
        Screen.fullScreen = isFullScreen;
    }
}
