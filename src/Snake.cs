/*
 * Drives one snake along a level by moving it forward each frame while the game runs and laying
 * its balls on the path its movement object keeps. Its balls hand their trigger contacts back to
 * BallTriggerEnter, where bricks, other snakes' balls and the finish are handled. Pickups and
 * speed arrows reach every snake through static events, and each snake acts only on those its own
 * ball touched. Losing the last ball through damage kills the snake, and respawn empties and
 * rebuilds it. Subclasses hook in through the lowercase virtual methods, and static events tell
 * other code about spawn, finish, death, damage and boosts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class Snake : MonoBehaviour
{
    public enum SnakeType
    {
        Player,
        Enemy
    }

    [System.Serializable]
    public class VelocityData
    {
        /// <summary>
        /// Multiplier on the forward speed; 1 leaves the speed unchanged.
        /// </summary>
        public float Kof = 1f;
    }

    public delegate void SnakeSpawnListener(Snake i_Snake);
    /// <summary>
    /// Each static event starts with an empty delegate, so it can be raised with no null check even
    /// when nothing has subscribed.
    /// </summary>
    public static event SnakeSpawnListener SnakeSpawnListeners = delegate { };
    public delegate void SnakeFinishListener(Snake i_Snake);
    public static event SnakeFinishListener SnakeFinishListeners = delegate { };
    public delegate void SnakeDieListener(Snake i_Snake);
    public static event SnakeDieListener SnakeDieListeners = delegate { };
    public delegate void SnakeDamageSnakeListener(Snake i_SnakeWin, Snake i_SnakeLose);
    public static event SnakeDamageSnakeListener SnakeDamageSnakeListeners = delegate { };
    public delegate void BoostActivatedListener(Snake i_Snake);
    public static event BoostActivatedListener BoostActivatedListeners = delegate { };
    public delegate void BoostStopListener(Snake i_Snake);
    public static event BoostStopListener BoostStopListeners = delegate { };

    public string Name;
    public GameObject BallPrefab;
    public VelocityData VelocityZ = new VelocityData();

    /// <summary>
    /// A second speed factor kept apart from VelocityZ; update multiplies both of them into the
    /// forward speed.
    /// </summary>
    protected VelocityData m_RandomVelocity = new VelocityData();
    /// <summary>
    /// Boost factor: 1 normally, set to the SpeedArrow Boost by boostCoroutine and then eased back
    /// to 1.
    /// </summary>
    protected float m_Boost = 1f;

    private List<SnakeBall> m_SnakeBalls = new List<SnakeBall>();
    private MovementBase m_Movement;
    private int m_ColorIndex;
    private bool m_IsDie;
    private bool m_IsFinish;
    /// <summary>
    /// The running boost coroutine, or null; it is kept so that a new arrow or a respawn can stop
    /// it.
    /// </summary>
    private IEnumerator m_BoostCoroutine;



    /// <summary>
    /// The base class reports Enemy; spawn reads this to choose between the player colour and a new
    /// snake colour.
    /// </summary>
    public virtual SnakeType TypeSnake { get { return SnakeType.Enemy; } }
    public int ColorIndex { get { return this.m_ColorIndex; } }
    public int BallCount { get { return this.m_SnakeBalls.Count; } }
    public List<SnakeBall> SnakeBalls { get { return this.m_SnakeBalls; } }

    protected bool IsRun
    {
        // True only between game start and game over while this snake is alive; movement, pickups,
        // boosts and ball triggers all do nothing otherwise.
        get { return MKGameDataManager.Instance.IsGameStart() && !MKGameDataManager.Instance.IsGameOver() && !this.m_IsDie; }
    }



    /// <summary>
    /// The Unity message methods are private and only forward to virtual methods, which subclasses
    /// override instead.
    /// </summary>
    private void Start()
    {
        this.start();
    }

    private void Update()
    {
        this.update();
    }

    private void OnDestroy()
    {
        this.onDestroy();
    }



    protected virtual void start()
    {
        // Each subscription made here is removed in onDestroy; otherwise the static events would
        // keep calling a destroyed snake.
        MKGameDataManager.Instance.GameStartListeners += this.gameStartCallback;
        MKGameDataManager.Instance.GameOverListeners += this.gameOverCallback;
        GameConfiguration.Instance.LevelData.LevelStartListeners += this.levelStartCallback;
        PlaceTableData.UpdatedListeners += this.placeUpdatedCallback;
        BallCollectable.BallPickupListeners += this.ballPickupCallback;
        SpeedArrow.SpeedActivateListeners += this.speedActivateCallback;

        // spawn runs after the subscriptions, so the snake is already listening when its spawn
        // event fires.
        this.spawn();
    }

    protected virtual void onDestroy()
    {
        MKGameDataManager.Instance.GameStartListeners -= this.gameStartCallback;
        MKGameDataManager.Instance.GameOverListeners -= this.gameOverCallback;
        GameConfiguration.Instance.LevelData.LevelStartListeners -= this.levelStartCallback;
        PlaceTableData.UpdatedListeners -= this.placeUpdatedCallback;
        BallCollectable.BallPickupListeners -= this.ballPickupCallback;
        SpeedArrow.SpeedActivateListeners -= this.speedActivateCallback;
    }

    protected virtual void update()
    {
        if (this.IsRun)
        {
            // The level speed depends on how far the player has moved along z from its origin, so
            // every snake moves at the speed set by the player's progress.
            float l_Velocity = GameConfiguration.Instance.LevelData.GetVelocity(PlayerSnake.PlayerPosition.z - PlayerSnake.PlayerOriginPosition.z);
            // For example, level speed 10, VelocityZ.Kof 1, random factor 1.1, boost 2 and
            // deltaTime 0.02 give 10 × 1 × 1.1 × 2 × 0.02 = 0.44 units forward this frame.
            this.transform.position += Vector3.forward * (l_Velocity * this.VelocityZ.Kof * this.m_RandomVelocity.Kof * this.m_Boost * Time.deltaTime);
            // The movement is told about this frame's move before any ball asks it for a point.
            this.m_Movement.SnakeUpdated();

            for (int i = 0; i < this.m_SnakeBalls.Count; i++)
            {
                // Ball i is placed at distance i × BallDistance along the path, with the head at
                // index 0; with BallDistance 0.5, the ball at i = 2 is asked for distance 1.0.
                this.m_SnakeBalls[i].transform.position = this.m_Movement.GetPoint(i, i * GameConfiguration.Instance.Snake.BallDistance);
            }
        }
    }

    protected virtual void gameStartCallback() { }
    protected virtual void gameOverCallback(bool i_IsGameWin) { }

    protected virtual void levelStartCallback()
    {
        // Clearing the flag lets finish fire once again in the new level.
        this.m_IsFinish = false;
    }

    protected virtual void placeUpdatedCallback(List<PlaceTableData.PlaceInfoData> i_PlaceInfos) { }
    protected virtual void ballCountUpdated() { }

    protected virtual void finish()
    {
        SnakeFinishListeners(this);
    }

    protected virtual void die(string i_Obstacle)
    {
        // The flag is set before the event, so from here on the snake stops moving and ignores
        // triggers and pickups until respawn clears it.
        this.m_IsDie = true;
        SnakeDieListeners(this);
    }



    public void RemoveBall(int i_Index, string i_Obstacle, bool i_IsDamage)
    {
        // An index out of range, including any index on an empty snake, is ignored.
        if (i_Index < 0 || i_Index >= this.m_SnakeBalls.Count)
        {
            return;
        }

        // Unity destroys the ball object later in the frame, but it leaves the list at once, so
        // BallCount drops immediately.
        Destroy(this.m_SnakeBalls[i_Index].gameObject);
        this.m_SnakeBalls.RemoveAt(i_Index);
        this.ballCountUpdated();

        // Only a damaging removal can kill, and only once: respawn passes false while emptying the
        // snake, and m_IsDie blocks a second die call.
        if (i_IsDamage && this.m_SnakeBalls.Count == 0 && !this.m_IsDie)
        {
            this.die(i_Obstacle);
        }
    }

    /// <summary>
    /// What a ball of this snake enters: only its first ball hits bricks, other snakes and the finish.
    /// </summary>
    public void BallTriggerEnter(SnakeBall i_SnakeBall, Collider i_Collider)
    {
        // Triggers are also dropped while the game is not running or the snake is dead.
        if (!i_SnakeBall.IsFirstBall || !this.IsRun)
        {
            return;
        }

        // The checks run in a fixed order: if a collider carries more than one of these
        // components, a brick wins over a snake ball, and a snake ball wins over the finish.
        EnemyBox l_EnemyBox = i_Collider.GetComponent<EnemyBox>();
        SnakeBall l_OtherBall = i_Collider.GetComponent<SnakeBall>();

        if (l_EnemyBox != null)
        {
            // A brick of the snake's own colour is passed through. A brick of another colour costs
            // the tail ball: a 5-ball snake loses index 4, and a 1-ball snake loses its head and
            // dies with the obstacle "brick".
            if (l_EnemyBox.ColorIndex != this.m_ColorIndex)
            {
                // Hit is raised before the removal, so i_SnakeBall is still in the list even when
                // it is the only ball.
                i_SnakeBall.Hit(i_Collider);
                this.RemoveBall(this.BallCount - 1, "brick", true);
            }
        }
        else if (l_OtherBall != null && l_OtherBall.Snake != null && l_OtherBall.Snake != this)
        {
            // The damage event fires before the other snake loses its tail ball, so listeners see
            // both snakes unchanged; the snake whose head touched is passed as the winner.
            SnakeDamageSnakeListeners(this, l_OtherBall.Snake);
            l_OtherBall.Snake.RemoveBall(l_OtherBall.Snake.BallCount - 1, "snakeEat", true);
        }
        else if (i_Collider.GetComponent<Finish>() != null && !this.m_IsFinish)
        {
            // m_IsFinish limits finish to one call per level; levelStartCallback and respawn clear
            // it.
            this.m_IsFinish = true;
            this.finish();
        }
    }



    /// <summary>
    /// Back to a new snake where it stands: its colour, movement and start balls, in the place table again.
    /// </summary>
    protected void respawn()
    {
        // The boost is stopped first so it cannot later overwrite the reset of m_Boost below.
        if (this.m_BoostCoroutine != null)
        {
            StopCoroutine(this.m_BoostCoroutine);
            this.m_BoostCoroutine = null;
        }

        // Balls are removed tail first with i_IsDamage false, so emptying the snake never counts
        // as a death.
        while (this.BallCount > 0)
        {
            this.RemoveBall(this.BallCount - 1, string.Empty, false);
        }

        this.m_Boost = 1f;
        this.m_IsDie = false;
        this.m_IsFinish = false;
        // The event subscriptions are not made again here; that happens only once, in start.
        this.spawn();
    }

    private void spawn()
    {
        // The colour index is chosen before any ball exists, because each ball's Init reads it.
        this.m_ColorIndex = this.TypeSnake == SnakeType.Player ? GameConfiguration.Instance.Color.GetPlayerColor() : GameConfiguration.Instance.Color.GetNewSnakeColorIndex();
        // Line selects MovementLine, and every other movement type falls back to MovementDamping.
        this.m_Movement = GameConfiguration.Instance.Snake.Movement.Type == MovementBase.MovementType.Line ? (MovementBase)new MovementLine(this) : new MovementDamping(this);

        // A StartBallCount of 0 or less spawns a snake with no balls.
        for (int i = 0; i < GameConfiguration.Instance.Snake.StartBallCount; i++)
        {
            this.addBall();
        }

        SnakeSpawnListeners(this);
    }

    private void addBall()
    {
        SnakeBall l_Ball = Instantiate(this.BallPrefab, this.transform.parent).GetComponent<SnakeBall>();
        // The first ball sits on the snake and each later ball goes BallDistance behind the
        // current tail at lower z; with the head at z 10 and a distance of 0.5, the next two balls
        // go to 9.5 and 9.0.
        l_Ball.transform.position = this.BallCount == 0 ? this.transform.position : this.m_SnakeBalls[this.BallCount - 1].transform.position - Vector3.forward * GameConfiguration.Instance.Snake.BallDistance;
        l_Ball.Init(this);
        this.m_SnakeBalls.Add(l_Ball);
        this.ballCountUpdated();
    }

    private IEnumerator boostCoroutine()
    {
        // Full boost holds for TimeBoost seconds and then eases linearly back to 1 over
        // TimeBoostOff; with Boost 2 and TimeBoostOff 0.5, the factor is Lerp(2, 1, 0.5) = 1.5
        // after 0.25 s.
        this.m_Boost = GameConfiguration.Instance.SpeedArrow.Boost;
        BoostActivatedListeners(this);

        yield return new WaitForSeconds(GameConfiguration.Instance.SpeedArrow.TimeBoost);

        BoostStopListeners(this);
        float l_TimeNow = 0;
        float l_Time = GameConfiguration.Instance.SpeedArrow.TimeBoostOff;

        // If TimeBoostOff is 0 or less, the loop is skipped and the factor drops straight to 1.
        while (l_TimeNow < l_Time)
        {
            l_TimeNow += Time.deltaTime;
            this.m_Boost = Mathf.Lerp(GameConfiguration.Instance.SpeedArrow.Boost, 1f, l_TimeNow / l_Time);
            yield return null;
        }

        // This sets the exact end value and clears the handle, so the next arrow finds no
        // coroutine to stop.
        this.m_Boost = 1f;
        this.m_BoostCoroutine = null;
    }



    private void ballPickupCallback(BallCollectable i_BallCollectable, Collider i_Collider)
    {
        SnakeBall l_SnakeBall = i_Collider.GetComponent<SnakeBall>();
        // Every snake hears every pickup, but only the snake that owns the touching ball takes it,
        // so one pickup event adds at most one ball.
        if (l_SnakeBall != null && l_SnakeBall.Snake == this && this.IsRun)
        {
            this.addBall();
            i_BallCollectable.PickupFinish();
        }
    }

    private void speedActivateCallback(SpeedArrow i_SpeedArrow, Collider i_Collider)
    {
        SnakeBall l_SnakeBall = i_Collider.GetComponent<SnakeBall>();
        // Unlike a pickup, an arrow acts only when the snake's head ball touches it.
        if (l_SnakeBall != null && l_SnakeBall.Snake == this && l_SnakeBall.IsFirstBall && this.IsRun)
        {
            // A running boost is stopped and a new one started, so a second arrow restarts the
            // full boost instead of stacking on it.
            if (this.m_BoostCoroutine != null)
            {
                StopCoroutine(this.m_BoostCoroutine);
            }

            this.m_BoostCoroutine = this.boostCoroutine();
            StartCoroutine(this.m_BoostCoroutine);
        }
    }
}
