/*
 * Shows an icon with a fill bar for each of five timed buffs. StartBuff reads a bonus time from
 * the role configuration, moves the chosen icon to the end of its siblings and shows it. Update
 * then sets each visible bar to the remaining duration held by PlayerHook divided by the full
 * length, and hides the icon once the bar reaches zero. Awake registers the static instance and
 * starts with every icon hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using LitJson;

public class PlayerBuff : MonoBehaviour
{
  
    public GameObject buffDoubleScore;
    public GameObject buffGoldHand;
    public GameObject buffBit;
    public GameObject buffHoney;
    public GameObject buffLaser;

    public Image luckyProcess;
    public Image bitProcess;
    public Image goldProcess;
    public Image honeyProcess;
    public Image laserProcess;
    public static PlayerBuff instance;

    /// <summary>
    /// Bonus seconds added to the 15-second base length; one value is shared by four bars and is
    /// overwritten by every StartBuff call.
    /// </summary>
    private float timeAdd = 0f;
    
    void Awake()
    {
        instance = this;
        hideAllBuff();
    }

    public void hideAllBuff()
    {
        buffDoubleScore.SetActive(false);
        buffGoldHand.SetActive(false);
        buffBit.SetActive(false);
        buffHoney.SetActive(false);
        buffLaser.SetActive(false);
    }


    public void Update()
    {
        //因为物品倒计时由接钩子时提供，所以先把状态全部交给接钩子来做
        if (buffDoubleScore.activeSelf)
        {
            // With timeAdd 5 and 10 seconds left the bar is 10 / 20 = 0.5; fillAmount clamps to
            // 0..1, so an expired or negative duration reads exactly zero and the icon hides.
            luckyProcess.fillAmount = PlayerHook.Instance.doubleScoreDuration / (15 + timeAdd);
            if (luckyProcess.fillAmount == 0)
            {
                buffDoubleScore.SetActive(false);
            }
        }

        if (buffGoldHand.activeSelf)
        {
            goldProcess.fillAmount = PlayerHook.Instance.changeItemDuration / (15 + timeAdd);
            if (goldProcess.fillAmount == 0)
            {
                buffGoldHand.SetActive(false);
            }
        }
        if (buffBit.activeSelf)
        {
            bitProcess.fillAmount = PlayerHook.Instance.ignoreTrashDuration / (15 + timeAdd);
            if (bitProcess.fillAmount == 0)
            {
                buffBit.SetActive(false);
            }
        }
        if (buffHoney.activeSelf)
        {
            honeyProcess.fillAmount = PlayerHook.Instance.backSpeedUpDuration / (15 + timeAdd);
            if (honeyProcess.fillAmount == 0)
            {
                buffHoney.SetActive(false);
            }
        }
        if (buffLaser.activeSelf)
        {
            // The laser bar ignores timeAdd and divides by 15 alone.
            laserProcess.fillAmount = PlayerHook.Instance.laserDuration / 15;
            if (laserProcess.fillAmount == 0)
            {
                buffLaser.SetActive(false);
            }
        }
    }

    //开始倒计时时才显示，在刚开始就显示，开始倒计时
    public void StartBuff(BuffType type)
    {
        // The bonus is looked up in ItemUp by the level of the role whose ID is stored under
        // RoleID.
        timeAdd = PlayerHook.Instance.roleConfig.ItemUp[DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID"))];
        switch (type)
        {
            case BuffType.幸运草:
                {
                    // Moving the icon last among its siblings puts the newest buff at the end of
                    // the parent's order, drawn above the others.
                    buffDoubleScore.transform.SetAsLastSibling();
                    buffDoubleScore.SetActive(true);
                    break;
                }

            case BuffType.蜂蜜:
                {
                    buffHoney.transform.SetAsLastSibling();
                    buffHoney.SetActive(true);
                    break;
                }
            case BuffType.点金手:
                {
                    buffGoldHand.transform.SetAsLastSibling();
                    buffGoldHand.SetActive(true);
                    break;
                }
            case BuffType.钻头:
                {
                    buffBit.transform.SetAsLastSibling();
                    buffBit.SetActive(true);
                    break;
                }
            case BuffType.激光:
                {
                    buffLaser.transform.SetAsLastSibling();
                    buffLaser.SetActive(true);
                    break;
                }
          
        }
    }
}
