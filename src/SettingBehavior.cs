/*
 * Sets up the settings scene's buttons and routes their clicks. Start caches UI sprites by name,
 * gives each button its sprite, and hides the share and contact buttons when their SDK switches
 * are off. Most clicks find "giftCodeCanvas" or "UI" by name and call a method on it with
 * SendMessage. Because these calls are only strings, renaming those objects or the receiving
 * methods breaks them without any compile error.
 */
using System.Collections.Generic;
using TransitionEffect;
using UnityEngine;
using DragonBones;
using DG.Tweening;
using UnityEngine.UI;

public class SettingBehavior : MonoBehaviour {
    public GameObject btnGift;
    public GameObject btnTerms;
    public GameObject btnSetting;
    public GameObject btnShare;
    public GameObject btnRatting;
    public GameObject btnContact;
    public GameObject popUp;
    private Dictionary<string, Sprite> picDics = new Dictionary<string, Sprite>();

    void Start () {
		Sprite[] sprites = Resources.LoadAll<Sprite>(Constants.SCENE_PATH + "UI/Pics/UI");
        System.Array.ForEach(sprites, (sprite) => picDics.Add(sprite.name, sprite));
        setBtnPic(btnGift);
        setBtnPic(btnTerms);
        setBtnPic(btnSetting);
        setBtnPic(btnShare);
        setBtnPic(btnRatting);
        setBtnPic(btnContact);
        if(!IAPHelper.getSDKSwitch("share")) {
            btnShare.transform.DOScale(0, 0);
        }
        if (!IAPHelper.getSDKSwitch("kefu")) {
            btnContact.transform.DOScale(0, 0);
        }
    }

    private void setBtnPic(GameObject btn) {
        // Button names follow a prefix_key pattern; gift and terms load a sprite from SettingScene
        // by the key alone, e.g. "btn_gift" loads "SettingScene/gift".
        if(btn.name.Equals("btn_gift") || btn.name.Equals("btn_terms")) {
            Debug.Log("load pic :" + Constants.SCENE_PATH + "SettingScene/" + btn.name.Split('_')[1]);
            btn.GetComponent<SpriteRenderer>().sprite = Configs.loadRes<Sprite>(Constants.SCENE_PATH + "SettingScene/" + btn.name.Split('_')[1]);
        } else {
            Debug.Log( btn.name.Split('_')[1] + "_" + Configs.languageSuffix);
            // Other buttons join the key and the language suffix, e.g. "btn_share" with suffix
            // "cn" looks up "share_cn"; a missing key throws.
            btn.GetComponent<SpriteRenderer>().sprite = picDics[btn.name.Split('_')[1] + "_" + Configs.languageSuffix];
        }
    }

    public void restoreClick() {
        GameObject.Find("giftCodeCanvas").SendMessage("showGiftPanel");
    }
    public void termsClick() {
        GameObject.Find("giftCodeCanvas").SendMessage("showTerms");
    }
    public void SettingClick() {
        popUp.SendMessage("showPopUp");
    }
    public void shareClick() {
        // Calls shareAndroid on the current Android activity through UnityPlayer; the activity
        // must define that method, or the call fails at runtime.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call("shareAndroid");
    }
    public void rattingClick() {
        GameObject.Find("giftCodeCanvas").SendMessage("showRatePanel");
    }
    public void contactClick() {
        GameObject.Find("giftCodeCanvas").SendMessage("showAboutUs");
    }
    public void backClick() {
        // Goes back to the opening scene by asking the "UI" object to load it.
        GameObject.Find("UI").SendMessage("LoadScene", Constants.SCENE_ID_OPENSCENE);
    }

}
