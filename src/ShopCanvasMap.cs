/*
 * Runs the three shop popups and the dim mask behind them. The show methods, reached by
 * SendMessage from LevelBehaviour, scale the mask up, fade it to half alpha and grow a panel. The
 * close methods reverse this and may then send showRatePanel to RateCanvas. The purchase buttons
 * close any open panel when the buy callback runs, and the video button asks the Android activity
 * to play an ad.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopCanvasMap : MonoBehaviour
{
    /// <summary>
    /// RateCanvas reads the same PlayerPrefs key; a value of 0 means the rating prompt may still be
    /// offered.
    /// </summary>
    private readonly string KEY_RATED = "rated_game";

    public GameObject popMask;

    public GameObject panel1;
    public GameObject panel2;
    public GameObject panel3;

	void Start ()
    {
        // Hides every panel and the mask at launch; the mask goes to scale zero so it cannot catch
        // taps while hidden.
        panel1.transform.DOScale(0, 0);
        panel2.transform.DOScale(0, 0);

        Sequence seq = DOTween.Sequence();
        seq.Append(panel3.transform.DOScale(0, 0.01f));
        seq.Append(popMask.GetComponent<Image>().DOFade(0, 0.01f));
        seq.Append(popMask.transform.DOScale(0, 0));
        IAPHelper.showAdsBanner("main");
    }

    public void btnBuyAllClick()
    {
        IAPHelper.Helper.BuyAProduct("7", (succ) =>
        {
            // A lossy scale above 0.1 marks a panel as open, so only open panels are closed.
            if(panel1.transform.lossyScale.x > 0.1f)
            {
                closeShopPanel1();
            }
            if (panel2.transform.lossyScale.x > 0.1f)
            {
                closeShopPanel2();
            }
            if (panel3.transform.lossyScale.x > 0.1f)
            {
                closeShopPanel3();
            }
        });
    }
    public void btnBuyClickCurrent()
    {
        IAPHelper.Helper.BuyAProduct("1", (succ) =>
        {
            
            if (panel1.transform.lossyScale.x > 0.1f)
            {
                closeShopPanel1();
            }
            if (panel2.transform.lossyScale.x > 0.1f)
            {
                closeShopPanel2();
            }
            if (panel3.transform.lossyScale.x > 0.1f)
            {
                closeShopPanel3();
            }
        });
    }

    public void watchVideoAds()
    {
        // Static IAPHelper state is set before the activity call; AndroidJavaClass works only on
        // an Android player.
        IAPHelper.selectedTheme = 1;
        IAPHelper.videoType = 2;

        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showAdsJili", "free");
    }

    public void showShopPanel1()
    {
        GetComponent<AudioSource>().Play();
        Sequence seq = DOTween.Sequence();
        // The mask scales up instantly, so it blocks taps during the 0.2 s fade; the panel then
        // grows over 0.2 s, 0.4 s in all.
        seq.Append(popMask.transform.DOScale(1, 0));
        seq.Append(popMask.GetComponent<Image>().DOFade(0.5f, 0.2f));
        seq.Append(panel1.transform.DOScale(1, 0.2f));
    }

    public void closeShopPanel1()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(panel1.transform.DOScale(0, 0.2f));
        seq.Append(popMask.GetComponent<Image>().DOFade(0, 0.2f));
        // The mask returns to scale zero only after it fades; the callback runs once the whole 0.4
        // s close has ended.
        seq.Append(popMask.transform.DOScale(0, 0));
        seq.AppendCallback(() =>
        {
            // The rating prompt appears only when the "showMarket" switch is on and KEY_RATED is
            // still 0.
            if(IAPHelper.getSDKSwitch("showMarket") == true && PlayerPrefs.GetInt(KEY_RATED, 0) == 0)
            {
                GameObject.Find("RateCanvas").SendMessage("showRatePanel");
            }
        });
    }

    public void showShopPanel2()
    {
        GetComponent<AudioSource>().Play();
        Sequence seq = DOTween.Sequence();
        seq.Append(popMask.transform.DOScale(1, 0));
        seq.Append(popMask.GetComponent<Image>().DOFade(0.5f, 0.2f));
        seq.Append(panel2.transform.DOScale(1, 0.2f));
    }

    public void closeShopPanel2()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(panel2.transform.DOScale(0, 0.2f));
        seq.Append(popMask.GetComponent<Image>().DOFade(0, 0.2f));
        seq.Append(popMask.transform.DOScale(0, 0));
        seq.AppendCallback(() =>
        {
            if (IAPHelper.getSDKSwitch("showMarket") == true && PlayerPrefs.GetInt(KEY_RATED, 0) == 0)
            {
                GameObject.Find("RateCanvas").SendMessage("showRatePanel");
            }
        });
    }

    public void showShopPanel3()
    {
        GetComponent<AudioSource>().Play();
        Sequence seq = DOTween.Sequence();
        seq.Append(popMask.transform.DOScale(1, 0));
        seq.Append(popMask.GetComponent<Image>().DOFade(0.5f, 0.2f));
        seq.Append(panel3.transform.DOScale(1, 0.2f));
    }

    public void closeShopPanel3()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(panel3.transform.DOScale(0, 0.2f));
        seq.Append(popMask.GetComponent<Image>().DOFade(0, 0.2f));
        seq.Append(popMask.transform.DOScale(0, 0));
        seq.AppendCallback(() =>
        {
            if (IAPHelper.getSDKSwitch("showMarket") == true && PlayerPrefs.GetInt(KEY_RATED, 0) == 0)
            {
                GameObject.Find("RateCanvas").SendMessage("showRatePanel");
            }
        });
    }

    public delegate void ParentConfirmCallback();
}
