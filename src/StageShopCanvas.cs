/*
 * Drives a shop overlay with three purchase panels that share one dimming mask, and starts
 * purchases and rewarded video. Start collapses the panels and the mask. Each show method enlarges
 * the mask, fades it to half alpha and grows its panel; each close method does the reverse. The
 * buy methods show a loading hub through "UI" and call IAPHelper.Helper.BuyAProduct. Their
 * callbacks close whichever panels are open, refresh "wheel" and award stars on success, then hide
 * the hub.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class StageShopCanvas : MonoBehaviour {
    public delegate void ParentConfirmCallback();

    public GameObject popMask;
    public GameObject panel1;
    public GameObject panel2;
    public GameObject panel3;
    public GameObject changeablePic;

    // Use this for initialization
    void Start () {
        // Panels 1 and 2 collapse instantly; panel3 and the mask fade use 0.01 s steps in a
        // sequence, and then the mask collapses.
        panel1.transform.DOScale(0, 0);
        panel2.transform.DOScale(0, 0);
        var seq = DOTween.Sequence();
        seq.Append(panel3.transform.DOScale(0, 0.01f));
        seq.Append(popMask.GetComponent<Image>().DOFade(0, 0.01f));
        seq.Append(popMask.transform.DOScale(0, 0));
    }

    public void btnBuyAllClick() {
        GameObject.Find("UI").SendMessage("ShowLoadingHub");
        IAPHelper.Helper.BuyAProduct("7",
            (succ) => {
                // A lossyScale x above 0.1 counts as open, so only visible panels run their close
                // sequence and replay the mask fade.
                if(panel1.transform.lossyScale.x > 0.1f) {
                    closeShopPanel1();
                }
                if (panel2.transform.lossyScale.x > 0.1f) {
                    closeShopPanel2();
                }
                if (panel3.transform.lossyScale.x > 0.1f) {
                    closeShopPanel3();
                }
                // Buying product "7" awards 300 stars on success, against 50 for a single theme.
                if (succ) {
                    GameObject.Find("wheel").SendMessage("refreshItemState");
                    ProgramGameManager.GetInstance().EarnStarByPurchase(300);
                }
                // Runs whether succ is true or false, so the hub is hidden after failed purchases
                // too.
                GameObject.Find("UI").SendMessage("HideLoadingHub");
            });
    }
    public void btnBuyClickCurrent() {
        // The product id is the selected theme number as a string, e.g. theme 4 buys "4".
        var id = IAPHelper.selectedTheme;
        GameObject.Find("UI").SendMessage("ShowLoadingHub");
        IAPHelper.Helper.BuyAProduct(id + "",
            (succ) => {
                if (panel1.transform.lossyScale.x > 0.1f) {
                    closeShopPanel1();
                }
                if (panel2.transform.lossyScale.x > 0.1f) {
                    closeShopPanel2();
                }
                if (panel3.transform.lossyScale.x > 0.1f) {
                    closeShopPanel3();
                }
                if (succ) {
                    GameObject.Find("wheel").SendMessage("refreshItemState");
                    ProgramGameManager.GetInstance().EarnStarByPurchase(50);
                }
                GameObject.Find("UI").SendMessage("HideLoadingHub");
            });
    }

    public void watchVideoAds() {
        // videoType is set to 1 before the Android activity is asked to show an ad with the
        // argument "free"; this path is Android only.
        IAPHelper.videoType = 1;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call("showAdsJili", "free");
    }

    public void showShopPanel1() {
        // Each show method plays the AudioSource attached to this object.
        GetComponent<AudioSource>().Play();

        var seq = DOTween.Sequence();
        // The mask appears instantly, fades to 0.5 alpha over 0.2 s, then the panel grows over 0.2
        // s.
        seq.Append(popMask.transform.DOScale(1, 0));
        seq.Append(popMask.GetComponent<Image>().DOFade(0.5f, 0.2f));
        seq.Append(panel1.transform.DOScale(1, 0.2f));
    }
    public void closeShopPanel1() {
        // The panel shrinks over 0.2 s, the mask fades over 0.2 s, and the mask collapses last so
        // its fade stays visible.
        var seq = DOTween.Sequence();
        seq.Append(panel1.transform.DOScale(0, 0.2f));
        seq.Append(popMask.GetComponent<Image>().DOFade(0f, 0.2f));
        seq.Append(popMask.transform.DOScale(0, 0));
    }

    public void showShopPanel2() {
        GetComponent<AudioSource>().Play();

        var seq = DOTween.Sequence();
        seq.Append(popMask.transform.DOScale(1, 0));
        seq.Append(popMask.GetComponent<Image>().DOFade(0.5f, 0.2f));
        seq.Append(panel2.transform.DOScale(1, 0.2f));
    }
    public void closeShopPanel2() {
        var seq = DOTween.Sequence();
        seq.Append(panel2.transform.DOScale(0, 0.2f));
        seq.Append(popMask.GetComponent<Image>().DOFade(0f, 0.2f));
        seq.Append(popMask.transform.DOScale(0, 0));
    }

    public void showShopPanel3() {
        GetComponent<AudioSource>().Play();
        // The sprite path uses selectedTheme plus 3, e.g. theme 2 loads "shop_5"; Resources.Load
        // returns null for a missing path.
        changeablePic.GetComponent<Image>().sprite = Resources.Load<Sprite>(Constants.SCENE_PATH + "androidUniq/shop_" + (IAPHelper.selectedTheme + 3));
        var seq = DOTween.Sequence();
        seq.Append(popMask.transform.DOScale(1, 0));
        seq.Append(popMask.GetComponent<Image>().DOFade(0.5f, 0.2f));
        seq.Append(panel3.transform.DOScale(1, 0.2f));
    }
    public void closeShopPanel3() {
        var seq = DOTween.Sequence();
        seq.Append(panel3.transform.DOScale(0, 0.2f));
        seq.Append(popMask.GetComponent<Image>().DOFade(0f, 0.2f));
        // Same close order as the other two panels: panel, mask fade, then mask collapse.
        seq.Append(popMask.transform.DOScale(0, 0));
    }


}
