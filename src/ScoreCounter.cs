/*
 * Holds the level score and shows it in a TextMeshPro label. Gameplay scripts call the Score
 * methods, which look up each award in the PointValues asset. Every change passes a scoreMutable
 * check, which GameplayManager clears on victory to freeze the final score.
 */
using TMPro;
using UnityEngine;

public class ScoreCounter : MonoBehaviour
{
    public static ScoreCounter instance;
    [SerializeField]
    private PointValues pVals;
    [SerializeField]
    private int curPoints;
    /// <summary>
    /// Serialized so it shows in the inspector, but Start resets it to 0.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI scoreText;
    private bool scoreMutable;

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
        scoreMutable = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        curPoints = 0;
        UpdateText();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetScoreMutable(bool isMutable) {  scoreMutable = isMutable; }
    public int GetPoints() { return curPoints; }
    public void ResetPoints()
    {
        // This and the other mutators do nothing once scoring is frozen, so the label keeps the
        // final value.
        if (scoreMutable)
        {
            curPoints = 0;
            UpdateText();
        }
    }
    public void SetPoints(int newPoints)
    {
        if(scoreMutable)
        {
            curPoints = newPoints;
            UpdateText();
        }
    }
    private void AddPoints(int addPoints)
    {
        if(scoreMutable)
        {
            // Each award adds the PointValues entry for its event and refreshes the label straight
            // away.
            curPoints += addPoints;
            UpdateText();
        }
    }
    private void UpdateText()
    {
        scoreText.text = "" + curPoints;
    }

    public void ScoreStarWake()
    {
        AddPoints(pVals.StarWakePoints());
    }

    public void ScoreStarWhileAwake()
    {
        AddPoints(pVals.StarWhileAwakePoints());
    }

    public void ScoreMoonChangePhase()
    {
        AddPoints(pVals.MoonChangePhasePoints());
    }

    public void ScoreMoonFull()
    {
        AddPoints(pVals.MoonFullPoints());
    }
}
