/*
 * Holds layer index constants and a static Instance set in Awake. Indices 0 to 5 match Unity's
 * built-in layers, and 8 to 10 are project layers.
 */
using UnityEngine;

public class GTLayer : MonoBehaviour
{
    public static GTLayer Instance;


    public const int LayerDefault = 0;
    public const int LayerTransparentFX = 1;
    public const int LayerIgnoreRaycast = 2;
    public const int LayerWater = 4;
    public const int LayerUI = 5;
    public const int LayerCarpet = 8;
    public const int LayerTowner = 9;
    public const int LayerSnowRoad = 10;

    private void Awake()
    {
        Instance = this;
    }
}
