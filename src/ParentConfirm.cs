/*
 * Gates an action behind an addition quiz shown as a popup. A caller passes a callback to
 * showParentConfirm, which fills in the question and three answer labels and animates the popup
 * in. answerClick or closeDidClick then calls hideParentConfirm, which animates the popup out and
 * runs the callback only when the clicked label held the sum. The fields isAnswerRight,
 * isCloseClick and clickAnswerIdx carry the outcome from the click handlers into the hide
 * animation, so they must be set before hideParentConfirm runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class ParentConfirm : MonoBehaviour {

    public GameObject popMask;
    public GameObject popBg;
    public Text question;
    public Text result;
    public Text answer1;
    public Text answer2;
    public Text answer3;
    public GameObject hintEn;
    public GameObject hintCn;
    public GameObject hintGr;
    public GameObject hintPr;
    public GameObject hintSpa;
    public GameObject hintFr;
    public GameObject hint;

    public delegate void ParentConfirmCallback();
    private ParentConfirmCallback callback;

    private List<Text> answerBtnList = new List<Text>();
    private int rightAnswerIdx = -1;
    private bool isAnswerRight = false;

    private bool isCloseClick = false;
    private int clickAnswerIdx = -1;

    private AudioSource closePopup;
    private AudioSource showPopup;

    // Use this for initialization
    void Start () {
        // A source whose clip name contains "Close" becomes the closing sound, and any other
        // source becomes the opening sound; if there are several, the last one found wins.
        foreach(AudioSource t in this.GetComponents<AudioSource>())
        {
            if (t.clip.name.Contains("Close"))
            {
                closePopup = t;
            }
            else
            {
                showPopup = t;
            }
        }

        this.answerBtnList.Add(this.answer1);
        this.answerBtnList.Add(this.answer2);
        this.answerBtnList.Add(this.answer3);

        // A zero duration hides the popup at once, with no sound, result animation or shake.
        this.hideParentConfirm(0f);
    }

    public void showParentConfirm(ParentConfirmCallback cb) {
        if (cb == null) {
            throw new System.Exception("NEED A Callback");
        }
        this.callback = cb;
        // Reset here so that closing without answering cannot run the callback after an earlier
        // correct answer.
        this.isAnswerRight = false;

        //语言
        foreach (Transform t in hint.transform)
        {
            if (t.name.Contains(Configs.languageSuffix))
            {
                t.gameObject.SetActive(true);
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }
        this.showPopup.Play();

        var num1 = UnityEngine.Random.Range(0, 100);
        var num2 = UnityEngine.Random.Range(0, 100);

        // Each operand is 0 to 99 because the int Range excludes its upper bound, so the sum lies
        // in 0 to 198; for example 37 and 85 give 122.
        var sum = num1 + num2;

        this.question.text = ""+num1+"  +  "+num2 +"  = ";

        this.rightAnswerIdx = UnityEngine.Random.Range(0, this.answerBtnList.Count);
        for (int i = 0; i < this.answerBtnList.Count; i++) {
            var answerBtn = this.answerBtnList[i];
            if (i == this.rightAnswerIdx) {
                answerBtn.text = "" + sum;
            }
            else {
                // A wrong label gets a random 0 to 999, rolled again while it equals the sum, so
                // only the chosen slot shows the sum.
                do {
                    answerBtn.text = ""+UnityEngine.Random.Range(0, 1000);
                } while (answerBtn.text == "" + sum);
            }
        }

        Sequence animSequence = DOTween.Sequence();
        // The mask is scaled up at once and faded to half opacity, and only then does the
        // background grow in over 0.2 s.
        animSequence.Append(this.popMask.transform.DOScale(1f, 0f));
        animSequence.Append(this.popMask.GetComponent<Image>().DOFade(0.5f, 0.2f));
        animSequence.Append(this.popBg.transform.DOScale(1f, 0.2f));
    }


    public void hideParentConfirm(float time = 0.2f) {
        if (time != 0f) {
            this.closePopup.Play();
        }

        // After an answer the result line fades out, takes the clicked answer's text (red when
        // wrong), fades back in, and then reverts to " ? " in the question's colour.
        if (time != 0f && !isCloseClick) {
        // closeDidClick过来的不显示
            Sequence answerResult = DOTween.Sequence();
            answerResult.Append(this.result.DOFade(0f, 0.4f));
            answerResult.AppendCallback(() => {
                result.text = answerBtnList[this.clickAnswerIdx].text;
                if (!isAnswerRight) {
                    result.color = Color.red;
                }
            });
            answerResult.Append(this.result.DOFade(1f, 0.4f));
            answerResult.OnComplete(() => {
                result.text = " ? ";
                result.color = this.question.color;
            });
        }

        Sequence animSequence = DOTween.Sequence();
        // A wrong answer shakes the popup for 0.8 s, and a right one waits the same 0.8 s, so the
        // shrink starts at the same moment either way.
        if (time != 0f) {
            if (!isAnswerRight) {
                animSequence.Append(this.popBg.transform.DOShakeRotation(0.8f, 30f, 10, 10f));
            }
            else {
                animSequence.AppendInterval(0.8f);
            }
        }
        animSequence.Append(this.popBg.transform.DOScale(0f, time));
        animSequence.Append(this.popMask.GetComponent<Image>().DOFade(0f, time));
        animSequence.Append(this.popMask.transform.DOScale(0f, 0f));
        if (isAnswerRight) {
            animSequence.AppendCallback(() => {
                this.callback();
            });
        }
        // The flag is cleared at the end of the sequence rather than at once, so it still holds
        // when the result block above is checked.
        animSequence.AppendCallback(() => {
            this.isCloseClick = false;
        });
    }
    


    public void closeDidClick() {
        this.isCloseClick = true;
        this.hideParentConfirm();
    }

    public void answerClick(int idx) {
        Debug.Log("  click idx : "+idx +"      right idx : "+this.rightAnswerIdx);
        this.clickAnswerIdx = idx;
        if (idx == this.rightAnswerIdx) {
            this.isAnswerRight = true;
        }
        else {
            this.isAnswerRight = false;
        }
        this.hideParentConfirm();
    }
}
