/*
 * Zooms the main camera's field of view when the player snake boosts and when its ball count
 * changes. Each trigger has its own factor, both starting at 1, and the two are multiplied into
 * the starting field of view, so either effect can change without undoing the other. Each trigger
 * owns one coroutine slot: a new event stops the running coroutine and starts another that eases
 * from the current factor to the new target over the configured time. Event subscriptions are
 * added in Start and removed in OnDestroy.
 */
using System.Collections;
using UnityEngine;

public class CameraShakeZoom : MonoBehaviour
{
    private Camera m_Camera;

    private float m_OriginFov;
    private ZoomData m_Zoom;

    private IEnumerator m_ZoomBoostCoroutine;
    private IEnumerator m_ZoomBallCountCoroutine;

    // Use this for initialization
    void Start()
    {
        m_Camera = Camera.main;
        m_OriginFov = m_Camera.fieldOfView;
        m_Zoom = new ZoomData();
        Snake.BoostActivatedListeners += boostActivatedCallback;
        Snake.BoostStopListeners += boostStopCallback;
        PlayerSnake.BallCountUpdateListeners += playerBallCountUpdateCallback;
    }

    void OnDestroy()
    {
        Snake.BoostActivatedListeners -= boostActivatedCallback;
        Snake.BoostStopListeners -= boostStopCallback;
        PlayerSnake.BallCountUpdateListeners -= playerBallCountUpdateCallback;
    }


    private void updateZoom()
    {
        // With a starting field of view of 60, a boost factor of 1.2 and a ball factor of 1.1, the
        // camera gets 79.2.
        m_Camera.fieldOfView = m_OriginFov * m_Zoom.ZoomBoost * m_Zoom.ZoomBall;
    }

    private IEnumerator zoomBoostCoroutine(float i_ZoomEnd)
    {
        float timeNow = 0f;
        float time = GameConfiguration.Instance.CameraData.CameraZoomBoost.ZoomTime;
        float zoomStart = m_Zoom.ZoomBoost;

        // The ease starts from the current factor rather than from 1, so a restarted zoom does not
        // jump. Lerp clamps t, so overshooting time on the last frame stays at the target. A
        // ZoomTime of zero or less skips the loop and snaps to the target below.
        while (timeNow < time)
        {
            timeNow += Time.deltaTime;
            m_Zoom.ZoomBoost = Mathf.Lerp(zoomStart, i_ZoomEnd, timeNow / time);
            updateZoom();
            yield return null;
        }

        m_Zoom.ZoomBoost = i_ZoomEnd;
        updateZoom();
        // Clearing the slot tells the callbacks there is nothing left to stop.
        m_ZoomBoostCoroutine = null;
    }

    private IEnumerator zoomBallCoroutine(float i_ZoomEnd)
    {
        float timeNow = 0f;
        float time = GameConfiguration.Instance.CameraData.CameraZoomBallCount.ZoomTime;
        float zoomStart = m_Zoom.ZoomBall;

        while (timeNow < time)
        {
            timeNow += Time.deltaTime;
            m_Zoom.ZoomBall = Mathf.Lerp(zoomStart, i_ZoomEnd, timeNow / time);
            updateZoom();
            yield return null;
        }

        m_Zoom.ZoomBall = i_ZoomEnd;
        updateZoom();
        m_ZoomBallCountCoroutine = null;
    }

    /// <summary>
    /// Boost events from snakes other than the player are ignored.
    /// </summary>
    private void boostActivatedCallback(Snake i_Snake)
    {
        if (i_Snake.TypeSnake == Snake.SnakeType.Player &&
            GameConfiguration.Instance.CameraData.CameraZoomBoost.IsWork)
        {
            if (m_ZoomBoostCoroutine != null)
            {
                StopCoroutine(m_ZoomBoostCoroutine);
            }

            m_ZoomBoostCoroutine = zoomBoostCoroutine(GameConfiguration.Instance.CameraData.CameraZoomBoost.Zoom);
            StartCoroutine(m_ZoomBoostCoroutine);
        }
    }

    private void boostStopCallback(Snake i_Snake)
    {
        if (i_Snake.TypeSnake == Snake.SnakeType.Player &&
            GameConfiguration.Instance.CameraData.CameraZoomBoost.IsWork)
        {
            if (m_ZoomBoostCoroutine != null)
            {
                StopCoroutine(m_ZoomBoostCoroutine);
            }

            // Ending a boost eases the boost factor back to 1, the neutral value.
            m_ZoomBoostCoroutine = zoomBoostCoroutine(1f);
            StartCoroutine(m_ZoomBoostCoroutine);
        }
    }

    private void playerBallCountUpdateCallback(int i_BallCount)
    {
        if (GameConfiguration.Instance.CameraData.CameraZoomBallCount.IsWork)
        {
            if (m_ZoomBallCountCoroutine != null)
            {
                StopCoroutine(m_ZoomBallCountCoroutine);
            }

            m_ZoomBallCountCoroutine =
                zoomBallCoroutine(GameConfiguration.Instance.CameraData.CameraZoomBallCount.GetZoom(i_BallCount));
            StartCoroutine(m_ZoomBallCountCoroutine);
        }
    }

    private class ZoomData
    {
        public float ZoomBall;
        public float ZoomBoost;

        public ZoomData()
        {
            ZoomBall = 1f;
            ZoomBoost = 1f;
        }
    }
}
