/*
 * Loads a scene in two steps. LoadLevel stores the target name in static fields and switches to
 * the loading scene. This component, placed in that scene, then starts an asynchronous load of the
 * stored target from Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class LevelStream : MonoBehaviour
    {

        public static string PreAll_SceneName = "PreAll";
        public static string MainScreen_SceneName = "MainScene";
        public static string Loading_SceneName = "Loading";
        public static string City_B_SceneName = "City_B";

        /// <summary>
        /// Static so the target name survives the switch to the loading scene, where a new instance
        /// reads it.
        /// </summary>
        static string RealLevelName;
        static bool AdBannerVisible;
        static AsyncOperation asyncOperation;

        void Start()
        {
            StartCoroutine(loadScene(RealLevelName));
        }

        public static void LoadLevel(string theLevelNameStr, bool theAdBannerVisibleBool)
        {
            AdBannerVisible = theAdBannerVisibleBool;
            RealLevelName = theLevelNameStr;

            UnityEngine.SceneManagement.SceneManager.LoadScene(Loading_SceneName);
        }

        IEnumerator loadScene(string sceneName)
        {
            yield return asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
        }
    }
}
