/*
 * Garage controller for the current theme's vehicle. Start binds DressupUtility to the vehicle's
 * part categories and reapplies any outfit saved under transportation_<theme>. PartClick first
 * buys a locked part with stars and stops if that fails; it then puts the part on and saves the
 * whole outfit again.
 */
using System.Collections.Generic;
using UnityEngine;

// DIY 车库：给当前主题的车换装，锁住的部件用星星购买
public class DiyControl : MonoBehaviour
{
    public GameObject transportDB; // 当前主题的车

    private Dictionary<string, string> dressupInfos = new Dictionary<string, string>();

    void Start()
    {
        ProgramGameManager manager = ProgramGameManager.GetInstance();
        DressupUtility.SetUp(transportDB, manager.GetCurTransportCategories());
        Dictionary<string, string> saved = manager.LoadTransport("transportation_" + manager.curSceneType);
        if (saved != null)
        {
            // The saved dictionary becomes the live one, so later clicks add to the loaded outfit.
            dressupInfos = saved;
            foreach (KeyValuePair<string, string> item in saved)
            {
                DressupUtility.Dressup(item.Key, item.Value);
            }
        }
    }

    // 部件按钮，部件名为 "<槽>_<n>"
    public void PartClick(string item)
    {
        ProgramGameManager manager = ProgramGameManager.GetInstance();
        if (manager.IsLockWithItem(item))
        {
            if (!manager.PurchaseStar(manager.GetPriceWithItem(item)))
            {
                IAPHelper.makeToastShort("星星不足");
                return;
            }
            manager.UnlockItem(item);
        }
        // The category is the text before the last underscore, so a_b_2 gives a_b.
        string category = item.Substring(0, item.LastIndexOf('_'));
        DressupUtility.Dressup(category, item);
        dressupInfos[category] = item;
        manager.SaveTransport("transportation_" + manager.curSceneType, dressupInfos);
    }

    public void BackClick()
    {
        GameObject.Find("UI").SendMessage("LoadScene", "MapScene");
    }
}
