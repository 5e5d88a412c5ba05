/*
 * Demo menu: each of the three button handlers loads the scene named in its inspector field, and
 * because no load mode is given, that scene replaces the current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class UIDemoSceme : MonoBehaviour
{
    [SerializeField] public string AdsScene;
    [SerializeField] public string IapScene;
    [SerializeField] public string AnalyticScene;

    public void OnClickAdsScene()
    {
        SceneManager.LoadScene(AdsScene);
    }

    public void OnClickIapScene()
    {
        SceneManager.LoadScene(IapScene);
    }

    public void OnClickAnalyticScene()
    {
        SceneManager.LoadScene(AnalyticScene);
    }
}
