/*
 * Fixed map grid of 40 by 16 cells of 32 pixels each, so the map is 1280 by 512 pixels.
 */
using UnityEngine;


public class MapGrid
{
    public const int _mapWidth = 40;
    public const int _mapHeight = 16;
    public const float _pixelsToGrid = 32f;

    public static float MapWidthInPixel
    {
        get
        {
            return _mapWidth * _pixelsToGrid;
        }
    }

    public static float MapHeightInPixel
    {
        get
        {
            return _mapHeight * _pixelsToGrid;
        }
    }
}
