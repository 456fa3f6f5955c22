/*
 * Singleton lookup of a configured speed per level: GetSpeedByLevel returns _speedPerLevel[level],
 * or logs an error and returns 0 when the level is outside the array.
 */
using UnityEngine;

public class SpeedLevelManager : MonoBehaviour
{
    public float[] _speedPerLevel;

    private static SpeedLevelManager _instance = null;
    public static SpeedLevelManager Instance { get { return _instance; } }
    void Awake()
    {
        _instance = this;
    }

	public float GetSpeedByLevel(int level)
    {
        if(level < 0 || level >= _speedPerLevel.Length)
        {
            DortanorLog.Error("Speed Level越界，检查SpeedLevelManager配置");
            return 0f;
        }
        return _speedPerLevel[level];
    }
}
