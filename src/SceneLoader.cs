/*
 * Splash screen that loads the next scene additively while the splash image scales and fades in.
 * The scene activates only when loading has reached 0.9 progress and SetSwitchScene has been
 * called by the end of the fade-in. The image then fades out and scene index 0 is unloaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class SceneLoader : MonoBehaviour
{
    [SerializeField]
    public float SplashDuration = 2f;
    public float Scale = 0.85f;
    public Object Scene;
    public Image EvvezoSplashImage;

    private bool m_DoSwitchScene;

    private void Start()
    {
        EvvezoSplashImage.transform.DOScale(Scale, 0);
        // SetUpdate(true) runs these tweens on unscaled time, so they play even when
        // Time.timeScale is 0.
        EvvezoSplashImage.transform.DOScale(1, SplashDuration).SetUpdate(true).SetDelay(0.15f);
        EvvezoSplashImage.DOFade(1, SplashDuration).OnComplete(SetSwitchScene).SetUpdate(true).SetDelay(0.15f);
        StartCoroutine(LoadYourAsyncScene());
    }

    void FadeAndUnloadSplashScene()
    {
        EvvezoSplashImage.transform.DOScale(Scale, SplashDuration).SetUpdate(true).SetDelay(0.15f);
        EvvezoSplashImage.DOFade(0, SplashDuration).OnComplete(UnloadSplashScene).SetUpdate(true).SetDelay(0.15f);
    }

    public void UnloadSplashScene()
    {
        SceneManager.UnloadSceneAsync(0);
    }

    public void SetSwitchScene()
    {
        m_DoSwitchScene = true;
    }

    IEnumerator LoadYourAsyncScene()
    {
        // The Application loads the Scene in the background as the current Scene runs.
        // This is particularly good for creating loading screens.
        var asyncLoad = Scene != null ? SceneManager.LoadSceneAsync(Scene.name, LoadSceneMode.Additive) : SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
        asyncLoad.allowSceneActivation = false;

        // Wait until the asynchronous scene fully loads
        while (!asyncLoad.isDone)
        {
            // With activation disabled, Unity holds progress at 0.9 until activation is allowed.
            if (asyncLoad.progress >= 0.9f && m_DoSwitchScene == true)
            {
                asyncLoad.allowSceneActivation = true;
            }
            yield return null;
        }
        FadeAndUnloadSplashScene();
    }
}
