/*
 * An asset holding the points for each scoring event. ScoreCounter reads it through one getter per
 * event.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PointValues", menuName = "Scriptable Objects/PointValues")]
public class PointValues : ScriptableObject
{
    [SerializeField]
    private int starWake;

    /// <summary>
    /// Awarded for each later MagicBall hit on a star that is already awake.
    /// </summary>
    [SerializeField]
    private int starWhileAwake;

    [SerializeField]
    private int moonChangePhase;

    /// <summary>
    /// Awarded on every hit that reaches or stays at the full moon phase.
    /// </summary>
    [SerializeField]
    private int moonFull;



    public int StarWakePoints()
    {
        return starWake;
    }

    public int StarWhileAwakePoints()
    {
        return starWhileAwake;
    }

    public int MoonChangePhasePoints()
    {
        return moonChangePhase;
    }

    public int MoonFullPoints()
    {
        return moonFull;
    }    
    
}
