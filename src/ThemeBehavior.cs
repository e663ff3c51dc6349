/*
 * Runs the main theme screen: it shows the banner ad and the remove-ads progress text, and starts
 * a theme's map when a button reports its index.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class ThemeBehavior : MonoBehaviour {

    public GameObject wheel;
    public Text noAdsText;

    void Start() {
        IAPHelper.showAdsBanner("main");
        refreshAdsHint();
    }

    void Update() {
        
    }

    public void btnClick(int idx) {
        Debug.Log("ThemeBehaviour btnClick");

        // Stops all running tweens before the scene changes.
        DOTween.KillAll();

        ProgramGameManager.GetInstance().curSceneType = idx;
        GameObject.Find ("UI").SendMessage ("LoadScene", "MapScene");
    }

    public void refreshAdsHint() {
        // The text shows the paid and target amounts only while both checks pass and the target is
        // not yet reached; in every other case it is emptied.
        if (IAPHelper.isShowAdsTip() &&
         IAPHelper.getSDKSwitch("removead")) {
            var curAmount = IAPHelper.getPayAmount();
            var tarAmount = IAPHelper.getNoAdsAmount();
            if (curAmount < tarAmount) {
                noAdsText.text = "累积消费 "+curAmount+"/"+tarAmount+" 元去广告";
            }
            else {
                noAdsText.text = "";
            }
            
        }
        else {
            noAdsText.text = "";
        }
        
    }
}
