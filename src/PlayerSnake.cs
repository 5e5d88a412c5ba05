using UnityEngine;



public class PlayerSnake : Snake
{
    public delegate void PlayerSnakeDieListener(string i_Obstacle);
    public static event PlayerSnakeDieListener PlayerSnakeDieListeners = delegate { };
    public delegate void BallCountUpdateListener(int i_BallCount);
    public static event BallCountUpdateListener BallCountUpdateListeners = delegate { };

    public static Vector3 PlayerPosition;
    public static Vector3 PlayerOriginPosition;
    public static float PlayerVelocityKof = 1f;

    private Vector3 m_StartPosition;



    public override Snake.SnakeType TypeSnake { get { return Snake.SnakeType.Player; } }



    private void Awake()
    {
        this.m_StartPosition = this.transform.position;
        PlayerPosition = this.m_StartPosition;
        PlayerOriginPosition = this.m_StartPosition;

        // Subscribed before any Start, so that on restart the player is back before the level and the camera are placed from it.
        MKGameDataManager.Instance.GameRestartListeners += this.gameRestartCallback;
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        MKGameDataManager.Instance.GameRestartListeners -= this.gameRestartCallback;
    }

    protected override void update()
    {
        if (!MKGameDataManager.Instance.IsGameStart() && Input.GetMouseButtonDown(0))
        {
            MKGameDataManager.Instance.SetGameStart();
        }

        if (this.IsRun)
        {
            GameConfiguration.GridData l_Grid = GameConfiguration.Instance.Grid;
            Vector3 l_Position = this.transform.position;
            l_Position.x = Mathf.Clamp(l_Position.x + Input.GetAxis("Horizontal") * GameConfiguration.Instance.Snake.VelocityX * Time.deltaTime, l_Grid.GetPosX(0), l_Grid.GetPosX(l_Grid.RowCellCount - 1));
            this.transform.position = l_Position;
        }

        base.update();

        PlayerPosition = this.transform.position;
        PlayerVelocityKof = this.VelocityZ.Kof * this.m_Boost;
    }

    protected override void finish()
    {
        base.finish();
        PlayerOriginPosition = this.transform.position;
        GameConfiguration.Instance.LevelData.LevelFinish();
    }

    protected override void die(string i_Obstacle)
    {
        base.die(i_Obstacle);
        PlayerSnakeDieListeners(i_Obstacle);
        MKGameDataManager.Instance.SetGameOver(false);
    }

    protected override void ballCountUpdated()
    {
        BallCountUpdateListeners(this.BallCount);
    }



    private void gameRestartCallback()
    {
        this.transform.position = this.m_StartPosition;
        PlayerPosition = this.m_StartPosition;
        PlayerOriginPosition = this.m_StartPosition;
        this.respawn();
    }
}
