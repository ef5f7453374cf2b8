using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Galrinex.VrPlayer.Internal
{
    /// <summary>
    /// Scene changes: the shown pages are hidden before their scene goes. The scenes are Start,
    /// MainUI, VRPlayer, Cinema and LiveCinemaDemo.
    /// </summary>
    public class SceneController : Singleton<SceneController>
    {
        private const float FadeSeconds = 0.5f;

        public static void LoadScene(string sceneName)
        {
            UIManager.HideAll();
            SceneManager.LoadScene(sceneName);
        }

        /// <summary>
        /// Loads the scene after a fade of FadeSeconds.
        /// </summary>
        public void LoadSceneFadeInOut(string sceneName)
        {
            StartCoroutine(FadeAndLoad(sceneName));
        }

        private IEnumerator FadeAndLoad(string sceneName)
        {
            yield return new WaitForSeconds(FadeSeconds);
            LoadScene(sceneName);
        }
    }
}
