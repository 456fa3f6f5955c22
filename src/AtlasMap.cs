/*
 * Keeps a name-to-sprite lookup for one atlas prefab, plus a static cache of loaded atlases keyed
 * by name. Sprites and their names are stored as two index-aligned serialized lists, and the
 * runtime dictionary is filled from them. setSpriteData appends to all three collections at once.
 * LoadAtlasMap instantiates the prefab from Resources, rebuilds the dictionary from the lists and
 * caches the component. GetSprite then reads only the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 资源数据  
/// </summary>
public class AtlasMap : MonoBehaviour
{

    /// <summary>
    /// Keyed by name alone, not path, so a second load with the same name but another path returns
    /// the first cached atlas.
    /// </summary>
    public static Dictionary<string, AtlasMap> dicAtlasMap;
    // 精灵数据  
    private Dictionary<string, Sprite> ListData;
    // 原始图片  
    public List<Sprite> SpriteList;
    /// <summary>
    /// Entry i names SpriteList[i]; the two lists must stay the same length and order.
    /// </summary>
    [HideInInspector]
    // 图片名对应的Key  
    public List<string> SpriteListKey;


    /// <summary>
    /// 设置图集  
    /// </summary>
    /// <param name="key"></param>
    /// <param name="values"></param>
    public void setSpriteData(string key, Sprite values)
    {
        if (this.ListData == null)
        {
            ListData = new Dictionary<string, Sprite>();
        }
        if (SpriteList == null)
        {
            SpriteList = new List<Sprite>();
        }
        if (this.SpriteListKey == null)
        {
            SpriteListKey = new List<string>();
        }
        // A repeated key is ignored in all three collections, which keeps the lists aligned by
        // index.
        if (!ListData.ContainsKey(key))
        {
            ListData.Add(key, values);
            SpriteList.Add(values);
            SpriteListKey.Add(key);
        }

    }

    /// <summary>
    /// 取得图片  
    /// </summary>
    /// <param name="spriteName"></param>
    /// <returns></returns>
    public Sprite GetSprite(string spriteName)
    {

        Sprite sprite = null;
        // Returns null for an unknown name; ListData must already exist, filled by setSpriteData
        // or LoadAtlasMap.
        if (ListData.ContainsKey(spriteName))
        {
            sprite = ListData[spriteName];
        }
        return sprite;
    }


    public static AtlasMap LoadAtlasMap(string path, string name)
    {
        if (dicAtlasMap == null)
        {
            dicAtlasMap = new Dictionary<string, AtlasMap>();
        }
        if (dicAtlasMap.ContainsKey(name))
        {
            return dicAtlasMap[name];
        }
        else
        {
            GameObject prefab = Resources.Load(path + "/" + name, typeof(GameObject)) as GameObject;
            GameObject obj = Instantiate(prefab);
            AtlasMap comp = obj.GetComponent<AtlasMap>();
            if (comp.ListData == null)
            {
                comp.ListData = new Dictionary<string, Sprite>();
            }
            // Unity does not serialize Dictionary, so it is rebuilt from the serialized lists; a
            // repeated key in SpriteListKey makes Add throw.
            for (int i = 0; i < comp.SpriteListKey.Count; i++)
            {
                comp.ListData.Add(comp.SpriteListKey[i], comp.SpriteList[i]);
            }
            dicAtlasMap.Add(name, comp);
            return comp;
        }
    }
}
