/*
 * Builds a level from a JSON map. Start picks the background music, ambience, background sprite
 * and backdrop decorations by the current scene type. LoadMap then parses the map and places
 * roads, organs and portals, the start and end pieces, and decorations on a grid. Order inside
 * LoadMap matters: LoadRoad measures the cell size and origin that the later loaders reuse, and it
 * names each road so LoadOrgans can find it. Organs and switches are kept in a list so ResetOrgan
 * can close them again, and ShowGuideAnim shows a one-time guide on a few maps, remembered in
 * PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MapGameControl : MonoBehaviour
{
    public GameObject bg;
    public GameObject roadsParent;
    public GameObject decoratesParent;
    public GameObject tipImage;
    public GameObject guidePanel; // 箭头指引遮罩面板

    /// <summary>
    /// Vehicle placed on the start cell; if the map has more than one start cell, the last one
    /// found is kept here.
    /// </summary>
    private GameObject curTransportation;
    private Map curMap;
    /// <summary>
    /// Cell size in world units, taken from the first road sprite's bounds; stays 0 until a road is
    /// instantiated.
    /// </summary>
    private float gridWidth;
    private float gridHeight;
    /// <summary>
    /// Top-left reference point of the grid, derived from the cell size in LoadRoad.
    /// </summary>
    private Vector3 originPos;
    /// <summary>
    /// Organs and switches created by LoadOrgans; null until LoadMap has run.
    /// </summary>
    private List<GameObject> organsList;

    // Start is called before the first frame update
    void Start()
    {
        // 加载背景音乐
        AudioSource backgroundMusic = GetComponent<AudioSource>();
        // The clip path ends with the scene type number, e.g. scene type 3 loads bgm_s03.
        AudioClip bgm = Resources.Load<AudioClip>("Scenes/GameScene/Audios/bgm_s0" + ProgramGameManager.GetInstance().curSceneType);
        backgroundMusic.clip = bgm;
        backgroundMusic.Play();
        // 加载背景图片
        if (ProgramGameManager.GetInstance().curSceneType != 5)
        {
            // Scene type 5 gets no ambience; every other type plays Ambience0 plus its number on
            // the bg object's AudioSource.
            AudioClip ambience = Resources.Load<AudioClip>("Scenes/GameScene/Audios/Ambience0" + ProgramGameManager.GetInstance().curSceneType);
            bg.GetComponent<AudioSource>().clip = ambience;
            bg.GetComponent<AudioSource>().Play();
        }
        bg.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Scenes/GameScene/Pics/s" +
            ProgramGameManager.GetInstance().curSceneType + "_bg");
        // 加载背景装饰物
        LoadBgDecorates();
        // 加载地图
        LoadMap();
        // The tip is keyed by the map name, so each map, not each scene type, has its own tip
        // sprite.
        Sprite tipSprite = Resources.Load<Sprite>("Scenes/GameScene/Tips/tip_" + ProgramGameManager.GetInstance().curMap);
        Debug.Log("2222222 -------------> " + tipSprite.name); 
        tipImage.GetComponent<SpriteRenderer>().sprite = tipSprite;
        

    }

    // Update is called once per frame
    void Update()
    {

    }

    // 加载底图精灵动画
    private void LoadBgDecorates()
    {
        // Only scene types 4 and 5 get animated backdrop pieces; other types get none.
        if (ProgramGameManager.GetInstance().curSceneType == 4)
        {
            Instantiate(Resources.Load("Scenes/GameScene/Prefabs/BgDecorates/bg_decorate_1"));
        } else if (ProgramGameManager.GetInstance().curSceneType == 5)
        {
            Instantiate(Resources.Load("Scenes/GameScene/Prefabs/BgDecorates/bg_decorate_2"));
            // No position is set, so both copies start where the prefab itself is placed.
            Instantiate(Resources.Load("Scenes/GameScene/Prefabs/BgDecorates/bg_decorate_2"));
            // Every prefab in the Stars folder is instantiated once.
            Object[] prefabs = Resources.LoadAll("Scenes/GameScene/Prefabs/BgDecorates/Stars");
            foreach (Object p in prefabs)
            {
                Instantiate(p);
            }
        }
    }

    // 加载地图
    private void LoadMap()
    {
        // The map asset's text is parsed with JsonUtility into a Map, whose roads list drives
        // every loader below.
        Object mapAsset = Resources.Load("Scenes/MapScene/Maps/" + ProgramGameManager.GetInstance().curMap);
        string strMap = mapAsset.ToString();
        curMap = JsonUtility.FromJson(strMap, typeof(Map)) as Map;
        // 加载道路
        LoadRoad();
        // 加载进出口机关
        LoadOrgans();
        // 加载开始结束传送点
        LoadStartAndEnd();
        // 加载装饰物
        LoadDecorates();

        // 显示引导箭头
        ShowGuideAnim();
    }

    // 布局道路
    private void LoadRoad()
    {
        // 加载场景中所有道路预制体
        Object[] prefabs = Resources.LoadAll("Scenes/GameScene/Prefabs/Roads/r" + ProgramGameManager.GetInstance().curSceneType);
        // Each entry describes one grid cell and may carry a road type, a prop and a decoration;
        // each loader scans the whole list.
        foreach (Road road in curMap.roads)
        {
            // Cells with an empty roadType get no road object, so later lookups by name for them
            // find nothing.
            if (road.roadType.Length > 0)
            {
                foreach (Object prefab in prefabs)
                {
                    // Matching is by substring, so every prefab whose name contains the road type
                    // is instantiated at this cell.
                    if (prefab.name.Contains(road.roadType))
                    {
                        GameObject nRoad = (GameObject)Instantiate(prefab);
                        // The ternaries keep the size of the first road placed; later roads reuse
                        // it.
                        gridWidth = gridWidth == 0 ? nRoad.GetComponent<SpriteRenderer>().bounds.size.x : gridWidth;
                        gridHeight = gridHeight == 0 ? nRoad.GetComponent<SpriteRenderer>().bounds.size.y : gridHeight;
                        // Worked example: with cells 2 wide and 1.5 high, originPos is (-11, 4.5),
                        // and a road at x=3, y=2 lands at (-11+6, 4.5-3) = (-5, 1.5); x grows
                        // right, y grows down.
                        originPos = new Vector3(-gridWidth * 5.5f, gridHeight * 3);
                        nRoad.transform.SetParent(roadsParent.transform);
                        nRoad.transform.localEulerAngles = new Vector3(0, 0, road.rotate);
                        nRoad.transform.localPosition = new Vector3(originPos.x + gridWidth * road.x, originPos.y - gridHeight * road.y);
                        // LoadOrgans finds roads by this exact name, so changing the format here
                        // breaks organ placement.
                        nRoad.name = "road_" + road.x + "_" + road.y;
                    }
                }
            }
        }
    }

    // 布局进出口机关
    private void LoadOrgans()
    {
        // Rebuilt on every call, so ResetOrgan only tracks organs from the latest load.
        organsList = new List<GameObject>();
        // 加载场景中所有机关预制体
        Object[] prefabs = Resources.LoadAll("Scenes/GameScene/Prefabs/Organs");
        foreach (Road road in curMap.roads)
        {
            // 找到道路
            GameObject thisRoad = GameObject.Find("road_" + road.x + "_" + road.y);
            // 得到物品名字
            string organName = "";
            // Prop types without a case here, such as start and end, get no object;
            // LoadStartAndEnd handles those two.
            switch (road.propType)
            {
                case Road.PropType.organ:
                    // Indices cycle over four prefab variants, e.g. organIndex 5 gives organ_2.
                    organName = "organ_" + (road.organIndex % 4 + 1);
                    break;
                case Road.PropType.organSwitch:
                    organName = "switch_" + (road.organIndex % 4 + 1);
                    break;
                case Road.PropType.portalIn:
                    // Portals cycle over eight variants, e.g. portalIndex 9 gives portal_in_2; in
                    // and out pieces with the same index get the same number.
                    organName = "portal_in_" + (road.portalIndex % 8 + 1);
                    break;
                case Road.PropType.portalOut:
                    organName = "portal_out_" + (road.portalIndex % 8 + 1);
                    break;
                case Road.PropType.roadblock:
                    organName = "roadblock";
                    break;
            }
            foreach (Object prefab in prefabs)
            {
                if (prefab.name == organName)
                {
                    GameObject curOrgan = (GameObject)Instantiate(prefab);
                    curOrgan.name = organName;
                    // SetParent keeps the world transform, so the position is reset to the cell
                    // centre right after.
                    curOrgan.transform.SetParent(thisRoad.transform);
                    curOrgan.transform.localPosition = Vector3.zero;
                    // 拦路物品不用设置旋转
                    if (road.propType == Road.PropType.roadblock)
                    {
                        // Leaving before the rotation reset keeps the roadblock's world
                        // orientation from instantiation, so it does not turn with a rotated road.
                        break;
                    }
                    if (road.propType == Road.PropType.organ || road.propType == Road.PropType.organSwitch)
                    {
                        // Only organs and switches are tracked; portals are placed but not listed
                        // for ResetOrgan.
                        organsList.Add(curOrgan);
                    }
                    // Zero local rotation makes organs, switches and portals turn with their road
                    // cell.
                    curOrgan.transform.localEulerAngles = Vector3.zero;
                    break;
                }
            }
        }
    }

    // 加载起点和终点
    private void LoadStartAndEnd()
    {
        // The vehicle prefab differs per scene type, while one chest prefab serves every scene
        // type.
        Object transportationPrefab = Resources.Load("Scenes/GameScene/Prefabs/Transportations/transportation_" 
            + ProgramGameManager.GetInstance().curSceneType);
        Object treasureChestPrefab = Resources.Load("Scenes/GameScene/Prefabs/TreasureChest");
        foreach (Road road in curMap.roads)
        {
            if (road.propType == Road.PropType.start)
            {
                // 起点放传送车
                curTransportation = (GameObject)Instantiate(transportationPrefab);
                // 放地板上而不是在地图移动
                curTransportation.transform.SetParent(bg.transform);
                curTransportation.name = "transportation_" + road.x + "_" + road.y;
                // Uses originPos and cell size from LoadRoad, so LoadRoad must run first;
                // otherwise both are zero and the piece lands at the parent's origin.
                curTransportation.transform.localPosition = new Vector3(originPos.x + gridWidth * road.x, originPos.y - gridHeight * road.y);
                // 起点wait动画播放
                curTransportation.transform.GetChild(0).GetComponent<DragonBones.UnityArmatureComponent>().armature.animation.Play("wait", -1, true);
                DressupUtility.DressupAfterPlay(curTransportation.transform.GetChild(0).GetComponent<DragonBones.UnityArmatureComponent>().armature);
            } else if( road.propType == Road.PropType.end)
            {
                GameObject treasureChest = (GameObject)Instantiate(treasureChestPrefab);
                treasureChest.transform.SetParent(bg.transform);
                treasureChest.name = "Chest_" + road.x + "_" + road.y;
                treasureChest.transform.localPosition = new Vector3(originPos.x + gridWidth * road.x, 
                    originPos.y - gridHeight * road.y);
                // The chest's idle animation name is per scene type, e.g. wait_s2 in scene type 2.
                treasureChest.transform.GetChild(0).GetComponent<DragonBones.UnityArmatureComponent>().armature.animation.Play("wait_s"
                    + ProgramGameManager.GetInstance().curSceneType, -1);
            }
        }
    }
    
    // 加载装饰品
    private void LoadDecorates()
    {
        Object[] prefabs = Resources.LoadAll("Scenes/GameScene/Prefabs/Decorates/d" + ProgramGameManager.GetInstance().curSceneType);
        foreach (Road road in curMap.roads)
        {
            if (road.decorateName.Length > 0)
            {
                string decorateName = road.decorateName;
                foreach (Object prefab in prefabs)
                {
                    // As with roads, substring matching places every prefab whose name contains
                    // the decoration name.
                    if (prefab.name.Contains(decorateName))
                    {
                        GameObject decorate = (GameObject)Instantiate(prefab);
                        decorate.transform.SetParent(decoratesParent.transform);
                        // Decorations take the cell's rotate value, the same one used for that
                        // cell's road.
                        decorate.transform.localEulerAngles = new Vector3(0, 0, road.rotate);
                        decorate.transform.localPosition = new Vector3(originPos.x +
                            gridWidth * road.x, originPos.y - gridHeight * road.y);
                        // Every decoration gets this same name, so none can be told apart by name.
                        decorate.name = "decorate";
                    }
                }
            }
        }
    }

    // 重置机关
    public void ResetOrgan()
    {
        // Requires LoadMap to have run, since organsList is null before that.
        foreach (GameObject organ in organsList)
        {
            // Switches are recognised by the switch_ name that LoadOrgans gave them.
            if (organ.name.Contains("switch"))
            {
                // Hides the switch's first child by scaling it to zero.
                organ.transform.GetChild(0).localScale = new Vector3(0, 0, 0);
            } else
            {
                // Clearing the flag lets OrganBehaviour.OpenOrgan run again on the next trigger.
                organ.GetComponent<OrganBehaviour>().isOrganOpen = false;
                organ.transform.GetChild(0).GetComponent<DragonBones.UnityArmatureComponent>().armature.animation.Play("off", 1);
                // The scale tween to 1 over 0.42 s also acts as a timer: when it completes, the
                // organ moves from the one-shot off animation to the off_wait idle.
                organ.transform.DOScale(1, 0.42f).OnComplete(delegate () {
                    organ.transform.GetChild(0).GetComponent<DragonBones.UnityArmatureComponent>().armature.animation.Play("off_wait", -1);
                });
            }
        }
    }

    // 检查显示引导箭头
    private void ShowGuideAnim()
    {
        string guideName = "guideRoad";
        string animName = null;
        // The full key is this prefix plus the map name, e.g. KEY_GUIDE_SHOW_m1_2.
        string key = "KEY_GUIDE_SHOW_";
        // 提示过，就不显示了
        if (PlayerPrefs.HasKey(key + ProgramGameManager.GetInstance().curMap))
        {
            return;
        }
        // 只有这几个地图有引导提示
        if (ProgramGameManager.GetInstance().curMap == "m1_1")
        {
            animName = "go_1";
        } else if (ProgramGameManager.GetInstance().curMap == "m1_2")
        {
            animName = "go_2";
        } else if (ProgramGameManager.GetInstance().curMap == "m1_11")
        {
            animName = "go_3";
        } else if (ProgramGameManager.GetInstance().curMap == "m1_16")
        {
            animName = "go_4";
        }
        // Maps other than m1_1, m1_2, m1_11 and m1_16 leave animName null and show no guide.
        if (animName != null)
        {
            // Zero-duration tweens apply the mask's full scale and 0.7 alpha at once.
            guidePanel.transform.DOScale(1, 0); // 显示整个场景的背景遮罩
            guidePanel.GetComponent<UnityEngine.UI.Image>().DOFade(0.7f, 0);
            GameObject guide = GameObject.Find(guideName);
            
            guide.transform.DOScale(1, 0.5f).OnComplete(delegate()
            {
                // The key is saved only when the 0.5 s scale-in finishes, so leaving the scene
                // before then shows the guide again next time.
                PlayerPrefs.SetInt(key + ProgramGameManager.GetInstance().curMap, 1);
                PlayerPrefs.Save();
                guide.transform.GetChild(0).GetComponent<DragonBones.UnityArmatureComponent>().armature.animation.Play(animName);
                
            });
        }
    }
}
