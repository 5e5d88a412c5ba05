/*
 * Holds one level's difficulty settings and turns them into random draws for level generation.
 * Row-count weights and empty-row ranges each come as a begin set and a finish set. GetBrickCount
 * and GetEmptyZone blend between the two by GameManager.ProgressNow() before drawing, so the mix
 * shifts as the run advances. Clone gives LevelData a copy whose nested EnemySnakeData and
 * BrickRowCountChance are new instances.
 */
using UnityEngine;

[System.Serializable]
public class DifficultData
{
    [System.Serializable]
    public class EnemySnakeData
    {
        public MKRangeValue Count;
        public MKChanceValue ChanceToWin;
        public float SpawnMaxToFinish;
        public float VelocityZKof;

        // Constructors
        public EnemySnakeData() { }
        public EnemySnakeData(MKRangeValue i_Count, MKChanceValue i_ChanceToWin, float i_SpawnMaxToFinish, float i_VelocityZKof)
        {
            this.Count = i_Count;
            this.ChanceToWin = i_ChanceToWin;
            this.SpawnMaxToFinish = i_SpawnMaxToFinish;
            this.VelocityZKof = i_VelocityZKof;
        }

        /// <summary>
        /// Builds a new EnemySnakeData with the float fields copied by value, so scaling
        /// VelocityZKof on the clone leaves the source untouched.
        /// </summary>
        public EnemySnakeData Clone()
        {
            return new EnemySnakeData(this.Count.Clone(), this.ChanceToWin.Clone(), this.SpawnMaxToFinish, this.VelocityZKof);
        }
    }

    /// <summary>
    /// Integer weights for drawing a row count from 1 to 5, one weight per count; they need not add
    /// up to any fixed total.
    /// </summary>
    [System.Serializable]
    public class BrickRowCountChance
    {
        public int Chance1;
        public int Chance2;
        public int Chance3;
        public int Chance4;
        public int Chance5;

        // Constructors
        public BrickRowCountChance() { }
        public BrickRowCountChance(int i_Chance1, int i_Chance2, int i_Chance3, int i_Chance4, int i_Chance5)
        {
            this.Chance1 = i_Chance1;
            this.Chance2 = i_Chance2;
            this.Chance3 = i_Chance3;
            this.Chance4 = i_Chance4;
            this.Chance5 = i_Chance5;
        }

        /// <summary>
        /// Weighted draw: rolls an integer from 0 to the weight sum inclusive, then subtracts each
        /// positive weight in order and returns the first count at which the remainder reaches zero
        /// or below. With weights 2,3,0,0,0 the roll is 0..5; rolls 0..2 give 1 and rolls 3..5 give
        /// 2.
        /// </summary>
        public int GetCountEnemyRow()
        {
            int l_count = this.Chance1 + this.Chance2 + this.Chance3 + this.Chance4 + this.Chance5;

            // Random.Range with int arguments excludes the upper bound, hence the +1 so the roll
            // can equal the sum.
            l_count = Random.Range(0, l_count + 1);

            // Zero weights are skipped entirely, so a count whose weight is 0 is never picked by
            // this chain, not even for a roll of 0.
            if (this.Chance1 > 0)
            {
                l_count -= this.Chance1;
                if (l_count <= 0)
                {
                    return 1;
                }
            }
            if (this.Chance2 > 0)
            {
                l_count -= this.Chance2;
                if (l_count <= 0)
                {
                    return 2;
                }
            }
            if (this.Chance3 > 0)
            {
                l_count -= this.Chance3;
                if (l_count <= 0)
                {
                    return 3;
                }
            }
            if (this.Chance4 > 0)
            {
                l_count -= this.Chance4;
                if (l_count <= 0)
                {
                    return 4;
                }
            }
            if (this.Chance5 > 0)
            {
                l_count -= this.Chance5;
                if (l_count <= 0)
                {
                    return 5;
                }
            }

            // Reached when no positive weight brought the remainder down, as when all weights are
            // zero; the count then falls back to 1.
            return 1;
        }

