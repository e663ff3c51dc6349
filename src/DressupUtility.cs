/*
 * Builds, for each slot category of a DragonBones armature, a map from display name to display
 * index, and then switches slots to a named display by that index. SetUp and DressupAfterPlay both
 * clear and rebuild the shared static slotDatas. Dressup therefore works only with categories from
 * the latest rebuild, and it uses the GameObject that SetUp stored. DressupAfterPlay also applies
 * a saved category-to-item selection that it loads through ProgramGameManager for the current
 * scene type.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public static class DressupUtility
{
    /// <summary>
    /// Maps category name to (display name to index in that slot's display list).
    /// </summary>
    static Dictionary<string,Dictionary<string,int>> slotDatas = new Dictionary<string, Dictionary<string, int>>();
    static GameObject curDbObj;
    public static void SetUp(GameObject dragonboneObj, List<string> categories) {
        if(slotDatas.Count > 0) {
            slotDatas.Clear();
        }
        curDbObj = dragonboneObj;
        foreach(string category in categories) {
            Debug.Log("****************** " + category);
            Slot categorySlot = dragonboneObj.GetComponent<UnityArmatureComponent>().armature.GetSlot(category);
            Dictionary<string,int> slotData = new Dictionary<string, int>();
            List<DisplayData> displays = categorySlot.skinSlotData.displays;
            for(int i = 0 ; i < displays.Count ; i++) {
                string itemName = displays[i].name;
                Debug.Log("--> " + itemName);
                // Dictionary.Add throws if two displays in one slot share a name.
                slotData.Add(itemName, i);
            }
            slotDatas.Add(category, slotData);
        }
    }

    public static void Dressup(string category, string item) {
        Debug.Log("------> " + category + " ========> " + item);
        // Throws KeyNotFoundException if the category or the item is absent from the maps built by
        // the last rebuild.
        curDbObj.GetComponent<UnityArmatureComponent>().armature.GetSlot(category).displayIndex = slotDatas[category][item];
    }

    public static void DressupAfterPlay(Armature armature) {
        if(slotDatas.Count > 0) {
            slotDatas.Clear();
        }
        // Returns null when nothing was saved for this scene type; the maps are then rebuilt but
        // no selection is applied.
        Dictionary<string, string> transportations = 
        ProgramGameManager.GetInstance().LoadTransport("transportation_"+ProgramGameManager.GetInstance().curSceneType);
        List<string> categories = ProgramGameManager.GetInstance().GetCurTransportCategories();
        foreach(string category in categories) {
            Slot categorySlot = armature.GetSlot(category);
            Dictionary<string,int> slotData = new Dictionary<string, int>();
            List<DisplayData> displays = categorySlot.skinSlotData.displays;
            for(int i = 0 ; i < displays.Count ; i++) {
                string itemName = displays[i].name;
                slotData.Add(itemName, i);
            }
            slotDatas.Add(category, slotData);
        }
        if(transportations != null) {
            foreach(KeyValuePair<string,string> item in transportations) {
                // Each saved key must be one of the current theme's categories, or the dictionary
                // lookup throws.
                armature.GetSlot(item.Key).displayIndex = slotDatas[item.Key][item.Value];
            } 
        }
    }
}
