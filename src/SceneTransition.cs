/*
 * Scene loader on each scene's UI object: LoadScene switches scenes, and the loading overlay is
 * shown or hidden by setting loadingHub active or inactive.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TransitionEffect {

    // 每个场景 "UI" 上的场景加载器：切换场景，显示和隐藏挡住点击的加载遮罩
    public class SceneTransition : MonoBehaviour {

        public GameObject loadingHub;

        public void LoadScene(string sceneName) {
            SceneManager.LoadScene(sceneName);
        }

        public void ShowLoadingHub() {
            loadingHub.SetActive(true);
        }

        public void HideLoadingHub() {
            loadingHub.SetActive(false);
        }
    }
}
