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

        DG.Tweening.DOTween.KillAll();

        ProgramGameManager.GetInstance().curSceneType = idx;
        GameObject gameControl = GameObject.Find ("UI");
        gameControl.SendMessage ("LoadScene", "MapScene");
    }

    public void refreshAdsHint() {
        if (IAPHelper.isShowAdsTip() &&
         IAPHelper.getSDKSwitch("removead")) {
            var curAmout = IAPHelper.getPayAmout();
            var tarAmout = IAPHelper.getNoAdsAmout();
            if (curAmout < tarAmout) {
                noAdsText.text = "累积消费 "+curAmout+"/"+tarAmout+" 元去广告";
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
