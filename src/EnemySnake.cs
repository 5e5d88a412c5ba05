/*
 * An AI snake that dodges boxes sideways and varies its forward speed relative to the player. Each
 * EnemyBox entering its trigger is added to m_Enemies, and the first one starts the AI. A box
 * leaving the trigger removes its whole row and schedules a new lane choice after a speed-based
 * delay. moveToSafePlace picks a random grid column free of other-colored boxes in the lowest-z
 * row and tweens there with DOTween. Forward speed is lerped through m_Player01Speed and
 * setKofCoroutine. On level finish the snake sheds its balls and destroys its parent; on restart
 * it destroys the parent at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using _Game;



public class EnemySnake : Snake
{
    /// <summary>
    /// Sideways speed in units per second; each lane-change tween lasts the x distance divided by
    /// this.
    /// </summary>
    public float VelocityX;

    private List<EnemyBox> m_Enemies;
    /// <summary>
    /// Sentinel until start() sets the current grid column from the x position.
    /// </summary>
    private int m_IndexPosNow = -99;
    /// <summary>
    /// Killed before a new move starts so two tweens never drive x together, and cleared in
    /// moveComplete.
    /// </summary>
    private Tweener m_MoveTween;

    private Player01SpeedData m_Player01Speed;
    /// <summary>
    /// Handle to the running speed lerp, stopped before another starts so only one writes Kof at a
    /// time.
    /// </summary>
    private IEnumerator m_SetKofCoroutine;



    public override Snake.SnakeType TypeSnake { get { return Snake.SnakeType.Enemy; } }



    protected override void start()
    {
        this.m_Player01Speed = new Player01SpeedData();
        // Sets the lead at which update stops boosting. 999 keeps the boost on almost
        // indefinitely, while -1.5 ends it once the enemy is less than 1.5 units behind the player
        // or ahead.
        this.m_Player01Speed.SpeedBoostWork = GameConfiguration.Instance.LevelData.DifficultData.EnemySnake.ChanceToWin.Value ? 999f : -1.5f;
        base.start();

        this.m_Enemies = new List<EnemyBox>();

        this.Name = GameConfiguration.Instance.Names.GetNewName();
        this.VelocityZ.Kof = GameConfiguration.Instance.LevelData.DifficultData.EnemySnake.VelocityZKof;
        this.m_IndexPosNow = GameConfiguration.Instance.Grid.GetIndexX(this.transform.position.x);

        StartCoroutine(this.setRandomKofCoroutine());
        GameConfiguration.Instance.LevelData.LevelFinishListeners += this.levelFinishCallback;
        MKGameDataManager.Instance.GameRestartListeners += this.gameRestartCallback;
    }

    protected override void onDestroy()
    {
        base.onDestroy();

        // Kills the lane tween and any other tweens on the transform so nothing animates or calls
        // moveComplete after destruction.
        if (this.m_MoveTween != null)
        {
            this.m_MoveTween.Kill();
        }

        this.gameObject.transform.DOKill();

        // Unsubscribes from the singleton events so they no longer call into this destroyed snake.
        GameConfiguration.Instance.LevelData.LevelFinishListeners -= this.levelFinishCallback;
        MKGameDataManager.Instance.GameRestartListeners -= this.gameRestartCallback;
    }

    protected override void update()
    {
        base.update();

        // Runs only while working and after placeUpdatedCallback has left normal speed. The
        // coefficient is multiplied by the player's, so the enemy follows the player's current
        // pace.
        if (this.m_Player01Speed.IsWork && this.m_Player01Speed.IsNormalSpeed == false)
        {
            this.VelocityZ.Kof = PlayerSnake.PlayerVelocityKof * this.m_Player01Speed.Kof;

            // TryWin marks the boosting phase. Example with SpeedBoostWork -1.5: enemy z 10 and
            // player z 11 give -1 > -1.5, so the enemy eases back to the difficulty coefficient.
            if (this.m_Player01Speed.TryWin == true)
            {
                // player overtake the enemy
                if (this.transform.position.z - PlayerSnake.PlayerPosition.z > this.m_Player01Speed.SpeedBoostWork)
                {
                    this.m_Player01Speed.TryWin = false;
                    if (this.m_SetKofCoroutine != null)
                    {
                        StopCoroutine(this.m_SetKofCoroutine);
                    }
                    this.m_SetKofCoroutine = this.setKofCoroutine(GameConfiguration.Instance.LevelEnemy.PlayerFirst.TimeDelay.Value, GameConfiguration.Instance.LevelEnemy.PlayerFirst.TimeToSpeed.Value, GameConfiguration.Instance.LevelData.DifficultData.EnemySnake.VelocityZKof);
                    StartCoroutine(this.m_SetKofCoroutine);
                }
                //player far from enemy, boost speed of enemy
            }
            else if (this.transform.position.z - PlayerSnake.PlayerPosition.z < -3f)
            {
                // Reached when the enemy is more than 3 units behind, e.g. z 7 against 11 gives
                // -4. The gap between -3 and SpeedBoostWork stops the mode flipping every frame.
                this.m_Player01Speed.TryWin = true;
                if (this.m_SetKofCoroutine != null)
                {
                    StopCoroutine(this.m_SetKofCoroutine);
                }
                this.m_SetKofCoroutine = this.setKofCoroutine(GameConfiguration.Instance.LevelEnemy.PlayerFirst.TimeDelay.Value, GameConfiguration.Instance.LevelEnemy.PlayerFirst.TimeToSpeed.Value, GameConfiguration.Instance.LevelEnemy.PlayerFirst.SpeedKof.Value);
                StartCoroutine(this.m_SetKofCoroutine);
            }
        }
    }


    //  event
    void OnTriggerEnter(Collider other)
    {
        EnemyBox l_EnemyBox = other.gameObject.GetComponent<EnemyBox>();
        // m_Enemies is null until start() runs, so earlier contacts are ignored.
        if (this.m_Enemies != null && l_EnemyBox != null)
        {
            this.m_Enemies.Add(l_EnemyBox);
            
            // Only the first box starts the AI; later boxes are just recorded for the next lane
            // choice.
            if (this.m_Enemies.Count == 1)
            {
                StartCoroutine(this.startAICoroutine());
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        EnemyBox l_EnemyBox = other.gameObject.GetComponent<EnemyBox>();
        if (l_EnemyBox != null && l_EnemyBox.gameObject != null && l_EnemyBox.transform != null)
        {
            // Drops destroyed boxes first, because Unity's overloaded == null reports them as null
            // and their transforms would throw.
            this.checkNull();

            bool l_JumpEnemy = false;
            // Removes every box within 1 unit of z of the leaving one, i.e. its row; i-- revisits
            // the element that shifted down.
            for (int i = 0; i < this.m_Enemies.Count; i++)
            {
                if (Mathf.Abs(this.m_Enemies[i].transform.position.z - l_EnemyBox.transform.position.z) < 1)
                {
                    l_JumpEnemy = true;
                    this.m_Enemies.RemoveAt(i);
                    i--;
                }
            }

            // A coroutine cannot start on an inactive object. The delay is DistanceStart over
            // forward speed, e.g. 2 / (1 × 10) = 0.2 s.
            if (l_JumpEnemy && this.gameObject.activeSelf)
            {
                StartCoroutine(this.moveToSafePlaceCoroutine(GameConfiguration.Instance.LevelEnemy.MoveWhenBrickOut.DistanceStart.Value / (this.VelocityZ.Kof * GameConfiguration.Instance.LevelData.GetVelocity(PlayerSnake.PlayerPosition.z - PlayerSnake.PlayerOriginPosition.z)), GameConfiguration.Instance.LevelEnemy.MoveWhenBrickOut.IgnoreSafePlace.Value));
            }
        }
    }

    /// <summary>
    /// Player-relative speed state. IsWork turns it off after level finish or game over,
    /// IsNormalSpeed means the difficulty coefficient applies, and TryWin marks boosting.
    /// </summary>
    private class Player01SpeedData
    {
        public bool IsWork;
        public bool IsNormalSpeed;
        public float Kof;
        public float SpeedBoostWork;
        public bool TryWin;



        public Player01SpeedData()
        {
            this.IsWork = true;
            this.IsNormalSpeed = true;
            this.TryWin = true;
            this.Kof = GameConfiguration.Instance.LevelData.DifficultData.EnemySnake.VelocityZKof;
        }
    }



    private void moveToSafePlace(bool i_IgnoreSafePlace)
    {
        List<EnemyBox> l_FirstEnemiesRow = new List<EnemyBox>();
        if (this.m_Enemies.Count > 0)
        {
            this.checkNull();
            // l_MaxZEnemy ends up as the box with the lowest z, and the next pass adds every box
            // within 1 unit of it to form that row.
            EnemyBox l_MaxZEnemy = this.m_Enemies[0];
            foreach (EnemyBox l_Enemy in this.m_Enemies)
            {
                if (l_Enemy.transform.position.z < l_MaxZEnemy.transform.position.z)
                {
                    l_MaxZEnemy = l_Enemy;
                }
            }

            l_FirstEnemiesRow.Add(l_MaxZEnemy);
            foreach (EnemyBox l_Enemy in this.m_Enemies)
            {
                if (l_Enemy.gameObject.GetInstanceID() != l_MaxZEnemy.gameObject.GetInstanceID())
                {
                    if (Mathf.Abs(l_Enemy.transform.position.z - l_MaxZEnemy.transform.position.z) < 1)
                    {
                        l_FirstEnemiesRow.Add(l_Enemy);
                    }
                }
            }
        }

        // A column is blocked only by a row box of another color, so same-colored boxes don't
        // block. With no tracked boxes every column is free.
        List<int> l_FreeIndexs = new List<int>();
        for (int i = 0; i < GameConfiguration.Instance.Grid.RowCellCount; i++)
        {
            bool l_IsFreeIndex = true;
            for (int k = 0; k < l_FirstEnemiesRow.Count; k++)
            {
                if (l_FirstEnemiesRow[k].GridIndexX == i && l_FirstEnemiesRow[k].ColorIndex != this.ColorIndex)
                {
                    l_IsFreeIndex = false;
                    break;
                }
            }

            if (l_IsFreeIndex)
            {
                l_FreeIndexs.Add(i);
            }
        }

        if (this.gameObject.activeSelf && l_FreeIndexs.Count > 0)
        {
            bool l_IsMoveEnd = false;
            for (int i = 0; i < l_FreeIndexs.Count; i++)
            {
                if (l_FreeIndexs[i] == this.m_IndexPosNow)
                {
                    l_IsMoveEnd = true;
                }
            }

            // The snake stays if its column is free, unless i_IgnoreSafePlace forces a move; the
            // random pick may still return the current column.
            if (l_IsMoveEnd == false || i_IgnoreSafePlace == true)
            {
                int l_RandomIndex = l_FreeIndexs[Random.Range(0, l_FreeIndexs.Count)];
                float l_Pos = GameConfiguration.Instance.Grid.GetPosX(l_RandomIndex, 1.2f);

                if (this.m_MoveTween != null)
                    this.m_MoveTween.Kill();
                // Example: 2.4 units at VelocityX 6 takes 0.4 s, keeping sideways speed constant.
                this.m_MoveTween = this.transform.DOMoveX(l_Pos, Mathf.Abs(l_Pos - this.transform.position.x) / this.VelocityX).OnComplete(this.moveComplete);
                // Recorded when the tween starts, so a later choice treats the target as the
                // current column even mid-move.
                this.m_IndexPosNow = l_RandomIndex;
            }
        }
        //Ai enemy
        else if (this.gameObject.activeSelf)
        {
            // No free column: retry after three frames, repeating until a column frees up.
            StartCoroutine(this.startAICoroutine());
        }
    }

    private void moveComplete()
    {
        this.m_MoveTween = null;
    }

    private IEnumerator startAICoroutine()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        this.moveToSafePlace(false);
    }

    private IEnumerator moveToSafePlaceCoroutine(float i_Delay, bool i_IgnoreSafePlace)
    {
        yield return new WaitForSeconds(i_Delay);
        this.moveToSafePlace(i_IgnoreSafePlace);
    }

    private IEnumerator stopAndDestroyCoroutine()
    {
        // Disabling IsWork stops update and placeUpdatedCallback from changing speed while the
        // snake shrinks.
        this.m_Player01Speed.IsWork = false;
        float l_TimeNow = 0;

        float l_TimeNew = 0.05f;
        // Removes the last ball every 0.05 s, so 10 balls take about 0.5 s, then destroys the
        // parent.
        while (this.BallCount != 0)
        {
            while (l_TimeNow < l_TimeNew)
            {
                l_TimeNow += Time.deltaTime;
                yield return null;
            }

            l_TimeNow = 0;
            this.RemoveBall(this.BallCount - 1, string.Empty, false);
        }

        Destroy(this.transform.parent.gameObject);
    }

    private IEnumerator setKofCoroutine(float i_Delay, float i_Time, float i_Kof)
    {
        yield return new WaitForSeconds(i_Delay);

        float l_TimeNow = 0;
        // Lerps from the current Kof to i_Kof over i_Time seconds. With i_Time 0 the loop is
        // skipped and the target is applied directly.
        float l_Kof = this.m_Player01Speed.Kof;

        while (l_TimeNow < i_Time)
        {
            l_TimeNow += Time.deltaTime;

            this.m_Player01Speed.Kof = Mathf.Lerp(l_Kof, i_Kof, l_TimeNow / i_Time);
            this.VelocityZ.Kof = this.m_Player01Speed.Kof;

            yield return null;
        }

        this.VelocityZ.Kof = i_Kof;
        this.m_Player01Speed.Kof = i_Kof;
    }

    private void checkNull()
    {
        for (int i = 0; i < this.m_Enemies.Count; i++)
        {
            if (this.m_Enemies[i] == null || this.m_Enemies[i].gameObject == null || this.m_Enemies[i].transform == null)
            {
                this.m_Enemies.RemoveAt(i);
                i--;
            }
        }
    }

    private IEnumerator setRandomKofCoroutine()
    {
        // Repeats while active in the hierarchy: wait Delay, then lerp m_RandomVelocity.Kof to
        // VelocityKof over TimeUpdate. The config values are read again each cycle.
        yield return new WaitForSeconds(GameConfiguration.Instance.LevelEnemy.RandomVelocity.Delay.Value);

        float l_TimeNow = 0;
        float l_Time = GameConfiguration.Instance.LevelEnemy.RandomVelocity.TimeUpdate.Value;
        float l_Kof = this.m_RandomVelocity.Kof;
        float l_NewKof = GameConfiguration.Instance.LevelEnemy.RandomVelocity.VelocityKof.Value;

        while (l_TimeNow < l_Time)
        {
            l_TimeNow += Time.deltaTime;
            this.m_RandomVelocity.Kof = Mathf.Lerp(l_Kof, l_NewKof, l_TimeNow / l_Time);
            yield return null;
        }

        this.m_RandomVelocity.Kof = l_NewKof;

        if (this.gameObject.activeInHierarchy == true)
        {
            StartCoroutine(this.setRandomKofCoroutine());
        }
    }



    private void gameRestartCallback()
    {
        Destroy(this.transform.parent.gameObject);
    }

    protected override void gameStartCallback()
    {
        base.gameStartCallback();
    }

    protected override void gameOverCallback(bool i_IsGameWin)
    {
        this.m_Player01Speed.IsWork = false;
        base.gameOverCallback(i_IsGameWin);
    }

    private void levelFinishCallback()
    {
        this.m_Player01Speed.IsWork = false;

        // An inactive object cannot run coroutines, so it is destroyed at once instead of shedding
        // balls.
        if (this.gameObject.activeSelf == true)
        {
            if (this.m_SetKofCoroutine != null)
            {
                StopCoroutine(this.m_SetKofCoroutine);
            }
            StartCoroutine(this.stopAndDestroyCoroutine());
        }
        else
        {
            Destroy(this.transform.parent.gameObject);
        }
    }

    protected override void levelStartCallback()
    {
        base.levelStartCallback();
        // A new level restores the difficulty coefficient and cancels any pending lerp.
        if (this.m_Player01Speed.IsNormalSpeed == false)
        {
            this.m_Player01Speed.IsNormalSpeed = true;
            if (this.m_SetKofCoroutine != null)
            {
                StopCoroutine(this.m_SetKofCoroutine);
            }
            this.m_SetKofCoroutine = null;
            this.VelocityZ.Kof = GameConfiguration.Instance.LevelData.DifficultData.EnemySnake.VelocityZKof;
        }
    }

    protected override void placeUpdatedCallback(List<PlaceTableData.PlaceInfoData> i_PlaceInfos)
    {
        base.placeUpdatedCallback(i_PlaceInfos);
        // Acts only while working, with the player's place number at most PlayerPlaceIdNow, the
        // player ahead in z, and this enemy still at normal speed.
        if (this.gameObject.activeSelf && this.m_Player01Speed.IsWork && GameConfiguration.Instance.PlaceTableData.GetPlayerPlaceInfo().Place <= GameConfiguration.Instance.LevelEnemy.PlayerFirst.PlayerPlaceIdNow)
        {
            if (PlayerSnake.PlayerPosition.z > this.transform.position.z && this.m_Player01Speed.IsNormalSpeed == true)
            {
                this.m_Player01Speed.IsNormalSpeed = false;
                if (this.m_SetKofCoroutine != null)
                {
                    StopCoroutine(this.m_SetKofCoroutine);
                }
                // Beyond |SpawnNewBotDistance| - 1 (e.g. 19 for -20), the switch to SpeedKof takes
                // effect almost instantly; otherwise the configured delay and ramp apply.
                if ((PlayerSnake.PlayerPosition.z - this.transform.position.z) > Mathf.Abs(GameConfiguration.Instance.LevelEnemy.PlayerFirst.SpawnNewBotDistance) - 1)
                {
                    this.m_SetKofCoroutine = this.setKofCoroutine(0.01f, 0.01f, GameConfiguration.Instance.LevelEnemy.PlayerFirst.SpeedKof.Value);
                }
                else
                {
                    this.m_SetKofCoroutine = this.setKofCoroutine(GameConfiguration.Instance.LevelEnemy.PlayerFirst.TimeDelay.Value, GameConfiguration.Instance.LevelEnemy.PlayerFirst.TimeToSpeed.Value, GameConfiguration.Instance.LevelEnemy.PlayerFirst.SpeedKof.Value);
                }
                StartCoroutine(this.m_SetKofCoroutine);
            }
        }
    }
}
