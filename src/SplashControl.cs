/*
 * Runs the launch splash. It keeps the screen awake, initializes the game manager and loads the
 * saved language and pay switch into Configs. It then plays a fade timeline on a black mask that
 * shows one logo and then the other, and finally asks "UI" to load the opening scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Core;
using UnityEngine.SceneManagement;
using UnityEngine.Experimental.Rendering;

public class SplashControl : MonoBehaviour {

    public GameObject blackMask;
    public GameObject logoLido;
    public GameObject logoLorrofen;

    // Use this for initialization
    void Start () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        ProgramGameManager.GetInstance().Init();
        Configs.readLanguage();
        Configs.readPaySwitch();
        // The second logo starts collapsed so only the first one shows during the first reveal.
        logoLorrofen.transform.DOScale(0, 0);
        var seq = DOTween.Sequence();
        // Timeline: reveal 1 s, hold 0.8 s, cover 0.5 s, swap logos while covered, reveal 0.5 s,
        // hold 0.8 s, cover 0.5 s, for 4.1 s before the scene load.
        seq.Append(blackMask.GetComponent<SpriteRenderer>().DOFade(0f, 1f));
        seq.AppendInterval(0.8f);
        seq.Append(blackMask.GetComponent<SpriteRenderer>().DOFade(1f, 0.5f));
        seq.AppendCallback(() => {
            logoLido.transform.DOScale(0, 0);
            logoLorrofen.transform.DOScale(1, 0);
        });
        seq.Append(blackMask.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f));
        seq.AppendInterval(0.8f);
        seq.Append(blackMask.GetComponent<SpriteRenderer>().DOFade(1f, 0.5f));
        seq.AppendCallback(() => { GameObject.Find("UI").SendMessage("LoadScene", Constants.SCENE_ID_OPENSCENE); });
    }
}
