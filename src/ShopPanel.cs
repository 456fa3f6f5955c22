/*
 * Builds the shop from the config list: single items go into a horizontal strip under transRoot[0]
 * and gift offers into a vertical list under transRoot[1]. Each container is then sized from its
 * grid cell pitch and its item count. Tapping a strip item calls OnShowDes, which slides the strip
 * in RollToCorrect until the item sits fully inside the viewport, then shows the description box
 * that Update keeps pinned beside it. OnValueChanged, OnClose and a new tap clear or replace that
 * selection. The arrow buttons nudge the scrollbar and show only while there is room to scroll
 * that way, and the coin label follows DataRecord's coin-change event from Start until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ShopPanel:MonoBehaviour {
    #region 变量
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awoken panel.
    /// </summary>
    public static ShopPanel instance;
    /// <summary>
    /// 全部道具图标
    /// </summary>
    public Sprite[] iconList;
    /// <summary>
    /// 金币数量text
    /// </summary>
    public Text coinNum;
    /// <summary>
    /// 描述
    /// </summary>
    public GameObject DesObj;
    /// <summary>
    /// 描述文本
    /// </summary>
    public Text desText;
    /// <summary>
    /// 0 主道具区区父物体 1优惠区父物体
    /// </summary>
    public Transform[] transRoot;
    /// <summary>
    /// 预设体
    /// </summary>
    public GameObject[] PrefabObj;
    /// <summary>
    /// 当前描述中的道道具
    /// </summary>
    public GameObject curObj;
    /// <summary>
    /// 滚动条
    /// </summary>
    public Scrollbar bar;
    /// <summary>
    /// 右按钮
    /// </summary>
    public GameObject rightBtn;
    /// <summary>
    /// 左按钮
    /// </summary>
    public GameObject leftBtn;
    /// <summary>
    /// 主菜单的道具列表
    /// </summary>
    public List<ShopGridSingle> singleItemList=new List<ShopGridSingle>();
    /// <summary>
    /// 优惠区的可用项列表
    /// </summary>
    public List<ShopGridGift> giftItemList=new List<ShopGridGift>();
    /// <summary>
    /// 是否呈现在GamerunPanel中
    /// </summary>
    public bool isInGame=false;

    /// <summary>
    /// 道具列表的滚动矩形
    /// </summary>
    public ScrollRect topScrollRect;
    #endregion

    void Awake()
    {
        instance=this;
    }

	// Use this for initialization
	void Start () {
        List<ShopData> shopList = ConfigManager.Instance.GetShopList();
        for (int i = 0; i < shopList.Count; i++)
        {
            GameObject go = null;

            // Entries whose style is single become strip items, and every other style goes to the
            // gift list.
            if (shopList[i].ItemStyleType == ShopGridStyle.single)
            {
                go = Instantiate(PrefabObj[0]);
                // Assigning the parent this way keeps the world position, so local position and
                // scale are reset just below to fit the grid cell.
                go.transform.parent = transRoot[0];

                ShopGridSingle sgs = go.GetComponent<ShopGridSingle>();
                sgs.SetDridData(shopList[i]);
                singleItemList.Add(sgs);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                // The object name carries the config id, e.g. Item7.
                go.name = "Item"+shopList[i].id;
            }
            else
            {
                //不显示已购买项
                if (DataRecord.GetBool("costHad" + shopList[i].id, false) && shopList[i].isOnce)
                    continue;
                
                // This point is reached only when the offer is not a one-time purchase already
                // recorded under costHad plus its id.
                go = Instantiate(PrefabObj[1]);
                go.transform.parent = transRoot[1];
                ShopGridGift sgg = go.GetComponent<ShopGridGift>();
                sgg.SetGridData(shopList[i]);
                giftItemList.Add(sgg);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.name = "Gift" + shopList[i].id;

            }
        }

        GridLayoutGroup glg = transRoot[0].GetComponent<GridLayoutGroup>();
        RectTransform rect = transRoot[0].GetComponent<RectTransform>();
        // The strip is one row: its width is pitch times count, e.g. cell 180 plus spacing 20 with
        // 10 items gives 2000, and its height is one pitch.
        rect.sizeDelta = new Vector2((glg.cellSize.x + glg.spacing.x) * singleItemList.Count,
                                     glg.cellSize.y + glg.spacing.y);
         
        GridLayoutGroup glg1 = transRoot[1].GetComponent<GridLayoutGroup>();
        RectTransform rect1 = transRoot[1].GetComponent<RectTransform>();
        // Only the gift list's height is set, one pitch per offer; a zero width delta keeps the
        // width its anchors give.
        rect1.sizeDelta = new Vector2(0, (glg1.cellSize.y + glg1.spacing.y) * giftItemList.Count);

        // This runs after the strip has its final width, because AnchorToLeft reads it.
        AnchorToLeft();

        // Shows the current coin count once; later changes arrive through the subscription that
        // OnDestroy removes.
        UpdateCoin(DataRecord.GetItem(ItemType.金币));
        DataRecord.CoinChangedCall += UpdateCoin;
	}
    
    void OnEnable()
    {
        // The game stays paused while the shop is open; OnClose resumes it only on the path
        // outside the game run.
        if (GameManager.Instance != null)
            GameManager.Instance.SetGamePaused(true);

        DesObj.SetActive(false);
        // Random.Range with ints excludes the upper bound, so r is 0 to 4 and each of the five
        // shop tracks has a one-in-five chance.
        int r = Random.Range(0, 5);
        if (r == 0)
            AudioController.Instance.Play(AudioController.AudioType.shop1,true);
        else if (r == 1)
            AudioController.Instance.Play(AudioController.AudioType.shop2, true);
        else if (r == 2)
            AudioController.Instance.Play(AudioController.AudioType.shop3, true);
        else if (r == 3)
            AudioController.Instance.Play(AudioController.AudioType.shop4, true);
        else
            AudioController.Instance.Play(AudioController.AudioType.shop5, true);

        // The 0.01 margin treats a bar value within a hundredth of either end as that end, e.g.
        // 0.995 hides the right arrow.
        rightBtn.SetActive(bar.value+0.01f < 1);
        leftBtn.SetActive(bar.value-0.01f > 0);

        if (GamerunPanel.instance != null)
        {
          
            // A countdown parent left enlarged above scale 1 is reset before the shop covers it.
            if (GamerunPanel.instance.countDownTxt.transform.parent.localScale.x > 1.0f)
                GamerunPanel.instance.countDownTxt.transform.parent.localScale = Vector3.one;
        }

        // Each opening starts the strip from its left end.
        AnchorToLeft();
    }

    private void AnchorToLeft()
    {
        RectTransform rect = transRoot[0].GetComponent<RectTransform>();
        RectTransform scrollRect = topScrollRect.GetComponent<RectTransform>();

        Vector3 ve = transRoot[0].transform.localPosition;
        // Half the content width minus half the viewport width; with centred pivots this lines up
        // both left edges, e.g. 2000 and 800 give x = 600.
        ve.x = rect.sizeDelta.x * 0.5f - scrollRect.sizeDelta.x * 0.5f;

        transRoot[0].transform.localPosition = ve;
    }

    public void Update()
    {
        if(DesObj.activeSelf && curObj != null)
        {
            // Each frame the box follows the selected item at a fixed world offset of 65 right and
            // 135 up, so it tracks both the slide and scrolling.
            DesObj.transform.position = curObj.transform.position + new Vector3(65, 135, 0);
        }
    }

    /// <summary>
    /// 根据物品名字获取图标
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Sprite GetItemIcon(string name)
    {
        // Linear search by sprite name: the first match wins, and null means no sprite has that
        // name.
        for(int i=0;i<iconList.Length;i++)
        {
            if (iconList[i].name == name)
            {
                return iconList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 更新金币显示
    /// </summary>
    /// <param name="num"></param>
    public void UpdateCoin(int num=0)
    {
        coinNum.text = num.ToString();
    }

    public void OnClose()
    {
        // Inside a game run the shop closes without the click sound and without unpausing;
        // ShowTipAndTarget takes over, and the flag is cleared for the next opening.
        if (isInGame)
        {
            UIManager.Instance.HidePanel("ShopPanel");
            GameManager.Instance.ShowTipAndTarget();

            isInGame = false;
        }
        else
        {
            AudioController.Instance.Play(AudioController.AudioType.yx_anniu, true);
            UIManager.Instance.HidePanel("ShopPanel");
            // Clears the selected item and its description so a reopened shop starts with none.
            OnValueChanged();
            if (GameManager.Instance != null && !GameManager.Instance.IsGameOver)
                GameManager.Instance.SetGamePaused(false);
        }
    }
    /// <summary>
    /// Holds the slide started by OnShowDes so that a later tap can stop it.
    /// </summary>
    private Coroutine rollCoroutine;
    /// <summary>
    /// 点道具显示描述
    /// </summary>
    /// <param name="str"></param>
    /// <param name="item"></param>
    public void OnShowDes(string str,GameObject item)
    {
        // The previous item's scale tween is paused and its scale restored before a new item is
        // chosen.
        if(curObj != null)
        {
            curObj.transform.DOPause();
            curObj.transform.localScale = Vector3.one;
        }

        // A slide still running for an earlier tap is stopped, so only the newest item is enlarged.
        if (rollCoroutine != null)
            StopCoroutine(rollCoroutine);
        rollCoroutine = StartCoroutine(RollToCorrect(item));

        // The text is set now, but the box appears only when RollToCorrect ends.
        desText.text = str;
    }

    /// <summary>
    /// Drops the current selection and refreshes both arrows; OnClose also calls it.
    /// </summary>
    public void OnValueChanged()
    {
        if(curObj != null)
        {
            curObj.transform.DOPause();
            curObj.transform.localScale = Vector3.one;
        }
        curObj = null;
        DesObj.SetActive(false);
        rightBtn.SetActive(bar.value + 0.01f < 1);
        leftBtn.SetActive(bar.value - 0.01f > 0);
    }

    /// <summary>
    /// 向左滚动
    /// </summary>
    public void OnLeft()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu, true);
        StartCoroutine(LeftCoroutine());
    }

    /// <summary>
    /// 向右滚动
    /// </summary>
    public void OnRight()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu, true);
        StartCoroutine(RightCoroutine());
    }

    private IEnumerator LeftCoroutine()
    {
        // Each click moves the bar by 1/(Count-4) in 20 per-frame steps, e.g. 12 items give 1/8
        // per click and 1/160 per frame, so the full 0 to 1 range takes Count-4 clicks.
        float dis = 1.0f/(singleItemList.Count-4)/20.0f;

        for(int i=0;i<20;i++)
        {
            bar.value -= dis;
            yield return new WaitForEndOfFrame();
        }

        // Arrow visibility is refreshed only after the last step.
        rightBtn.SetActive(bar.value + 0.01f < 1);
        leftBtn.SetActive(bar.value - 0.01f > 0);
    }

    private IEnumerator RightCoroutine()
    {
        float dis = 1.0f / (singleItemList.Count - 4)/20.0f;

        for (int i = 0; i < 20; i++)
        {
            bar.value += dis;
            yield return new WaitForEndOfFrame();
        }
        rightBtn.SetActive(bar.value + 0.01f < 1);
        leftBtn.SetActive(bar.value - 0.01f > 0 );
    }

    private IEnumerator RollToCorrect(GameObject item)
    {
        // The box stays hidden while the strip slides.
        DesObj.SetActive(false);
        // The item's id is taken as its 1-based column in the strip.
        int index = item.GetComponent<ShopGridSingle>().id;
      
        GridLayoutGroup glg = transRoot[0].GetComponent<GridLayoutGroup>();
        RectTransform contentRect = transRoot[0].GetComponent<RectTransform>();
        RectTransform scrollRect = topScrollRect.GetComponent<RectTransform>();

        // This is the item's centre measured from the viewport's left edge: its offset inside the
        // content, (id - 0.5) pitches, minus how far the content's left edge lies left of the
        // viewport. For example, pitch 200, id 3 and a content edge 400 units left of the view
        // give 500 - 400 = 100.
        float xRelative2Scroll = (glg.cellSize.x + glg.spacing.x) * (index - 1 + 0.5f) - (contentRect.sizeDelta.x * 0.5f - (scrollRect.sizeDelta.x*0.5f + contentRect.anchoredPosition.x));
        float xCorrecttion = 0;
        
        // An item within half a pitch of the left edge is shifted right until its centre is half a
        // pitch inside, e.g. xRelative2Scroll 40 with pitch 200 gives a correction of 60.
        if(xRelative2Scroll > -0.5f*(glg.cellSize.x + glg.spacing.x) && xRelative2Scroll < 0.5f*(glg.cellSize.x + glg.spacing.x))
        {
             xCorrecttion = 0.5f * (glg.cellSize.x + glg.spacing.x) - xRelative2Scroll;
        }

        // The mirror case at the right edge yields a negative correction; an item clear of both
        // edges gets zero and the strip stays put.
        if(xRelative2Scroll < scrollRect.sizeDelta.x + 0.5f*(glg.cellSize.x + glg.spacing.x) && xRelative2Scroll > scrollRect.sizeDelta.x - 0.5f*(glg.cellSize.x + glg.spacing.x))
        {
            xCorrecttion  = scrollRect.sizeDelta.x - 0.5f*(glg.cellSize.x + glg.spacing.x)-xRelative2Scroll;
        }
        // The correction is applied in ten equal steps, one per frame.
        for (int i = 0; i < 10; i++)
        {
            contentRect.transform.Translate(new Vector3(xCorrecttion / 10.0f, 0));
            yield return new WaitForEndOfFrame();
        }

        // Only now is the item selected and scaled to 1.15 over 0.3 seconds, the tween that later
        // taps and OnValueChanged pause.
        DesObj.SetActive(true);
        curObj = item;
        curObj.transform.DOScale(1.15f, 0.3f);        
    }

    void OnDestroy()
    {
        // Removes the handler added in Start so the event no longer reaches this destroyed panel.
        DataRecord.CoinChangedCall -= UpdateCoin;
    }
}