        public BrickRowCountChance Clone()
        {
            return new BrickRowCountChance(this.Chance1, this.Chance2, this.Chance3, this.Chance4, this.Chance5);
        }
    }

    public int LevelId;
    public float Distance;
    public MKRangeValue Velocity;
    public EnemySnakeData EnemySnake;
    public MKChanceValue CoinChance;
    public MKChanceValue PickupChance;
    public MKChanceValue SpeedArrowChance;
    public BrickRowCountChance BrickRowCountBegin;
    public BrickRowCountChance BrickRowCountFinish;
    public MKRangeValue RowEmptyBegin;
    public MKRangeValue RowEmptyFinish;

    // Methods
    public int GetEmptyZone()
    {
        // Blends the Min bound and the Max bound of RowEmptyBegin toward RowEmptyFinish by
        // ProgressNow, which Mathf.Lerp clamps to 0..1. It then draws a float between the blended
        // bounds and rounds it. With begin 2..4 and finish 0..2 at progress 0.5, the draw falls in
        // 1..3.
        return Mathf.RoundToInt(Random.Range(Mathf.Lerp(this.RowEmptyBegin.Min, this.RowEmptyFinish.Min, GameManager.ProgressNow()), Mathf.Lerp(this.RowEmptyBegin.Max, this.RowEmptyFinish.Max, GameManager.ProgressNow())));
    }

    public int GetBrickCount()
    {
        // Builds a throwaway weight set blended between the begin and finish weights, each rounded
        // to an int, then draws from it. With a Chance1 of 4 at begin and 0 at finish, progress
        // 0.25 gives a weight of 3.
        BrickRowCountChance l_brickRowCount = new BrickRowCountChance();

        l_brickRowCount.Chance1 = Mathf.RoundToInt(Mathf.Lerp(this.BrickRowCountBegin.Chance1, this.BrickRowCountFinish.Chance1, GameManager.ProgressNow()));
        l_brickRowCount.Chance2 = Mathf.RoundToInt(Mathf.Lerp(this.BrickRowCountBegin.Chance2, this.BrickRowCountFinish.Chance2, GameManager.ProgressNow()));
        l_brickRowCount.Chance3 = Mathf.RoundToInt(Mathf.Lerp(this.BrickRowCountBegin.Chance3, this.BrickRowCountFinish.Chance3, GameManager.ProgressNow()));
        l_brickRowCount.Chance4 = Mathf.RoundToInt(Mathf.Lerp(this.BrickRowCountBegin.Chance4, this.BrickRowCountFinish.Chance4, GameManager.ProgressNow()));
        l_brickRowCount.Chance5 = Mathf.RoundToInt(Mathf.Lerp(this.BrickRowCountBegin.Chance5, this.BrickRowCountFinish.Chance5, GameManager.ProgressNow()));

        return l_brickRowCount.GetCountEnemyRow();
    }

    /// <summary>
    /// Nested objects get their own Clone calls, so the copy does not hold the same
    /// BrickRowCountChance or EnemySnakeData instances as this one.
    /// </summary>
    public DifficultData Clone()
    {
        return new DifficultData()
        {
            LevelId = this.LevelId,
            Distance = this.Distance,
            Velocity = this.Velocity.Clone(),
            EnemySnake = this.EnemySnake.Clone(),
            CoinChance = this.CoinChance.Clone(),
            PickupChance = this.PickupChance.Clone(),
            SpeedArrowChance = this.SpeedArrowChance.Clone(),
            BrickRowCountBegin = this.BrickRowCountBegin.Clone(),
            BrickRowCountFinish = this.BrickRowCountFinish.Clone(),
            RowEmptyBegin = this.RowEmptyBegin.Clone(),
            RowEmptyFinish = this.RowEmptyFinish.Clone(),
        };
    }
}
