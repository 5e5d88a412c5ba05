/*
 * Moves the camera forward along z with the snake, keeping the z offset taken at Start and the
 * starting x and y. It never moves back when the snake's z drops. Each LateUpdate also passes the
 * tracked position to the bend controller as the curve position. Following stops at game over when
 * the player's place is at or beyond the place needed for the next level, and starts again on
 * restart.
 */
using UnityEngine;

public class CameraSnakeFollow : MonoBehaviour
{
    public Transform Snake;
    public SnakeEater.BendControllerRadialHorizontal BendControllerRadial;
    private bool m_IsWork;
    private float m_OldSnakePositionZ;
    private Vector3 m_DeltaPosition;
    private Vector3 m_Position;

    // Use this for initialization
    void Start()
    {
        m_IsWork = true;
        m_OldSnakePositionZ = Snake.position.z;
        m_DeltaPosition = transform.position - Snake.position;
        m_Position = transform.position;
        MKGameDataManager.Instance.GameOverListeners += gameOverCallback;
        MKGameDataManager.Instance.GameRestartListeners += gameRestartCallback;
    }

    void OnDestroy()
    {
        MKGameDataManager.Instance.GameRestartListeners -= gameRestartCallback;
        MKGameDataManager.Instance.GameOverListeners -= gameOverCallback;
    }

    void LateUpdate()
    {
        if (Snake.position.z > m_OldSnakePositionZ && m_IsWork)
        {
            m_OldSnakePositionZ = Snake.position.z;
            m_Position.z = Snake.position.z + m_DeltaPosition.z;
            transform.position = m_Position;
        }

        BendControllerRadial.SetCurvePosition(m_Position);
    }

    private void gameOverCallback(bool i_IsGameWin)
    {
        PlaceTableData.PlaceInfoData placeInfoData = GameConfiguration.Instance.PlaceTableData.GetPlayerPlaceInfo();

        if (placeInfoData.Place >= GameConfiguration.Instance.PlaceData.PlaceToNextLevel)
        {
            m_IsWork = false;
        }
    }

    private void gameRestartCallback()
    {
        m_IsWork = true;
        // A very low previous z makes the next check pass wherever the snake now is, so the
        // immediate LateUpdate snaps the camera to it.
        m_OldSnakePositionZ = -9999f;
        LateUpdate();
    }
}
