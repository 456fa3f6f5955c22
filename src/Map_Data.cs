using System.Collections.Generic;
using LitJson;

/// <summary>
/// 关卡地图数据。A level map is a JSON TextAsset in Resources/Maps, named after its key:
/// "Maps/Level_&lt;levelId&gt;_Map" for a story level (e.g. Maps/Level_1-3_Map.json) and
/// "Maps/Level_map_&lt;name&gt;" for a named map (e.g. Maps/Level_map_Level_0-1_Random.json):
/// {
///     "background": "bg_c1_3",        story maps: "&lt;name&gt;_c&lt;chapter&gt;_&lt;level&gt;", giving level id "1-3"
///     "easy_hard_rate": 1.2,          story maps: the level's score rate
///     "pickables": [
///         { "staticId": 1, "x": 320, "y": 128, "scale": 1, "throughType": "不贯穿",
///           "pieceScoreType": "百分比", "piecesInScore": 4 },
///         ...
///     ]
/// }
/// Every pickable needs all seven keys: staticId is the row of the pickable table (see
/// ConfigManager.GetPickableConfig); x, y the item's centre in map pixels (32 per grid cell,
/// origin at the bottom-left of the 1280 x 512 map area); scale multiplies the item's grid size;
/// throughType "贯穿" makes a prop passable; pieceScoreType "百分比" or "总和" and piecesInScore
/// choose how the score is taken from the table's score range (see UnityUtil.CreatePickable).
/// RequestData takes the whole map text and reads only "pickables".
/// </summary>
public class Map_Data
{
    public List<PickableRandomData> mPickableList = new List<PickableRandomData>();

    public void RequestData(string json)
    {
        mPickableList.Clear();
        JsonData list = JsonMapper.ToObject(json)["pickables"];
        for (int i = 0; i < list.Count; i++)
        {
            JsonData item = list[i];
            PickableRandomData data = new PickableRandomData();
            data.staticId = (int)item["staticId"];
            data.x = ToFloat(item["x"]);
            data.y = ToFloat(item["y"]);
            data.scale = ToFloat(item["scale"]);
            data.throughType = (string)item["throughType"];
            data.pieceScoreType = (string)item["pieceScoreType"];
            data.piecesInScore = (int)item["piecesInScore"];
            mPickableList.Add(data);
        }
    }

    /// <summary>
    /// A JSON number as a float, whether it was written as 3 or 3.5.
    /// </summary>
    public static float ToFloat(JsonData number)
    {
        if (number.IsInt)
        {
            return (int)number;
        }
        if (number.IsLong)
        {
            return (long)number;
        }
        return (float)(double)number;
    }
}
