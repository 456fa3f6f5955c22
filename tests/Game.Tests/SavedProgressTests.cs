/*
 * Unit-tests DataRecord storage and LanbeRa.XmlReader directly, without the Play runner. The
 * DataRecord tests write values through typed setters and item adds, then read them back with
 * defaults for missing keys. They also check that the stored keys and values are encoded with
 * MD5Code. The XmlReader tests fill a dictionary of records by field name, under the value of a
 * chosen key field, from both attributes and child elements. Parallel test runs are turned off for
 * the assembly because all tests share the static engine, PlayerPrefs and DataRecord state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Saved progress: DataRecord values kept in PlayerPrefs, keys and values encoded by MD5Code.
public class SavedProgressTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this resets the engine and drops any coin
    /// callback before every test.
    /// </summary>
    public SavedProgressTests() { Engine.Reset(); DataRecord.CoinChangedCall = null; }

    [Fact]
    public void ValuesRoundTripEncodedAndAbsentKeysGiveDefaults()
    {
        DataRecord.SetInt("Score", 1234);
        DataRecord.SetBool("tutorial", false);
        DataRecord.AddItem(ItemType.炸弹, 3);
        // Adding the 太空熊 item unlocks role 3 at level 0.
        DataRecord.AddItem(ItemType.太空熊, 1);
        DataRecord.SetMissionPass(4);

        Assert.Equal(1234, DataRecord.GetInt("Score"));
        Assert.False(DataRecord.GetBool("tutorial", true));
        Assert.Equal(3, DataRecord.GetItem(ItemType.炸弹));
        Assert.Equal(0, DataRecord.GetRoleLevel(3));
        Assert.True(DataRecord.GetMissionPass(4));
        Assert.False(DataRecord.GetMissionPass(5));
        // Role 6 was never unlocked, so it reads -1.
        Assert.Equal(-1, DataRecord.GetRoleLevel(6));
        Assert.Equal(7, DataRecord.GetInt("absent", 7));
        // Nothing is stored in plain text.
        Assert.DoesNotContain("Score", PlayerPrefs.All.Keys);
        // The key is stored under its encoded form, and decoding the stored value gives back
        // "1234".
        Assert.Equal("1234", MD5Code.Decode(PlayerPrefs.GetString(MD5Code.Encode("Score"), "")));
    }

    [Fact]
    public void ItemCountsStopAtZeroAndOnlyCoinsRaiseTheCall()
    {
        List<int> coins = new List<int>();
        DataRecord.CoinChangedCall += coins.Add;
        DataRecord.AddItem(ItemType.金币, 500);
        DataRecord.AddItem(ItemType.炸弹, 2);
        // Taking 5 from a count of 2 stops at 0 instead of going negative.
        DataRecord.AddItem(ItemType.炸弹, -5);

        // Only the coin add reached the callback, with 500, which is both the amount and the new
        // total here.
        Assert.Equal(new[] { 500 }, coins);
        Assert.Equal(0, DataRecord.GetItem(ItemType.炸弹));
    }

    [Fact]
    public void UnlockingAnOwnedRoleKeepsItsLevel()
    {
        DataRecord.SetRoleLevel(2, 4);
        DataRecord.AddItem(ItemType.熊大力, 1);
        // Unlocking a role that is already owned keeps its level 4 instead of resetting it to 0.
        Assert.Equal(4, DataRecord.GetRoleLevel(2));
    }
}

public class XmlReaderTests
{
    /// <summary>
    /// ReadXmlData fills these fields by matching their names to attributes or child elements.
    /// </summary>
    public class Record
    {
        public int id;
        public float rate;
        public string name;
    }

    [Fact]
    public void FillsRecordsByFieldNameUnderTheirKey()
    {
        Dictionary<int, Record> dict = new Dictionary<int, Record>();
        // The first record uses attributes and the second uses child elements; both are stored
        // under their id value.
        LanbeRa.XmlReader.ReadXmlData("<Records><Record id=\"2\" rate=\"1.5\" name=\"熊大\"/><Record><id>5</id><name>b</name></Record></Records>", "id", dict);

        Assert.Equal(new[] { 2, 5 }, dict.Keys);
        Assert.Equal(1.5f, dict[2].rate);
        Assert.Equal("熊大", dict[2].name);
        Assert.Equal("b", dict[5].name);
    }

    [Fact]
    public void ABadNumberIsReportedAndReadAsZero()
    {
        Dictionary<int, Record> dict = new Dictionary<int, Record>();
        // Debug.Errors is a static list, so it is cleared before the report is looked for.
        Debug.Errors.Clear();
        LanbeRa.XmlReader.ReadXmlData("<Records><Record id=\"1\" rate=\"fast\"/></Records>", "id", dict);

        // A number that does not parse is left at 0, and the error names the field.
        Assert.Equal(0f, dict[1].rate);
        Assert.Contains(Debug.Errors, e => e.Contains("rate"));
    }
}
