/*
 * Builds the map for the current theme. Start sets the background sprite and parents the
 * decoration and DIY prefabs under it. It then caches the MapScene atlas by name, reveals bonus
 * levels for buyers, and passes saved star counts to each level node. The atlas cache must be
 * filled before GetMapsInfo, which looks up "<n>_pass" sprites in it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapControl : MonoBehaviour
{
    public GameObject bg = null;
    
    private Dictionary<string, Object> atlasSprites = new Dictionary<string, Object>();



    // Use this for initialization
    void Start()
    {
        bg.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Scenes/MapScene/Pics/s" + ProgramGameManager.GetInstance().curSceneType + "_map_bg");
        LoadMapDecorate();
        GameObject diy_entry = Instantiate(Resources.Load<GameObject>("Scenes/MapScene/Prefabs/Diy_s" + ProgramGameManager.GetInstance().curSceneType));
        diy_entry.transform.SetParent(bg.transform);
        diy_entry.name = "DiyEntry";

        foreach(Object obj in Resources.LoadAll("Scenes/MapScene/Pics/MapScene"))
        {
            // Add throws on a repeated asset name.
            atlasSprites.Add(obj.name, obj);
        }
        ShowHiddenLevel();
        GetMapsInfo();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void ShowHiddenLevel()
    {
        if(IAPHelper.Helper.HasPurchased())
        {
            int count = ProgramGameManager.GetInstance().GetStarCountWithCurTheme();
            // Every 6 stars reveal one bonus node, up to 10. For example, 40 stars give 6 and show
            // Level_21 to Level_26; 75 stars clamp to 60 and show Level_21 to Level_30.
            count = count > 60 ? 60 : count;
            int showCount = count / 6;
            for(int i = 0; i < showCount; i++)
            {
                GameObject.Find("Level_" + (21 + i)).transform.localScale = new Vector3(1f, 1f);
            }
        }

    }

    void GetMapsInfo()
    {
        Dictionary<string, int> maps = ProgramGameManager.GetInstance().LoadAllMapsInfo();
        foreach (KeyValuePair<string, int> map in maps)
        {
            // A key "x_5" gives level 5, sprite "5_pass" and node "Level_5"; the value goes to
            // SetMapStar as the star count.
            int levelIndex = int.Parse(map.Key.Split('_')[1]);
            GameObject curMapObj = GameObject.Find("Level_" + levelIndex);
            curMapObj.GetComponent<SpriteRenderer>().sprite = atlasSprites[levelIndex + "_pass"] as Sprite;
            curMapObj.SendMessage("SetMapStar", map.Value);
        }
    }

    // 装饰地图
    void LoadMapDecorate()
    {
        foreach(Object obj in Resources.LoadAll("Scenes/MapScene/Prefabs/s" + ProgramGameManager.GetInstance().curSceneType))
        {
            GameObject temObj = Instantiate(obj) as GameObject;
            temObj.transform.SetParent(bg.transform);
            // Each decoration sits at bg's origin.
            temObj.transform.localPosition = Vector3.zero;
        }
    }
}
