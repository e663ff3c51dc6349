/*
 * Keeps game progress for the current theme (curSceneType) in PlayerPrefs through one static
 * instance. It covers per-map star scores, stored as JSON under "Scene_" plus the theme number,
 * along with total and per-theme star counts, unlocked levels, saved vehicle dress-up selections
 * and item locks. Init must run before GetCurMapStep or GetPriceWithItem, because it loads the
 * step table and the price table from Resources. Map names take a "prefix_number" form such as
 * "m1_3": SaveMapProgress parses that form to open the next map, and LoadAllMapsInfo creates the
 * first one. Stars are added by EarnStar and EarnStarByPurchase and spent by PurchaseStar.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ProgramGameManager
{
    /// <summary>
    /// Theme number used in every per-theme key and by GetCurTransportCategories, which handles 1
    /// to 6.
    /// </summary>
    public int curSceneType = 1;

    public string curMap;
    
    public string preMap;

    /// <summary>
    /// Created eagerly; GetInstance always returns this same object.
    /// </summary>
    private static ProgramGameManager _manager = new ProgramGameManager();

    private Dictionary<string, bool> componentLockInfo = new Dictionary<string, bool>();

    /// <summary>
    /// Running total of newly earned stars, added to by SaveMapProgress and not reset in this
    /// class.
    /// </summary>
    public static int newStarCount = 0;
    
    Dictionary<string,int> hiddenLevelStepInfo;

    static Dictionary<string,int> componentPrice = new Dictionary<string, int>();

    public static ProgramGameManager GetInstance() {
        return _manager;
    }

    public void Init() {
        LoadHiddenLevelStepInfo();
        GetComponentsPrice();
    }

    /// <summary>
    /// preMap keeps whichever map was current before the switch.
    /// </summary>
    public void SetNextMap(string nextMap) {
        this.preMap = this.curMap;
        this.curMap = nextMap;
    }

    public void SaveMapProgress(int starCount) {
        Dictionary<string,int> maps;
        if(!PlayerPrefs.HasKey("Scene_"+curSceneType)) {
            maps = new Dictionary<string, int>();
        } else {
            string mapsInfo = PlayerPrefs.GetString("Scene_"+curSceneType);
            maps = StringSerializationAPI.Deserialize(typeof(Dictionary<string,int>), mapsInfo) as Dictionary<string,int>;
        }
        
        // A stored score of 0 marks a map that has not been scored yet, so the next map is opened.
        // For example, curMap "m2_4" adds "m2_5" with 0 stars; Add throws if that key already
        // exists.
        if(maps[curMap] == 0) { // 添加新的开启地图
            maps.Add(curMap.Split('_')[0]+"_"+ ( (int.Parse(curMap.Split('_')[1]) + 1).ToString()) ,0);
        }


        // Only an improvement over the stored best earns stars. For example, a stored 1 and a new
        // 3 earn 2, while a new 1 earns 0.
        EarnStar(Math.Max(starCount - maps[curMap], 0));
        newStarCount += Math.Max(starCount - maps[curMap], 0);
        // 魔性的操作合成ifelse
        maps[curMap] = (maps[curMap] < starCount) ? starCount : maps[curMap];
        // The map keeps the higher of its stored and new scores before the dictionary is
        // re-serialized.
        string mapsInfoStr =  StringSerializationAPI.Serialize(typeof(Dictionary<string,int>), maps);

        PlayerPrefs.SetString("Scene_"+ curSceneType, mapsInfoStr);
        PlayerPrefs.Save();
    }
 
    public Dictionary<string,int> LoadAllMapsInfo() {
        
        // The first visit to a theme seeds "m<theme>_1" with 0 stars and persists it.
        if(!PlayerPrefs.HasKey("Scene_"+curSceneType)) {
            Dictionary<string,int> maps = new Dictionary<string, int>();
            // 添加初始地图
            maps.Add("m"+curSceneType+"_1", 0);
            string mapsInfoStr = StringSerializationAPI.Serialize(typeof(Dictionary<string,int>), maps);
            PlayerPrefs.SetString("Scene_"+curSceneType, mapsInfoStr);
            PlayerPrefs.Save();
            return maps;
        }
        string mapsInfo = PlayerPrefs.GetString("Scene_"+curSceneType);
        
        return StringSerializationAPI.Deserialize(typeof(Dictionary<string,int>), mapsInfo) as Dictionary<string,int>;
    }

    void LoadHiddenLevelStepInfo() {
        string mapStepInfo = Resources.Load("Scenes/GameScene/mapStep").ToString();
        hiddenLevelStepInfo = StringSerializationAPI.Deserialize(typeof(Dictionary<string,int>), mapStepInfo) as Dictionary<string,int>;
    }

    public int GetCurMapStep() {
        int curMapIndex = int.Parse(curMap.Split('_')[1]);
        // Maps numbered 20 or lower use 20 steps. Higher ones return the first hiddenLevelStepInfo
        // key, in enumeration order, that curMap contains, and fall back to 20 if none matches.
        if(curMapIndex > 20) {
            foreach(KeyValuePair<string,int> item in hiddenLevelStepInfo) {
                if(curMap.Contains(item.Key)) {
                    return item.Value;
                }
            }
        }
        return 20;
    }

    public bool IsLevelUnlock(string level) {
        // Level names are upper-cased, so per-theme level keys ignore case.
        string key = "KEY_LEVEL_" + curSceneType + "_" + level.ToUpper();
        if(!PlayerPrefs.HasKey(key)) {
            return false;
        }
        return PlayerPrefs.GetInt(key) == 1;
    }

    public void UnlockLevel(string level) {
        string key = "KEY_LEVEL_" + curSceneType + "_" + level.ToUpper();
        // An existing key is left alone, so UnlockLevel never overwrites a stored value.
        if(PlayerPrefs.HasKey(key) ) {
            return;
        }
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
    }

    public void SaveTransport(string transport, Dictionary<string,string> dressupInfos) {
        // The key depends only on the transport name; DressupUtility loads it with
        // "transportation_" plus the theme number.
        string key = "KEY_TRANSPORT_" + transport;
        string val = StringSerializationAPI.Serialize(typeof(Dictionary<string,string>), dressupInfos);
        Debug.Log("SaveTransport --> " + val);
        PlayerPrefs.SetString(key, val);
        PlayerPrefs.Save();
    }

    public Dictionary<string,string> LoadTransport(string transport) {
        string key = "KEY_TRANSPORT_" + transport;
        Debug.Log(" ----> " + key);
        if(!PlayerPrefs.HasKey(key)) {
            // null means no saved selection, and DressupUtility then applies nothing.
            return null;
        }

        string transportInfo = PlayerPrefs.GetString(key);
        Debug.Log("Transport part : ----> " + transportInfo);
        return StringSerializationAPI.Deserialize(typeof(Dictionary<string,string>), transportInfo) as Dictionary<string,string>;
    }

    public List<string> GetCurTransportCategories() {
        List<string> ret = new List<string>();
        // Each theme from 1 to 6 returns its own slot-category list; any other value gives an
        // empty list.
        switch(curSceneType) {
            case 1 :
            ret = new List<string>{"train01","train02","train03","train04","train05_1","train05_2","train05_3"};
            break;
            case 2 :
            ret = new List<string>{"truck01", "truck02", "truck03", "truck04","truck05_1","truck05_2"};
            break;
            case 3 : 
            ret = new List<string>{"submarine01","submarine02","submarine03","submarine04","submarine05"};
            break;
            case 4 :
            ret = new List<string>{"augersmachine01","augersmachine02","augersmachine03","augersmachine04",
                                    "augersmachine05_1","augersmachine05_2","augersmachine05_3","augersmachine05_4"};
            break;
            case 5 :
            ret = new List<string>{"rocket01","rocket02","rocket03","rocket04","rocket05"};
            break;
            case 6 :
            ret = new List<string>{"ship01","ship02","ship03","ship04","ship05"};
            break;
        } 
        return ret;
    }

    public int GetStarCount() {
        if(!PlayerPrefs.HasKey("Star")) {
            return 0;
        }
        return PlayerPrefs.GetInt("Star");
    }

    public int GetStarCountWithCurTheme() {
        string key = "KEY_STAR_THEME_" + curSceneType;
        if(!PlayerPrefs.HasKey(key)) {
            return 0;
        }
        return PlayerPrefs.GetInt(key);
    }

    public void EarnStar(int starCount) {
        int oldCount = GetStarCount();
        // The global "Star" total and the current theme's count both grow by the same amount.
        int theme = GetStarCountWithCurTheme();
        PlayerPrefs.SetInt("Star", oldCount + starCount);
        PlayerPrefs.SetInt("KEY_STAR_THEME_" + curSceneType, theme + starCount);
        PlayerPrefs.Save();
    }

    // 直接充值获得星星也是用此方法
    public void EarnStarByPurchase(int starCount) {
        // Unlike EarnStar, this changes only the global total; the per-theme count is untouched.
        int oldCount = GetStarCount();
        PlayerPrefs.SetInt("Star", oldCount + starCount);
        PlayerPrefs.Save();
    }

    public bool PurchaseStar(int price) {
        int curCount = GetStarCount();
        // Refuses without changing anything when the price exceeds the balance; a price equal to
        // the balance leaves 0.
        if(price > curCount) {
            return false;
        }
        int remain = curCount - price;
        PlayerPrefs.SetInt("Star", remain);
        PlayerPrefs.Save();
        return true;
    }

    void GetComponentsPrice() {
        string compPrice = Resources.Load("Scenes/DiyScene/diyprice").ToString();
        componentPrice = StringSerializationAPI.Deserialize(typeof(Dictionary<string,int>), compPrice) as Dictionary<string,int>;
    }

    public int GetPriceWithItem(string item) {
       
        // Throws KeyNotFoundException for any item missing from the diyprice table.
        return componentPrice[item];
    }

    public void UnlockItem(string item) {
        // Stores "False" as the lock flag, which IsLockWithItem reads back through Boolean.Parse.
        PlayerPrefs.SetString("KEY_"+item, false.ToString());
        PlayerPrefs.Save();
    }

    public bool IsLockWithItem(string item) {
        // 后缀为1的组件 全部解锁
        if(item.Substring(item.Length-1,1).Contains("1")) {
            return false;
        }
        // An item stays locked unless its flag exists and parses to false, so items start locked
        // by default.
        return !PlayerPrefs.HasKey("KEY_"+item) || Boolean.Parse( PlayerPrefs.GetString("KEY_"+item));
    }                                                



}
