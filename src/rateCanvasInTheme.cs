/*
 * Rating pop-up for theme screens with the same show and close logic as GiftCanvas's rating panel.
 * Start hides it instantly, showRatePanel hides the sale element when product "1" is owned or
 * "showMarket" is off, and closing deactivates the panel once the shrink ends.
 */
using DG.Tweening;
using UnityEngine;

public class rateCanvasInTheme : MonoBehaviour {

    public GameObject rattingPanel;
    public GameObject rattingBg;
    public GameObject rattingSale;

    // Use this for initialization
    void Start () {
        closeRatePanel(false);
    }

    public void rattingClick() {
        IAPHelper.ratting();
    }

    private readonly string KEY_RATED = "rated_game";
    public void showRatePanel() {
        if (IAPHelper.Helper.HasPurchasedProduct("1") || !IAPHelper.getSDKSwitch("showMarket")) {
            rattingSale.transform.DOScale(0, 0);
        }
        rattingPanel.SetActive(true);
        // DOKill cancels a pending close so its completion cannot deactivate the reopened panel.
        rattingBg.transform.DOKill();
        rattingBg.transform.DOScale(1, 0.5f);
    }

    /// <summary>
    /// isAnim false gives a 0 s shrink (as used by Start); otherwise it takes 0.5 s, and the panel
    /// is deactivated on completion.
    /// </summary>
    public void closeRatePanel(bool isAnim = true) {
        float time = 0;
        if (isAnim) {
            time = 0.5f;
        }
        rattingBg.transform.DOScale(0, time)
                .OnComplete(() => rattingPanel.SetActive(false));
    }

}
