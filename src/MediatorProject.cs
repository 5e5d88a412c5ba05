/*
 * Implements IMediator inside the project. Most calls only write to the log, and the reward video
 * always reports ready. Rating can open the store page and sends an analytics event, and
 * restarting kills tweens and then restarts through the scene's GameManager.
 */
using Evvezo.Utils;
using DG.Tweening;
using UnityEngine;

public class MediatorProject : IMediator
{
    public bool IsRewardVideoReady()
    {
        Debug.LogFormat("MediatorProject.IsRewardVideoReady");
        return true;
    }

    public void LogContinueNo()
    {
        Debug.LogFormat("MediatorProject.LogContinueNo");
    }

    public void LogContinueYes()
    {
        Debug.LogFormat("MediatorProject.LogContinueYes");
    }

    public void RateUs(bool i_IsRateUs)
    {
        if (i_IsRateUs)
        {
            // The store page opens only when an id is configured; otherwise an error is logged and
            // nothing opens.
            if (GameConfiguration.Instance.RateUsData.GooglePlayId != string.Empty)
            {
                Application.OpenURL(string.Format("market://details?id={0}", 
                    GameConfiguration.Instance.RateUsData.GooglePlayId));
                
                Debug.LogErrorFormat("OpenStore: market://details?id={0}", 
                    GameConfiguration.Instance.RateUsData.GooglePlayId);
            }
            else
            {
                Debug.LogError(string.Format("MediatorProject-{0} GooglePlayId is Empty", "RateUs"));
            }
        }

        // The event is sent whether the player accepted or declined, with the choice as
        // rateUsValue.
        AnalyticService.Instance.LogEvent("RateUs", new System.Collections.Generic.Dictionary<string, object>() {
            { "rateUsValue", i_IsRateUs },
        }, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
    }

    public void RestartLevel()
    {
        Debug.Log("MediatorProject.RestartLevel");
        // Passing false kills every tween without completing it, so no tween keeps acting on
        // objects during the restart.
        DOTween.KillAll(false);
        // Looks up the GameManager in the loaded scene on each call rather than caching it.
        GameManager gameManager = (GameManager) Object.FindObjectOfType(typeof(GameManager));
        gameManager.RestartGame();
    }

    public void LogLevelStart(int i_LevelId)
    {
        Debug.LogFormat("MediatorProject.LogLevelStart {0}", i_LevelId);
    }
    
    public void LogLevelFinished(int i_LevelId, int i_Place)
    {
        Debug.LogFormat("MediatorProject.LogLevelFinished {0} {1}", i_LevelId, i_Place);
    }
    
    public void LogLevelFailed(int i_LevelId, int i_Place, float i_Progress)
    {
        Debug.LogFormat("MediatorProject.LogLevelFailed {0} {1} {2}", i_LevelId, i_Place, i_Progress);
    }
}
