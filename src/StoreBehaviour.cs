/*
 * Runs the purchase popup, which has five single-theme buttons and one buy-all button. ShowStore
 * first marks items already bought through CheckPurchaseInfo, starts a looping pulse and wobble on
 * the buy-all button while it is unbought, and pops the panel in; btnCloseStore stops all tweens
 * and shrinks the panel away. The per-item handlers forward fixed product codes to
 * PurchaseBtnClick. Both purchase paths show a loading hub, grant stars on success, play an unlock
 * animation and then reload the active scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class StoreBehaviour : MonoBehaviour {

    public GameObject storeBg;

    /// <summary>
    /// Holds the sprites from the UI resource folder, keyed by name; Dictionary.Add throws if two
    /// sprites share a name.
    /// </summary>
    private Dictionary<string, Sprite> picAtlas;

    // Use this for initialization
    void Start () {
        this.picAtlas = new Dictionary<string, Sprite>();
        Sprite[] sp = Resources.LoadAll<Sprite>("Scenes/UI/Pics/UI");
        foreach (Sprite s in sp) {
             this.picAtlas.Add(s.name, s);
        }
    }
	
    void CheckPurchaseInfo() {
        // 检查下商城中解锁了多少关内容
        for (int i = 0; i < 5; i++){
            Transform child = storeBg.transform.GetChild(i);
            if(IAPHelper.Helper.HasPurchasedProduct(""+(i+2))){
                // A bought item hides its first child and sets its second child to full scale.
                child.GetChild(0).gameObject.SetActive(false);
                child.GetChild(1).localScale = new Vector3(1, 1, 1);
            }
        }

        // 解锁全部
        Transform childAll = storeBg.transform.GetChild(5);
        if(IAPHelper.hasBuyAll()){
            childAll.GetChild(0).gameObject.SetActive(false);
            childAll.GetChild(1).localScale = new Vector3(1, 1, 1);
        }
    }

    public void btnCloseStore() {
        // Killing every tween also stops the endless buy-all loops started in ShowStore, along
        // with the tweens of every other object.
        DOTween.KillAll();

        Sequence animSequence = DOTween.Sequence();
        animSequence.Append(storeBg.transform.DOScale(1.2f, 0.1f));
        animSequence.Append(storeBg.transform.DOScale(0f, 0.3f));
        animSequence.Append(this.GetComponent<Image>().DOFade(0f, 0.1f));
        animSequence.Append(this.transform.DOScale(0f, 0f));
    }

    public void ShowStore(){
        CheckPurchaseInfo();

        // Only the sixth child is changed here, because CheckPurchaseInfo has already updated the
        // others.
        for (int i = 0; i < 6; i++){
            Transform child = storeBg.transform.GetChild(i);
            if(i == 5){
                if(Configs.languageSuffix == "cn"){
                    child.GetComponent<Image>().sprite = this.picAtlas["buyAll_cn"];
                }

                if(!IAPHelper.hasBuyAll()){
                    Sequence sequence_scale = DOTween.Sequence();
                    // Both loops last 3.3 s per cycle. The scale loop is 2 + 0.5 + 0.3 + 0.5 s,
                    // and the rotation loop is 2 s plus two 0.5 s wobbles and a 0.3 s gap, so the
                    // two stay in step.
                    sequence_scale.SetLoops(-1);
                    sequence_scale.AppendInterval(2f);
                    sequence_scale.Append(child.transform.DOScale(1.1f, 0.5f));
                    sequence_scale.AppendInterval(0.3f);
                    sequence_scale.Append(child.transform.DOScale(1f, 0.5f));

                    Sequence sequence_rotate = DOTween.Sequence();
                    sequence_rotate.SetLoops(-1);
                    sequence_rotate.AppendInterval(2f);
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, 12f), 0.06f));
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, -12f), 0.1f));
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, 8f), 0.08f));
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, -8f), 0.08f));
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, 4f), 0.06f));
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, -4f), 0.06f));
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, 0f), 0.06f));

                    sequence_rotate.AppendInterval(0.3f);
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, 12f), 0.06f));
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, -12f), 0.1f));
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, 8f), 0.08f));
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, -8f), 0.08f));
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, 4f), 0.06f));
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, -4f), 0.06f));
                    sequence_rotate.Append(child.DORotate(new Vector3(0f, 0f, 0f), 0.06f));
                }
            }
        }

        // The root appears at once, its image fades to 0.7 opacity, and the panel overshoots to
        // 1.2 before settling at 1.
        this.transform.DOScale(1f, 0f);
        this.GetComponent<Image>().DOFade(0.7f, 0.3f);

        Sequence animSequence = DOTween.Sequence();
        animSequence.Append(storeBg.transform.DOScale(1.2f, 0.3f));
        animSequence.Append(storeBg.transform.DOScale(1f, 0.1f));
    }

    public void btnS2DidClick(GameObject btn){
        PurchaseBtnClick(2, btn);
    }
    public void btnS3DidClick(GameObject btn){
        PurchaseBtnClick(3, btn);
    }
    public void btnS4DidClick(GameObject btn){
        PurchaseBtnClick(4, btn);
    }
    public void btnS5DidClick(GameObject btn){
        PurchaseBtnClick(5, btn);
    }
    public void btnS6DidClick(GameObject btn){
        PurchaseBtnClick(6, btn);
    }


    public void btnAllDidClick(){
        if(IAPHelper.hasBuyAll()){
            return;
        }

        // The purchase callback hides the loading hub whether or not the purchase succeeded.
        GameObject.Find ("UI").SendMessage ("ShowLoadingHub");
        IAPHelper.Helper.BuyAProduct("7", (bool successed) => {
            if (successed) {
                // Buying everything grants 300 stars, against 50 for a single theme.
                ProgramGameManager.GetInstance().EarnStarByPurchase(300);

                for (int i = 0; i < storeBg.transform.childCount; i++){
                    Transform child = storeBg.transform.GetChild(i);
                    // Every child whose name lacks "Close" plays the unlock animation, and each
                    // finished animation asks the UI object to reload the current scene.
                    if(!child.name.Contains("Close")){
                        child.GetChild(0).gameObject.SetActive(false);

                        Sequence sequence = DOTween.Sequence();
                        sequence.Append(child.GetChild(1).DOScale(1.4f, 0.3f));
                        sequence.Append(child.GetChild(1).DOScale(1.0f, 0.2f));
                        sequence.OnComplete(() => { 
                            GameObject.Find ("UI").SendMessage ("LoadScene", SceneManager.GetActiveScene().name);
                        });
                    }
                }
            }

            GameObject.Find ("UI").SendMessage ("HideLoadingHub");
        });
    }

    private void PurchaseBtnClick(int sceneCode, GameObject btn){
        // An owned product returns at once, without showing the loading hub.
        if(IAPHelper.Helper.HasPurchasedProduct(""+sceneCode)){
            return;
        }

        GameObject.Find ("UI").SendMessage ("ShowLoadingHub");
        IAPHelper.Helper.BuyAProduct(""+sceneCode, (bool successed) => {
            if (successed) {
                ProgramGameManager.GetInstance().EarnStarByPurchase(50);

                Sequence sequence = DOTween.Sequence();
                btn.transform.GetChild(0).gameObject.SetActive(false);
                sequence.Append(btn.transform.GetChild(1).DOScale(1.4f, 0.3f));
                sequence.Append(btn.transform.GetChild(1).DOScale(1.0f, 0.2f));
                sequence.OnComplete(() => { 
                    GameObject.Find ("UI").SendMessage ("LoadScene", SceneManager.GetActiveScene().name);
                });
            }

            GameObject.Find ("UI").SendMessage ("HideLoadingHub");
        });
    }
}
