using UnityEngine;
using System.Collections;

/// <summary>
/// 关卡地图物品的创建工具（MapManager.LoadMap使用）
/// </summary>
public static class UnityUtil
{
    // 阴影相对物品的偏移（地图像素，向右下）与颜色
    const float ShadowOffset = 4f;
    static readonly Color ShadowColor = new Color(0, 0, 0, 0.4f);

    /// <summary>
    /// Creates the map item of row staticId of the pickable table (ConfigManager.GetPickableConfig)
    /// from its prefab Resources/items/&lt;prefab&gt;, under the level root (LevelCreator), centred at
    /// pos in map pixels. scale multiplies its grid size, which Pickable.InitSize then draws.
    /// A prop (可穿透道具/不可穿透道具) becomes passable when bthrough, impassable otherwise;
    /// trash and treasure keep their type. The score comes from piecesScore, the steps of the
    /// row's score range: PERCENT (百分比) takes one step, drawn at random when bRandomPiece, else
    /// step index % count so that a map always gives the same scores; SUM (总和) takes the total
    /// of all steps. Gold is rolled from the prefab's range, as MapRandom does.
    /// </summary>
    public static GameObject CreatePickable(int staticId, Vector2 pos, float scale, bool bthrough, Pickable.PieceScoreType piecetype, int[] piecesScore, int index, bool bRandomPiece = true)
    {
        PickableConfigData config = ConfigManager.Instance.GetPickableConfig(staticId);
        GameObject prefab = Resources.Load<GameObject>("items/" + config._prefab);
        GameObject pickableGo = Object.Instantiate(prefab);
        // The prefab's name is kept, as the gold-hand change list matches items by name.
        pickableGo.name = prefab.name;
        pickableGo.transform.SetParent(LevelCreator.Instance.transform);
        pickableGo.transform.localPosition = new Vector3(pos.x, pos.y, 0);

        PickableData data = pickableGo.GetComponent<Pickable>()._pickableData;
        data._sizeInGrid = data._sizeInGrid * scale;
        if (data._type == PickableType.可穿透道具 || data._type == PickableType.不可穿透道具)
        {
            data._type = bthrough ? PickableType.可穿透道具 : PickableType.不可穿透道具;
        }

        if (piecetype == Pickable.PieceScoreType.SUM)
        {
            int sum = 0;
            for (int i = 0; i < piecesScore.Length; i++)
            {
                sum += piecesScore[i];
            }
            data._scoreFinal = sum;
        }
        else
        {
            int piece = bRandomPiece ? Random.Range(0, piecesScore.Length) : index % piecesScore.Length;
            data._scoreFinal = piecesScore[piece];
        }
        data._goldFinal = Random.Range(data._goldMin, data._goldMax);
        return pickableGo;
    }

    /// <summary>
    /// Gives a map item its shadow: a dark copy of its sprite, a child drawn just behind it and
    /// offset down-right, so it goes with the item when caught. Waits a frame first, so the item
    /// has been sized; an item destroyed meanwhile (outside the map area) gets none.
    /// </summary>
    public static IEnumerator CreatePickableShadow(GameObject pickableGo)
    {
        yield return 0;
        if (pickableGo == null)
        {
            yield break;
        }
        SpriteRenderer source = pickableGo.GetComponent<SpriteRenderer>();
        GameObject shadow = new GameObject(pickableGo.name + "_Shadow");
        shadow.transform.SetParent(pickableGo.transform);
        // The offset is divided by the item's scale so that it is ShadowOffset map pixels.
        Vector3 itemScale = pickableGo.transform.localScale;
        shadow.transform.localPosition = new Vector3(ShadowOffset / itemScale.x, -ShadowOffset / itemScale.y, 0);
        shadow.transform.localScale = Vector3.one;
        SpriteRenderer shadowRenderer = shadow.AddComponent<SpriteRenderer>();
        shadowRenderer.sprite = source.sprite;
        shadowRenderer.color = ShadowColor;
        shadowRenderer.sortingOrder = source.sortingOrder - 1;
    }

    /// <summary>
    /// True when the item reaches into the background wall, i.e. is not wholly inside the map
    /// area (MapGrid: 0..1280 by 0..512 map pixels) around its centre at its local position.
    /// </summary>
    public static bool CheckObjectInBKWall(GameObject pickableGo)
    {
        Vector2 half = pickableGo.GetComponent<Pickable>().SizeInPixel * 0.5f;
        Vector3 pos = pickableGo.transform.localPosition;
        return pos.x - half.x < 0 || pos.y - half.y < 0
            || pos.x + half.x > MapGrid.MapWidthInPixel || pos.y + half.y > MapGrid.MapHeightInPixel;
    }
}
