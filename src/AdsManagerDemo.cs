/*
 * Runs an ad test screen. Start sets up the ad service with a fixed key and shows a loading
 * overlay, which a coroutine hides after a set delay. Each rewarded or interstitial request shows
 * the overlay again, and the ad's success and failure callbacks hide it. A completed ad adds 100
 * gems to the shared counter and its label, and a failed rewarded video falls straight back to an
 * interstitial. The banner buttons only pass a position and callbacks to AdHelper and log the
 * outcome.
 */
using Evvezo.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AdsManagerDemo : MonoBehaviour
{
    /// <summary>
    /// Gem count mirrored in txtGem; Start resets it to 0, so any inspector value is discarded.
    /// </summary>
    [SerializeField] private int gem ;
    [SerializeField] private Text txtGem;
    [SerializeField] private GameObject loadingObj;
    [SerializeField] private Animator loadingAnimator;
    [SerializeField] private string keyIronsource = "IRONSOURCE_APP_KEY_DEFAULT";
    public void Start()
    {
        gem = 0;
        txtGem.text = gem.ToString();
        // Overwrites the serialized key, so Initialize always receives this value rather than the
        // inspector one.
        keyIronsource = "IRONSOURCE_APP_KEY";
        AdHelper.Instance.Initialize(keyIronsource, null);
        loadingObj.SetActive(true);
        loadingAnimator.Play("LoadingAnim");
        // Initialize is given no callback, so the overlay is hidden after 25 seconds whether or
        // not initialization has finished.
        StartCoroutine(WaittingInit(25f));
    }
    IEnumerator WaittingInit(float timedelay)
    {
        yield return new WaitForSeconds(timedelay);
        loadingObj.SetActive(false);
    }
    private void OnWatchVideoFinish(RewardType obj = RewardType.Ruby)
    {
        gem += 100;
        txtGem.text = gem.ToString();
    }
    public void OnClickVideoAds()
    {
        loadingObj.SetActive(true);
        loadingAnimator.Play("LoadingAnim");
        AdHelper.Instance.ShowRewardVideo(RewardType.Ruby, OnCompleteVideoAds, onCompleteFailed);

    }
    private void OnCompleteVideoAds()
    {
        loadingObj.SetActive(false);
            gem += 100;
            txtGem.text = gem.ToString();

    }
    public void onCompleteFailed()
    {
        loadingObj.SetActive(false);
        // Hands off to the interstitial flow, which shows the overlay again; for example, starting
        // from 0 gems, a failed video followed by a completed interstitial leaves the label at
        // 100.
        OnClickIntertitialAds();
    }
    public void OnClickIntertitialAds()
    {
        loadingObj.SetActive(true);
        loadingAnimator.Play("LoadingAnim");
        AdHelper.Instance.ShowInterstitial(OnCompleteIntertitialAds, OnCompleteFail);
    }
    private void OnCompleteIntertitialAds()
    {
            gem += 100;
            txtGem.text = gem.ToString();
            loadingObj.SetActive(false);
    }
    public void OnCompleteFail()
    {
        loadingObj.SetActive(false);
    }
    public void OnClickBannerAdsBottom()
    {
        AdHelper.Instance.ShowBannerAds(RewardType.Ruby, IronSourceBannerPosition.BOTTOM, OnCompleteBannerAds, OnBannerFail);
    } 
    public void OnClickBannerAdsTop()
    {
        AdHelper.Instance.ShowBannerAds(RewardType.Ruby, IronSourceBannerPosition.TOP, OnCompleteBannerAds, OnBannerFail);
    }
    public void OnClickBannerAdsPlacement()
    {
        AdHelper.Instance.ShowBannerAdsPlacement(RewardType.Ruby, IronSourceBannerPosition.BOTTOM, "Show banner test", OnCompleteBannerAds, OnBannerFail);
    }
    public void OnClickBannerAdsHide()
    {
        AdHelper.Instance.HideBannerAds();
    }    
    public void OnClickBannerAdsDestroy()
    {
        Development.Log("[AdsManager ] Destroy", LogType.Log);
        AdHelper.Instance.DestroyBannerAds();
    }   
    public void OnCompleteBannerAds()
    {
        Development.Log("[AdsManager ] show banner success", LogType.Log);
    }   
    public void OnBannerFail()
    {
        Development.Log("[AdsManager ] show banner fail", LogType.Log);
    }
    public void OnClickSoundOn()
    {   
    }  
    public void OnClickSoundOff()
    {
    }
    public void OnClickBack()
    {
        // Loads the scene by name, so a scene with that name must be in the build settings.
        SceneManager.LoadScene("DemoScene");
    }   
}
