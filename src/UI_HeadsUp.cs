/*
 * Drives the start and game-over panel: Awake caches the header and body text as defaults and
 * wires the host and client buttons to start networking. Showing the panel also activates the
 * start camera. Game-over mode reads the score label as an integer to pick a message, and
 * resetting restores the cached defaults.
 */
using System.Collections.Generic;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class UI_HeadsUp : MonoBehaviour
{
    [SerializeField]
    private Button hostButton;
    [SerializeField]
    private Button clientButton;

    [SerializeField]
    private Camera startCamera;
    [SerializeField]
    private Canvas headsUpCanvas;
    [SerializeField]
    private TMP_Text headsUpHeader;
    [SerializeField]
    private TMP_Text headsUpText;
    [SerializeField]
    private TMP_Text scoreText;
    [SerializeField]
    private TMP_Text playButtonText;

    private List<string> gameOverTexts = new List<string>()
    {
        "You didn't even try, did you?",
        "But don't worry, you can always try again!",
        "Wow, nice score. Perhaps you should go out more."
    };

    private string defaultHeader;
    private string defaultText;

    private void Awake()
    {
        defaultHeader = headsUpHeader.text;
        defaultText = headsUpText.text;

        hostButton.onClick.AddListener(() => { NetworkManager.Singleton.StartHost(); });
        clientButton.onClick.AddListener(() => { NetworkManager.Singleton.StartClient(); });
    }

    public void ToggleCanvasVisibility(bool enabled)
    {
        headsUpCanvas.enabled = enabled;
        startCamera.gameObject.SetActive(enabled);
    }

    public void SetHeadsUpText(bool resetText)
    {
        if (resetText)
        {
            headsUpHeader.text = defaultHeader;
            headsUpText.text = defaultText;
        }
        else
        {
            headsUpHeader.text = "Game over";

            // int.Parse throws unless the score label holds a plain integer.
            int score = int.Parse(scoreText.text);

            // A score below 100 gets the first line and one above 2000 the third. Scores from 100
            // through 2000 inclusive get the middle line, so 2000 maps to the middle message.
            if(score < 100)
            {
                headsUpText.text = gameOverTexts[0];
            }

            else if(score > 2000)
            {
                headsUpText.text = gameOverTexts[2];
            }
            else
            {
                headsUpText.text = gameOverTexts[1];
            }

            playButtonText.text = "Retry";
        }
    }
}
