/*
 * Keeps one instance per UI panel prefab, loaded by name from Resources under UIPrefab/UIPanels
 * and cached in PanelsPool. ShowPanel reuses the cached instance, and HidePanel either deactivates
 * it or destroys it and drops it from the cache. Shown panels are stretched over uiRoot and moved
 * to the end of its children, with the SpawnPool kept after them. The class also shows pooled
 * alert tips, starts the loading panel and tutorial state, and converts points between the game
 * and UI canvases.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UIManager : MonoBehaviour
{
    private const string UIPrefabPath = "UIPrefab/UIPanels/";

    private static UIManager _mInstance;
    public Transform uiRoot;
    public CanvasScaler canvas;

    public enum transfromType
    {
        从UI到Game, 从Game到UI
    }
    //UI canvas
    public static Transform UICanvas;
    //游戏界面 canvas
    public static Transform GameCanvas;
    /// <summary>
    /// 编辑模式
    /// </summary>
    public bool mEditMode=false;

    /// <summary>
    /// 冲突UI提示类物体实例
    /// </summary>
    GameObject alertObj;
    /// <summary>
    /// Text of the last alert, compared with each new request to skip duplicates.
    /// </summary>
    string alertStr;
    /// <summary>
    /// 生成的板子池，key为板子名字
    /// </summary>
    Dictionary<string, GameObject> PanelsPool = new Dictionary<string, GameObject>();
    /// <summary>
    /// 教学模式 第三个角色教学
    /// </summary>
    public const int TutorialRoleId = 3;

    [HideInInspector]
    public bool mTutorial=true;

    public static UIManager Instance
    {
        get
        {
            return _mInstance;
        }
    }
    void Awake()
    {
        _mInstance = this;
    }
    void Start()
    {
        // Edit mode skips the loading panel.
        if(!Instance.mEditMode )
            Instance.ShowPanel("LoadingPanelMain");   

        // The tutorial flag defaults to true, so a first run starts in tutorial mode and sets
        // tutorial role 3 to level 0.
        mTutorial = DataRecord.GetBool("tutorial", true);

        if(mTutorial)
        {
            DataRecord.SetRoleLevel(TutorialRoleId, 0);
        }
    }

    /// <summary>
    /// 显示冲突提示UI
    /// </summary>
    public void ShowAlertTips(string str,bool isRepeat=false)
    {
        if (alertObj != null)
        {
            // The same text is ignored while its previous tip is still visible, unless isRepeat
            // asks for it again.
            if(alertObj.activeSelf && str == alertStr&& !isRepeat)
                return;
        }

        GameObject go = SpawnPool.Instance.ShowPoolItem(prefabType.提示UI).gameObject;
        go.GetComponentInChildren<UnityEngine.UI.Text>().text = str;
        go.transform.localPosition = Vector3.zero;

        // The tip rises from the centre to half the root height over one second and is returned to
        // the pool after one second.
        go.transform.DOLocalMove(new Vector3(0, uiRoot.GetComponent<RectTransform>().rect.height/ 2, 0), 1);
        alertObj = go;
        alertStr = str;
        SpawnPool.Instance.HidePoolItemDelay( go,1);
        
        
    }

    /// <summary>
    /// 延迟时间显示指定UI板子
    /// </summary>
    /// <param name="panelName"></param>
    public void ShowPanelDelay(float delay, string panelName,int priority=0)
    {
        // The priority becomes ShowPanel's zPos once the delay has passed.
        StartCoroutine(ShowPanelDelayCor(delay, panelName, priority));
    }

    IEnumerator ShowPanelDelayCor(float delay, string panelName, int priority = 0)
    {
        yield return new WaitForSeconds(delay);
        ShowPanel(panelName, priority);
    }

    /// <summary>
    /// 显示指定UI板子
    /// </summary>
    /// <param name="panelName"></param>
    public GameObject ShowPanel(string panelName, int zPos = 0)
    {
        GameObject panel = GetPanel(panelName);
        if (null == panel)
        {
            // Only a panel that is not yet cached is loaded and instantiated, so each name maps to
            // one instance.
            GameObject loadPanel = Resources.Load(UIPrefabPath + panelName, typeof(GameObject)) as GameObject;

            if (loadPanel == null)
            {
                DortanorLog.Error("Resources/UIPrefab/UIPanels/" + panelName + "不存在");
                return null;
            }

            panel = GameObject.Instantiate(loadPanel);
            panel.transform.SetParent(uiRoot);
            PanelsPool.Add(panelName, panel);
        }
        panel.SetActive(true);
        RectTransform rect = panel.GetComponent<RectTransform>();
        rect.localScale = Vector3.one;
        // Zero offsets stretch the panel to fill its anchors under uiRoot.
        rect.offsetMax = Vector2.zero;
        rect.offsetMin = Vector2.zero;
        // zPos is negated into local z, e.g. 200 gives z = -200.
        rect.transform.localPosition = new Vector3(0, 0, -zPos);
        // As the last sibling the panel draws above the others; the SpawnPool is then moved after
        // it so pooled tips stay on top.
        panel.transform.SetAsLastSibling();

        SpawnPool.Instance.transform.SetAsLastSibling();

        return panel;
    }

    /// <summary>
    /// 隐藏指定UI板子
    /// </summary>
    /// <param name="panelName"></param>
    public void HidePanel(string panelName, bool isDestroy = false)
    {
        GameObject panel = GetPanel(panelName);
        if (null == panel)
        {
            DortanorLog.Error("Can't HidePanel : " + panelName + " Because it not exist!");
            return;
        }
        if (isDestroy)
        {
            // The panel is removed from the cache as well, so the next ShowPanel loads a fresh
            // copy.
            PanelsPool.Remove(panelName);
            Destroy(panel);
        }
        else
        {
            if (panel.activeSelf)
                panel.SetActive(false);
        }
    }

    /// <summary>
    /// 隐藏全部主界面
    /// </summary>
    public void HideAllPanel()
    {
        // Only cached panels are affected, and they stay cached for reuse.
        foreach(GameObject panel in PanelsPool.Values)
        {
            panel.SetActive(false);
        }
    }

    /// <summary>
    /// 获取指定UI面板
    /// </summary>
    /// <param name="panelName"></param>
    /// <returns></returns>
    public GameObject GetPanel(string panelName)
    {
        return PanelsPool.ContainsKey(panelName) ? PanelsPool[panelName] : null;
    }

    /// <summary>
    /// 判断指定面板是否是Active的
    /// </summary>
    /// <param name="panelName"></param>
    /// <returns></returns>
    public bool IsPanelActive(string panelName)
    {
        GameObject panel = GetPanel(panelName);
        return panel == null ? false : panel.activeSelf;
    }

    /// <summary>
    ///获取game界面和UI界面的canvas
    /// </summary>
    public static void GetCanvas()
    {
        // Each canvas is found by its scene path once and then kept in the static field.
        if (UICanvas == null)
        {
            UICanvas = GameObject.Find("GameUI/Canvas").transform;
        }

        if (GameCanvas == null)
        {
            GameCanvas = GameObject.Find("Game/Canvas").transform;
        }
    }
    /// <summary>
    /// 位置转换
    /// </summary>
    /// <param name="_type">转换类型</param>
    /// <param name="_position">要转换的位置</param>
    /// <returns></returns>
    public static Vector3 transformPosition(transfromType _type, Vector3 _position)
    {
        GetCanvas();
        Transform fromTrans, toTrans;
        if (_type == transfromType.从Game到UI)
        {
            fromTrans = GameCanvas;
            toTrans = UICanvas;
        }
        else
        {
            fromTrans = UICanvas;
            toTrans = GameCanvas;
        }

        Vector2 _out;
        // The point is read as a screen position against the source canvas and its camera, turned
        // into that canvas's local coordinates, then mapped into world space through the target
        // canvas transform; when the conversion fails the result is Vector3.zero.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(fromTrans as RectTransform, _position,
            fromTrans.GetComponent<Canvas>().worldCamera, out _out))
        {
            return toTrans.TransformPoint(_out);
        }

        return Vector3.zero;
    }


}
