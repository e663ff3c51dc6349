/*
 * Drives a settings canvas of pop-up panels (gift code entry, rating, about, terms) with DOTween
 * scale and fade tweens. It also has buttons that forward to IAPHelper or open web pages. Start
 * collapses all four pop-ups at once, so each show method grows a background from zero and each
 * hide method shrinks it back. The rating, terms and about panels are also deactivated when their
 * shrink completes, so each show method reactivates its panel first. The gift panel is never
 * deactivated; it is only scaled and faded.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Experimental.Rendering;

public class GiftCanvas : MonoBehaviour {
    public GameObject panel;
    public GameObject bg;
    public Text text;
    public GameObject rattingPanel;
    public GameObject rattingBg;
    public GameObject rattingSale;
    public GameObject aboutPanel;
    public GameObject aboutBg;
    public Text version;
    public GameObject aboutMask;
    public GameObject termsPanel;
    public GameObject termsBg;

    private void Start() {
        // Passing false gives a zero-length tween, so the rating panel starts hidden and inactive
        // without a visible shrink.
        closeRatePanel(false);
        termsBg.transform
            .DOScale(0, 0)
            .OnComplete(() => termsPanel.SetActive(false));
        aboutBg.transform
            .DOScale(0, 0)
            .OnComplete(() => aboutPanel.SetActive(false));
        // Zero-duration steps in a sequence run back to back: hide the gift background, clear the
        // panel image's alpha, then collapse the panel.
        var seq = DOTween.Sequence();
        seq.Append(bg.transform.DOScale(0, 0));
        seq.Append(panel.GetComponent<Image>().DOFade(0, 0));
        seq.Append(panel.transform.DOScale(0, 0));

        version.text = "当前版本： " + IAPHelper.getChannelAndVersion();
        // When the "wechat" SDK switch is on, aboutMask is scaled to zero and so hidden for the
        // whole scene.
        if(IAPHelper.getSDKSwitch("wechat")) {
            aboutMask.transform.DOScale(0, 0);
        }
    }

    /*切换Gift面板 显示和隐藏*/
    public void showGiftPanel() {
        // The panel is restored to full scale instantly so the 0.2 s fade to half alpha can be
        // seen, then the background grows over 0.2 s, about 0.4 s in all.
        var seq = DOTween.Sequence();
        seq.Append(panel.transform.DOScale(1, 0));
        seq.Append(panel.GetComponent<Image>().DOFade(0.5f, 0.2f));
        seq.Append(bg.transform.DOScale(1, 0.2f));
    }
    public void hideGiftPanel() {
        // Reverse of showGiftPanel: the background shrinks, the panel image fades out, then the
        // panel collapses instantly, about 0.4 s in all.
        var seq = DOTween.Sequence();
        seq.Append(bg.transform.DOScale(0, 0.2f));
        seq.Append(panel.GetComponent<Image>().DOFade(0f, 0.2f));
        seq.Append(panel.transform.DOScale(0, 0));
    }
    /*点击确认按钮*/
    public void confirmInput() {
        // Reads the shown Text component's string and passes it unchecked to IAPHelper.gift; an
        // empty string is passed as is.
        var inputText = text.text;
        Debug.Log("input text : " + inputText);
        IAPHelper.gift(inputText);
    }

    public void rattingClick() {
        IAPHelper.ratting();
    }


    public void showRatePanel() {
        // The sale element is hidden when product "1" is already owned or the "showMarket" switch
        // is off; nothing here scales it back.
        if(IAPHelper.Helper.HasPurchasedProduct("1") || !IAPHelper.getSDKSwitch("showMarket")) {
            rattingSale.transform.DOScale(0, 0);
        }
        rattingPanel.SetActive(true);
        // DOKill stops a running close tween so its OnComplete cannot deactivate the panel that is
        // being reopened.
        rattingBg.transform.DOKill();
        rattingBg.transform.DOScale(1, 0.5f);
    }
    /// <summary>
    /// isAnim false gives a 0 s tween (as used by Start); true gives a 0.5 s shrink. In both cases
    /// the panel is deactivated only on completion.
    /// </summary>
    public void closeRatePanel(bool isAnim = true) {
        float time = 0;
        if (isAnim) {
            time = 0.5f;
        }
        rattingBg.transform.DOScale(0, time)
                .OnComplete(() => rattingPanel.SetActive(false));
    }

    public void showTerms() {
        // Activation must come before the scale tween because hideTerms leaves the panel inactive.
        termsPanel.SetActive(true);
        termsBg.transform.DOScale(1, 0.5f);
    }

    public void hideTerms() {
        termsBg.transform.DOScale(0, 0.5f)
            .OnComplete(() => termsPanel.SetActive(false));
    }


    public void showAboutUs() {
        aboutPanel.SetActive(true);
        aboutBg.transform.DOScale(1, 0.5f);
    }

    /// <summary>
    /// Same pattern as hideTerms: shrink over 0.5 s, then deactivate on completion.
    /// </summary>
    public void hideAboutUs() {
        aboutBg.transform.DOScale(0, 0.5f)
            .OnComplete(() => aboutPanel.SetActive(false));
    }

    public void url1Click() {
        // Both URL buttons hand a fixed page to the system through Application.OpenURL.
        Application.OpenURL("http://www.studio.example/ios/Terms_of_sevrice.html");
    }
    public void url2Click() {
        Application.OpenURL("http://www.studio.example/ios/Privacy_policy.html");
    }

    public void weixinClick() {
        IAPHelper.weixinClick();
    }

}
