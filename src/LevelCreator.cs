/*
 * Level editing component that also runs in edit mode. It exposes inspector buttons bound by name
 * to export, import and prefab-sync methods, and holds the level id, "1-1" by default. Each
 * instance registers itself as the static Instance in Awake.
 */
using UnityEngine;


[ExecuteInEditMode]
public class LevelCreator : MonoBehaviour
{

    #region 组件
    [DortanorInspectorButton("导出关卡数据", "ExportLevelDataRandom")]
    public Object _btnExportRandom;

    [DortanorInspectorButton("导入关卡数据", "ImportLevelDataRandom")]
    public Object _btnImportRandom;

    [DortanorInspectorButton("导入关卡数据(尺寸最大)", "ImportLevelDataMaxGrid")]
    public Object _btnImportByMaxGrid;

    [DortanorInspectorButton("同步Prefab数据", "SyncPrefabData")]
    public Object _btnSyncPrefab;

    public string _levelId = "1-1";
    #endregion

    static LevelCreator _mInstance = null;

    #region properties
    public static LevelCreator Instance
    {
        get { return _mInstance; }
    }
    #endregion

    void Awake()
    {
        // Each Awake overwrites the static, so the last instance to wake is the one Instance
        // returns.
        _mInstance = this;
    }

    void Start()
    {
    }

    void Update()
    {
        // Scale is forced back to one on every Update, in the editor as well.
        if (transform.localScale != Vector3.one)
        {
            transform.localScale = Vector3.one;
        }
    }
}
