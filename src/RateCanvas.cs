/*
 * Controls the rating popup and the first-run hint. Start shows the hint once, hides the rate
 * button after rating, always hides the shop button, and collapses the rating popup instantly.
 * ShopCanvasMap sends showRatePanel after a shop popup closes.
 */
using DG.Tweening;
using UnityEngine;

public class RateCanvas : MonoBehaviour
{
    private readonly string KEY_RATED = "rated_game";
    private readonly string KEY_FIRST_ENTER_GAME = "first_game";

    public GameObject rattingPanel;
    public GameObject rattingBg;
    public GameObject rattingSale;

    public GameObject firstPanel;
    public GameObject firstBg;

    public GameObject btnShop;
    public GameObject btnRate;

    void Start ()
    {
        if(PlayerPrefs.GetInt(KEY_FIRST_ENTER_GAME, 0) == 0)
        {
            showFirstHint();
            // The flag is saved at once, so the hint appears only on the first run, even if it is
            // never dismissed.
            PlayerPrefs.SetInt(KEY_FIRST_ENTER_GAME, 1);
        }
        else
        {
            firstPanel.transform.DOScale(0, 0);
        }


        if(PlayerPrefs.GetInt(KEY_RATED, 0) == 1)
        {
            btnRate.transform.DOScale(0, 0);
        }
        btnShop.transform.DOScale(0, 0);
        closeRatePanel(false);
    }

    public void rattingClick()
    {
        IAPHelper.ratting();
    }

    public void showRatePanel()
    {
        if(IAPHelper.Helper.HasPurchasedProduct("1") || IAPHelper.getSDKSwitch("showMarket") == false)
        {
            // Hides the sale element for owners of product "1" or when the switch is off.
            rattingSale.transform.DOScale(0, 0);
        }

        rattingPanel.SetActive(true);
        rattingBg.transform.DOKill();
        rattingBg.transform.DOScale(1, 0.5f);
    }

    public void closeRatePanel(bool isAnim = true)
    {
        float duration = 0;
        if (isAnim)
            duration = 0.5f;
        // The panel is deactivated only when the shrink completes, even with a zero duration.
        rattingBg.transform.DOScale(0, duration).OnComplete(()=> {
            rattingPanel.SetActive(false);
        });
    }


    public void showFirstHint()
    {
        firstPanel.transform.DOScale(1, 0.5f);
    }

    public void hideFirstHint()
    {
        firstPanel.transform.DOScale(0, 0.5f);
    }
 }
