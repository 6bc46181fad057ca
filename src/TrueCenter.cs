/*
 * An asset shared by the stars. It holds the world-space orbit centre, the wrap angle in degrees,
 * and the sky speed in degrees per second, as StarBehaviour applies them.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TrueCenter", menuName = "Scriptable Objects/TrueCenter")]
public class TrueCenter : ScriptableObject
{
    [SerializeField]
    private Vector2 centerLocation;
    [SerializeField]
    private float wrapAngle;
    [SerializeField]
    private float skySpeed;

    public Vector2 GetCenterLocation()
    {
        return centerLocation;
    }

    public float GetWrapAngle()
    {
        return wrapAngle;
    }

    public float GetSkySpeed()
    {
        return skySpeed;
    }


}
