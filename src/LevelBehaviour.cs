/*
 * Drives one level node on the map. Start removes the node's "lock" child unless the theme is type
 * 1 and the player has neither product "1" nor watchVideoUnlock. SetMapStar, sent by MapControl
 * with saved progress, tints the stars and enables the node. SelectMap then sends a locked tap to
 * a shop popup, or plays a bounce and loads the game scene.
 */
using System;
using DG.Tweening;
using UnityEngine;


public class LevelBehaviour : MonoBehaviour
{
    // score
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;


    /// <summary>
    /// Stays false until SetMapStar runs, so nodes with no saved entry ignore taps.
    /// </summary>
    bool isPlayEnable = false;
    GameObject lockObject = null;

    private void Start()
    {
        Transform lockTrans = transform.Find("lock");
        if(lockTrans)
        {
            lockObject = lockTrans.gameObject;
            // The lock stays only in theme type 1 for players without purchase "1" or the video
            // unlock; elsewhere it is removed at once, so SelectMap sees a null lockObject.
            if(ProgramGameManager.GetInstance().curSceneType != 1 || IAPHelper.Helper.HasPurchasedProduct("1") || IAPHelper.watchVideoUnlock)
            {
                DestroyImmediate(lockObject);
                lockObject = null;
            }
        }
    }

    public void SelectMap()
    {
        if(!isPlayEnable)
            return;
        if (ProgramGameManager.GetInstance().curSceneType == 1 && name.Equals("Level_1"))
        {
            IAPHelper.youmengTongji("guide_3");
        }
        IAPHelper.showChapingVideo2();
        if (lockObject)
        {
            bool pay_switch = IAPHelper.getSDKSwitch("pay_estimate");
            bool jili_switch = IAPHelper.getSDKSwitch("incentive_ad_2");
            bool hasJiliRemain = IAPHelper.hasAdsJili("free");
            bool isAdsPackage = IAPHelper.isAdsPackage();
            jili_switch = jili_switch && hasJiliRemain && isAdsPackage;
            // The two flags pick the popup: video and pay on gives panel 1, video only gives panel
            // 2, pay only gives panel 3, and neither gives a short toast.
            if (jili_switch && pay_switch)
            {
                GameObject.Find("shopCanvas").SendMessage("showShopPanel1");
            }
            else if (jili_switch && !pay_switch)
            {
                GameObject.Find("shopCanvas").SendMessage("showShopPanel2");
            }
            else if (!jili_switch && pay_switch)
            {
                GameObject.Find("shopCanvas").SendMessage("showShopPanel3");
            }
            else if (!jili_switch && !pay_switch)
            {
                IAPHelper.makeToastShort("即将开放，敬请期待");
            }
            return;
        }
        GetComponent<AudioSource>().Play();
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.7f, 0.7f), 0.3f));
        seq.AppendInterval(0.05f);
        seq.Append(transform.DOScale(new Vector3(1.4f, 1.4f), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1f, 1f), 0.2f));
        // The 0.75 s bounce finishes before the map id is set and the scene loads.
        seq.OnComplete(() =>
        {
            // For theme 2 and node "Level_5" the id becomes "m2_5"; the name needs a part after an
            // underscore.
            ProgramGameManager.GetInstance().curMap = "m" + ProgramGameManager.GetInstance().curSceneType + "_" + name.Split('_')[1];
            GameObject.Find("UI").SendMessage("LoadScene", "GameScene");
        });
    }


    void SetMapStar(int stars)
    {
        isPlayEnable = true;
        // A count outside 1 to 3 enables the node but tints no star; each higher count also
        // repaints the lower stars.
        switch (stars)
        {
            case 1:
                star1.GetComponent<SpriteRenderer>().color = new Color(0.9882353f, 0.6901961f, 0.078431375f);
                break;
            case 2:
                star1.GetComponent<SpriteRenderer>().color = new Color(0.9882353f, 0.6901961f, 0.078431375f);
                star2.GetComponent<SpriteRenderer>().color = new Color(0.9411765f, 0.5176471f, 0.28235295f);
                break;
            case 3:
                star1.GetComponent<SpriteRenderer>().color = new Color(0.9882353f, 0.6901961f, 0.078431375f);
                star2.GetComponent<SpriteRenderer>().color = new Color(0.9411765f, 0.5176471f, 0.28235295f);
                star3.GetComponent<SpriteRenderer>().color = new Color(0.972549f, 0.42745098f, 0.42745098f);
                break;
        }
    }
}
