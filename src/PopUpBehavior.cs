/*
 * Controls a settings pop-up that holds a language choice and a pay switch, each marked by a tick
 * sprite. Start caches every sprite under the UI pics folder by name and hides the pop-up
 * instantly. showPopUp syncs both ticks and the language hint image with Configs, then animates
 * the mask and background in. Picking a language stores it in Configs, animates the tick to the
 * matching "lang_" object, and asks the "UI" object to reload SettingScene once the animation
 * finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopUpBehavior : MonoBehaviour {

    public GameObject popMask;
    public GameObject popBg;
    public GameObject languageHint;
    /// <summary>
    /// Keyed by sprite name; Dictionary.Add throws on a duplicate name, so two sprites with the
    /// same name in the folder would stop Start.
    /// </summary>
    private Dictionary<string, Sprite> picDics = new Dictionary<string, Sprite>();
    public GameObject langTick;
    public GameObject payTick;
    /// <summary>
    /// Local x positions of the pay tick, indexed by paySwitchClick's idx minus one: idx 1 gives 0,
    /// idx 2 gives 3.66.
    /// </summary>
    private float[] tickPos = { 0, 3.66f };

    // Use this for initialization
    void Start() {
        Sprite[] sprites = Resources.LoadAll<Sprite>(Constants.SCENE_PATH + "UI/Pics/UI");
        System.Array.ForEach(sprites, (sprite) => picDics.Add(sprite.name, sprite));
        // A zero duration hides everything without animation when the scene starts.
        hidePopUp(0);
    }

    public void showPopUp() {
        // Going through paySwitchClick also saves the current value again, not just the tick
        // position.
        if(Configs.isPaySwitchEnable) {
            Debug.Log("pay switch on");
            paySwitchClick(1);
        } else {
            Debug.Log("pay switch off");
            paySwitchClick(2);
        }
        // Needs a scene object named "lang_" plus the current suffix; if none exists, Find returns
        // null and the next line throws.
        GameObject tar = GameObject.Find("lang_" + Configs.languageSuffix);
        langTick.transform.DOLocalMove(tar.transform.localPosition, 0, false);
        // A sprite named "language_" plus the suffix must be among the cached sprites, or the
        // indexer throws KeyNotFoundException.
        languageHint.GetComponent<SpriteRenderer>().sprite = picDics["language_" + Configs.languageSuffix];
        var seq = DOTween.Sequence();
        // The mask jumps to scale 37, fades to half alpha over 0.2 s, then the background grows
        // over 0.2 s.
        seq.Append(popMask.transform.DOScale(37, 0));
        seq.Append(popMask.GetComponent<SpriteRenderer>().DOFade(0.5f, 0.2f));
        seq.Append(popBg.transform.DOScale(1, 0.2f));
    }
    /// <summary>
    /// With the default 0.1 s: the background shrinks, the mask fades, then the mask collapses
    /// instantly, about 0.2 s in all.
    /// </summary>
    public void hidePopUp(float time = 0.1f) {
        var seq = DOTween.Sequence();
        seq.Append(popBg.transform.DOScale(0, time));
        seq.Append(popMask.GetComponent<SpriteRenderer>().DOFade(0f, time));
        seq.Append(popMask.transform.DOScale(0, 0));
    }

    public void languageClick(int idx) {
        // Any idx outside 1 to 6 keeps the English default.
        var lang = SystemLanguage.English;
        switch (idx) {
            case 1:
                lang = SystemLanguage.Chinese;
                break;
            case 2:
                lang = SystemLanguage.English;
                break;
            case 3:
                lang = SystemLanguage.Spanish;
                break;
            case 4:
                lang = SystemLanguage.Portuguese;
                break;
            case 5:
                lang = SystemLanguage.German;
                break;
            case 6:
                lang = SystemLanguage.French;
                break;
        }
        Configs.setLanguage(lang);

        // Looked up after setLanguage so the suffix already reflects the new language.
        GameObject tar = GameObject.Find("lang_" + Configs.languageSuffix);
        var seq = DOTween.Sequence();
        // Pop, shrink, move while invisible, grow, settle: 0.1 + 0.2 + 0.1 + 0.2 + 0.1 = 0.7 s
        // before the scene reload.
        seq.Append(langTick.transform.DOScale(1.2f, 0.1f));
        seq.Append(langTick.transform.DOScale(0, 0.2f));
        seq.Append(langTick.transform.DOLocalMove(tar.transform.localPosition, 0.1f, false));
        seq.Append(langTick.transform.DOScale(1.2f, 0.2f));
        seq.Append(langTick.transform.DOScale(1, 0.1f));
        seq.OnComplete(() => { GameObject.Find("UI").SendMessage("LoadScene", "SettingScene"); });
    }

    public void paySwitchClick(int idx) {
        // idx must be 1 or 2; any other value throws IndexOutOfRangeException here, before the
        // checks below run.
        payTick.transform.DOLocalMoveX(tickPos[idx - 1], 0, false);
        if(idx==1) {
            Configs.isPaySwitchEnable = true;
            Configs.savePaySwitch();
        } else if (idx == 2) {
            Configs.isPaySwitchEnable = false;
            Configs.savePaySwitch();
        }
    }
}
