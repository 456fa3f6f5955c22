/*
 * Stores player data in PlayerPrefs: each value is written as a string, with both key and value
 * passed through MD5Code.Encode, and read back through MD5Code.Decode and int.Parse. Bools, item
 * counts, role levels and mission flags are all built on GetInt and SetInt under prefixed keys
 * such as "Item" + type, "RoleLevel_" + id and "Mission_Pass" + id. SetInt, SetItem and
 * SetRoleLevel raise the static callbacks when particular keys are written. AddItem sends role
 * items to role levels and other items to counts clamped at zero. Cost checks the count first and
 * opens a purchase panel when it is too low.
 */
using UnityEngine;

/// <summary>
/// 游戏玩家提交数据的记录接口.
/// </summary>
public class DataRecord
{

    /// <summary>
    /// Raised by SetItem only for ItemType.金币, with the count just stored.
    /// </summary>
    public static System.Action<int> CoinChangedCall;
    public static System.Action GiftBuyCall;
    /// <summary>
    /// Raised by SetInt whenever the "RoleID" key is written, with the new value and true.
    /// </summary>
    public static System.Action<int, bool> roleIDChangedCall;
    /// <summary>
    /// Raised by SetRoleLevel on every write, with the role id, the stored level and true.
    /// </summary>
    public static System.Action<int, int, bool> roleLvChangedCall;

    public static void Init()
    {
        PlayerPrefs.Save();
    }

    public static int GetInt(string strKey, int defalutValue = 0)
    {
        // The default is encoded the same way as stored values, so a missing key decodes back to
        // defalutValue; GetInt("x", 5) on an unset key returns 5.
        int ret = int.Parse(MD5Code.Decode(PlayerPrefs.GetString(MD5Code.Encode(strKey), MD5Code.Encode(string.Empty + defalutValue))));

        return ret;
    }

    public static int AddInt(string strKey, int add)
    {

        int retVal = GetInt(strKey);
        // GetInt is called with its default of 0, so a missing key starts from 0: AddInt("k", 3)
        // on an unset key stores and returns 3.
        return SetInt(strKey, retVal + add);
    }

    public static int SetInt(string strKey, int newVal)
    {
        PlayerPrefs.SetString(MD5Code.Encode(strKey), MD5Code.Encode(string.Empty + newVal));
        // The callbacks fire on every write of these keys, even when the value is unchanged, and
        // also when the write comes through SetBool or AddInt.
        if (strKey == "RoleID" && roleIDChangedCall != null)
            roleIDChangedCall(newVal, true);
        if (strKey == "firstPay" && GiftBuyCall != null)
            GiftBuyCall();
        return newVal;
    }
    public static void SetBool(string name, bool val)
    {
        SetInt(name, val ? 1 : 0);
    }
    public static bool GetBool(string name, bool defalutVal = false)
    {
        int result = GetInt(name, defalutVal ? 1 : 0);
        // Any nonzero stored value reads as true, not only 1.
        return (result == 0) ? false : true;
    }



    public static int GetItem(ItemType type)
    {
        // The key is "Item" followed by the enum member's name as ToString gives it.
        return GetInt("Item" + type, 0);
    }

    public static void SetItem(ItemType type, int count)
    {
        int result = SetInt("Item" + type, count);
        if (type == ItemType.金币)
        {
            if (CoinChangedCall != null)
                CoinChangedCall(result);
        }
    }

    public static int AddItem(ItemType type, int num, ItemType relatedType = ItemType.None)
    {
        switch (type)
        {
            case ItemType.熊二:
            case ItemType.熊大力:
            case ItemType.太空熊:
            case ItemType.矿工强:
            case ItemType.光头强:
            case ItemType.熊大:
                {
                    // Role ids follow enum order starting at 1 from 熊二, so the six role items must
                    // stay contiguous in ItemType.
                    int roleId = (int)type - (int)ItemType.熊二 + 1;

                    int lv = GetRoleLevel(roleId);
                    // A role with no stored level reads -1, the GetRoleLevel default, so it is set
                    // to level 0; a role that already has a level keeps it, and num is not used
                    // here.
                    if (lv < 0)
                        SetRoleLevel(roleId, 0);
                    return 1;
                }
            // Role 3 is raised to data.maxlevel - 1 when below maxlevel: with maxlevel 10 and
            // level 4, it stores 9 and returns 9.
            case ItemType.太空熊满级:
                {
                    int roleId = 3;
                    int lv = GetRoleLevel(roleId);
                    PlayerLevelData data = ConfigManager.Instance.GetPlayerData(roleId);
                    if (lv < data.maxlevel)
                        SetRoleLevel(roleId, data.maxlevel - 1);
                    return data.maxlevel - 1;
                }
            default:
                {
                    // The count is clamped at zero: with 3 held and num -5, 0 is stored and
                    // returned.
                    int newCount = GetItem(type) + num;
                    if (newCount < 0)
                        newCount = 0;

                    SetItem(type, newCount);
                    return newCount;
                }
        }


    }

    public static bool Cost(ItemType type, int num, ItemType relatedType = ItemType.None)
    {
        // When the count is too low nothing is deducted; GameDefine.isCoinBuyPanel decides which
        // panel opens.
        if (GetItem(type) < num)
        {
            if (GameDefine.isCoinBuyPanel) UIManager.Instance.ShowPanel("CoinBuyPanel", 1200);
            else
            {
                UIManager.Instance.ShowPanel("ShopPanel", 1200);
                UIManager.Instance.ShowAlertTips("金币不足!");
            }
            return false;
        }

        // Goes through AddItem, so for ordinary item types the count cannot drop below zero; with
        // 10 held, Cost(type, 4) leaves 6 and returns true.
        AddItem(type, -num, relatedType);
        return true;
    }

    public static int GetRoleLevel(int roleId, int defaultV = -1)
    {
        return GetInt("RoleLevel_" + roleId, defaultV);
    }

    public static int AddRoleLevel(int roleId, int add)
    {
        // A role with no stored level reads -1, so AddRoleLevel(id, 1) on it stores 0.
        int num = GetRoleLevel(roleId) + add;
        return SetRoleLevel(roleId, num);
    }

    public static int SetRoleLevel(int roleId, int newVal)
    {
        int oldVal = GetRoleLevel(roleId);
        int lv = SetInt("RoleLevel_" + roleId, newVal);
        if (roleLvChangedCall != null)
            roleLvChangedCall(roleId, lv, true);
        return lv;
    }

    public static void SetMissionPass(int id, bool pass = true)
    {
        // Passing false stores 0; GetMissionPass reads an unset mission as false.
        SetBool("Mission_Pass" + id, pass);
    }
    public static bool GetMissionPass(int id)
    {
        return GetBool("Mission_Pass" + id);
    }
}
