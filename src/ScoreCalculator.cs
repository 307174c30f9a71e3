using UnityEngine;
using TMPro;

/// <summary>
/// Keeps a running score total and shows it in the assigned text field.
/// </summary>
public class ScoreCalculator : MonoBehaviour
{
    int score;
    [SerializeField]
    private TMP_Text scoreText;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Points are added to the total, so passing a negative value lowers the score.
    /// </summary>
    public void UpdateScore(int _score)
    {
        score += _score;
        scoreText.text = score.ToString();
    }
}
