/*
 * Tracks the saved level number, builds the difficulty for it, and guards the start and finish of
 * each level. InitNewGame must run before LevelStart or LevelFinish, because it creates the status
 * object they read and picks m_DifficultCurrent from LevelDatas. An exact LevelId match is cloned,
 * a level past every entry reuses the nearest lower one, and a level between two entries gets a
 * blend of both. LevelStart and LevelFinish each act once per level through their flags.
 * LevelFinish moves to the next level and rebuilds the difficulty before raising
 * LevelFinishListeners.
 */
using System.Collections.Generic;
using UnityEngine;

namespace _Game
{
    [System.Serializable]
    public class LevelData
    {
        /// <summary>
        /// Flags that let LevelStart and LevelFinish each run once; a finish resets the start flag
        /// and a start resets the finish flag.
        /// </summary>
        private class LevelStatusData
        {
            public bool LevelStart;
            public bool LevelFinish;
        }

        /// <summary>
        /// PlayerPrefs key for the saved level; Level reads 1 when nothing is stored.
        /// </summary>
        private const string k_PlayerPrefLevel = "LevelData.Level";

        // Events
        public delegate void LevelStartListener();
        /// <summary>
        /// Both events start with an empty delegate, so raising them needs no null check.
        /// </summary>
        public event LevelStartListener LevelStartListeners = delegate { };
        public delegate void LevelFinishListener();
        public event LevelFinishListener LevelFinishListeners = delegate { };

        // Variables
        public List<DifficultData> LevelDatas;

        private DifficultData m_DifficultCurrent;
        private LevelStatusData m_LevelStatus;

        // Properties
        public int Level
        {
            get
            {
                return PlayerPrefs.GetInt(k_PlayerPrefLevel, 1);
            }
            set
            {
                PlayerPrefs.SetInt(k_PlayerPrefLevel, value);
            }
        }
        /// <summary>
        /// Reads the current difficulty, which is null until InitNewGame has run.
        /// </summary>
        public float DistanceNow { get { return m_DifficultCurrent.Distance; } }
        public DifficultData DifficultData { get { return m_DifficultCurrent; } }


        // Methods
        public float GetVelocity(float i_DistanceNow)
        {
            // Maps progress through the level's distance onto the velocity range, and Mathf.Lerp
            // clamps the ratio. With Velocity 10..20 and a distance of 200, i_DistanceNow 50 gives
            // 12.5, and anything past 200 stays at 20.
            return Mathf.Lerp(this.m_DifficultCurrent.Velocity.Min, this.m_DifficultCurrent.Velocity.Max, i_DistanceNow / this.DistanceNow);
        }

        public void LevelStart()
        {
            // Repeated calls within one level do nothing until LevelFinish or InitNewGame clears
            // the flag.
            if (this.m_LevelStatus.LevelStart == false)
            {
                Mediator.Instance.LogLevelStart(this.Level);

                this.m_LevelStatus.LevelStart = true;
                this.m_LevelStatus.LevelFinish = false;
                LevelStartListeners();
            }
        }

        public void LevelFinish()
        {
            if (this.m_LevelStatus.LevelFinish == false)
            {
                // Logs the level before it is raised, so the finished level is the one reported.
                // The place table must hold a player row here, since GetPlayerPlaceInfo returns
                // null otherwise.
                Mediator.Instance.LogLevelFinished(
                    this.Level,
                    GameConfiguration.Instance.PlaceTableData.GetPlayerPlaceInfo().Place
                    );

                // The setter saves the new level to PlayerPrefs, and UserDataManager then gets the
                // new number.
                this.Level++;

                UserDataManager.Instance.LevelUp(this.Level);

                // InitNewGame replaces m_LevelStatus, so the flags are set only after it; set
                // earlier, they would be wiped and a second LevelFinish would run again.
                InitNewGame(true);
                this.m_LevelStatus.LevelFinish = true;
                this.m_LevelStatus.LevelStart = false;
                // Raised last, once Level and the difficulty already describe the next level;
                // PlaceTableData uses it to stop ranking and keep only the player row.
                LevelFinishListeners();
            }
        }

        /// <summary>
        /// Rebuilds the status flags and the difficulty for the saved level from LevelDatas;
        /// i_IsLevelFinish also scales the enemy VelocityZKof by NewLevelData.EnemyVelocityKof.
        /// </summary>
        public void InitNewGame(bool i_IsLevelFinish)
        {
            this.m_DifficultCurrent = null;
            this.m_LevelStatus = new LevelStatusData();
            this.m_LevelStatus.LevelStart = false;
            this.m_LevelStatus.LevelFinish = false;

            int l_level = this.Level;

            foreach (DifficultData l_dif in this.LevelDatas)
            {
                // The loop has no break, so if two entries share a LevelId the last one wins.
                if (l_dif.LevelId == l_level)
                {
                    this.m_DifficultCurrent = l_dif.Clone();
                }
            }

            // With no exact match, this looks for the nearest entry below (l_levA) and the nearest
            // above (l_levB). With entries 1, 5 and 10 at level 7, A is 5 and B is 10; at level
            // 12, A is 10 and B stays null.
            if (this.m_DifficultCurrent == null)
            {
                DifficultData l_levA = null;

                foreach (DifficultData l_dif in this.LevelDatas)
                {
                    if (l_level - l_dif.LevelId > 0)
                    {
                        if (l_levA == null)
                        {
                            l_levA = l_dif;
                        }
                        else if (l_level - l_dif.LevelId < l_level - l_levA.LevelId)
                        {
                            l_levA = l_dif;
                        }
                    }
                }

                DifficultData l_levB = null;

                foreach (DifficultData l_dif in this.LevelDatas)
                {
                    if (l_dif.LevelId - l_level > 0)
                    {
                        if (l_levB == null)
                        {
                            l_levB = l_dif;
                        }
                        else if (l_dif.LevelId - l_level < l_levB.LevelId - l_level)
                        {
                            l_levB = l_dif;
                        }
                    }
                }

                // Past the highest entry, the level copies the nearest lower one unchanged.
                if (l_levB == null)
                {
                    this.m_DifficultCurrent = l_levA.Clone();
                }
                else
                {
                    this.createMiddleDifficult(l_levA, l_levB);
                }
            }

            if (i_IsLevelFinish)
            {
                // Applied to the fresh copy, so the entries in LevelDatas stay as configured. Each
                // load starts again from LevelDatas, so the factor does not build up over levels.
                this.m_DifficultCurrent.EnemySnake.VelocityZKof *= GameConfiguration.Instance.NewLevelData.EnemyVelocityKof;
            }
        }

        // Private methods
        private void createMiddleDifficult(DifficultData i_DifficultDataA, DifficultData i_DifficultDataB)
        {
            // Builds a fresh object with new nested instances, so nothing is shared with either
            // source entry; LevelId is never set here and stays 0.
            this.m_DifficultCurrent = new DifficultData();
            this.m_DifficultCurrent.Distance = 0;
            this.m_DifficultCurrent.Velocity = new MKRangeValue();
            this.m_DifficultCurrent.EnemySnake = new DifficultData.EnemySnakeData();
            this.m_DifficultCurrent.EnemySnake.ChanceToWin = new MKChanceValue();
            this.m_DifficultCurrent.EnemySnake.Count = new MKRangeValue();
            this.m_DifficultCurrent.CoinChance = new MKChanceValue();
            this.m_DifficultCurrent.PickupChance = new MKChanceValue();
            this.m_DifficultCurrent.SpeedArrowChance = new MKChanceValue();
            this.m_DifficultCurrent.BrickRowCountBegin = new DifficultData.BrickRowCountChance();
            this.m_DifficultCurrent.BrickRowCountFinish = new DifficultData.BrickRowCountChance();
            this.m_DifficultCurrent.RowEmptyBegin = new MKRangeValue();
            this.m_DifficultCurrent.RowEmptyFinish = new MKRangeValue();

            // Fraction of the way from A to B: level 7 between entries 5 and 10 gives (7 - 5) /
            // (10 - 5) = 0.4. The float cast avoids integer division, which would give 0.
            float l_progress = (float)(this.Level - i_DifficultDataA.LevelId) / (i_DifficultDataB.LevelId - i_DifficultDataA.LevelId);

            this.m_DifficultCurrent.Distance = Mathf.Lerp(i_DifficultDataA.Distance, i_DifficultDataB.Distance, l_progress);
            this.m_DifficultCurrent.Velocity.Min = Mathf.Lerp(i_DifficultDataA.Velocity.Min, i_DifficultDataB.Velocity.Min, l_progress);
            this.m_DifficultCurrent.Velocity.Max = Mathf.Lerp(i_DifficultDataA.Velocity.Max, i_DifficultDataB.Velocity.Max, l_progress);
            this.m_DifficultCurrent.EnemySnake.Count.Min = Mathf.Lerp(i_DifficultDataA.EnemySnake.Count.Min, i_DifficultDataB.EnemySnake.Count.Min, l_progress);
            this.m_DifficultCurrent.EnemySnake.Count.Max = Mathf.Lerp(i_DifficultDataA.EnemySnake.Count.Max, i_DifficultDataB.EnemySnake.Count.Max, l_progress);
            this.m_DifficultCurrent.EnemySnake.ChanceToWin.Chance = Mathf.Lerp(i_DifficultDataA.EnemySnake.ChanceToWin.Chance, i_DifficultDataB.EnemySnake.ChanceToWin.Chance, l_progress);
            this.m_DifficultCurrent.EnemySnake.SpawnMaxToFinish = Mathf.Lerp(i_DifficultDataA.EnemySnake.SpawnMaxToFinish, i_DifficultDataB.EnemySnake.SpawnMaxToFinish, l_progress);
            this.m_DifficultCurrent.EnemySnake.VelocityZKof = Mathf.Lerp(i_DifficultDataA.EnemySnake.VelocityZKof, i_DifficultDataB.EnemySnake.VelocityZKof, l_progress);
            this.m_DifficultCurrent.CoinChance.Chance = Mathf.Lerp(i_DifficultDataA.CoinChance.Chance, i_DifficultDataB.CoinChance.Chance, l_progress);
            this.m_DifficultCurrent.PickupChance.Chance = Mathf.Lerp(i_DifficultDataA.PickupChance.Chance, i_DifficultDataB.PickupChance.Chance, l_progress);
            this.m_DifficultCurrent.SpeedArrowChance.Chance = Mathf.Lerp(i_DifficultDataA.SpeedArrowChance.Chance, i_DifficultDataB.SpeedArrowChance.Chance, l_progress);
            // Brick weights are ints, so each blend is rounded: weights 3 and 6 at 0.4 give 4.2,
            // stored as 4.
            this.m_DifficultCurrent.BrickRowCountBegin.Chance1 = Mathf.RoundToInt(Mathf.Lerp(i_DifficultDataA.BrickRowCountBegin.Chance1, i_DifficultDataB.BrickRowCountBegin.Chance1, l_progress));
            this.m_DifficultCurrent.BrickRowCountBegin.Chance2 = Mathf.RoundToInt(Mathf.Lerp(i_DifficultDataA.BrickRowCountBegin.Chance2, i_DifficultDataB.BrickRowCountBegin.Chance2, l_progress));
            this.m_DifficultCurrent.BrickRowCountBegin.Chance3 = Mathf.RoundToInt(Mathf.Lerp(i_DifficultDataA.BrickRowCountBegin.Chance3, i_DifficultDataB.BrickRowCountBegin.Chance3, l_progress));
            this.m_DifficultCurrent.BrickRowCountBegin.Chance4 = Mathf.RoundToInt(Mathf.Lerp(i_DifficultDataA.BrickRowCountBegin.Chance4, i_DifficultDataB.BrickRowCountBegin.Chance4, l_progress));
            this.m_DifficultCurrent.BrickRowCountBegin.Chance5 = Mathf.RoundToInt(Mathf.Lerp(i_DifficultDataA.BrickRowCountBegin.Chance5, i_DifficultDataB.BrickRowCountBegin.Chance5, l_progress));
            this.m_DifficultCurrent.BrickRowCountFinish.Chance1 = Mathf.RoundToInt(Mathf.Lerp(i_DifficultDataA.BrickRowCountFinish.Chance1, i_DifficultDataB.BrickRowCountFinish.Chance1, l_progress));
            this.m_DifficultCurrent.BrickRowCountFinish.Chance2 = Mathf.RoundToInt(Mathf.Lerp(i_DifficultDataA.BrickRowCountFinish.Chance2, i_DifficultDataB.BrickRowCountFinish.Chance2, l_progress));
            this.m_DifficultCurrent.BrickRowCountFinish.Chance3 = Mathf.RoundToInt(Mathf.Lerp(i_DifficultDataA.BrickRowCountFinish.Chance3, i_DifficultDataB.BrickRowCountFinish.Chance3, l_progress));
            this.m_DifficultCurrent.BrickRowCountFinish.Chance4 = Mathf.RoundToInt(Mathf.Lerp(i_DifficultDataA.BrickRowCountFinish.Chance4, i_DifficultDataB.BrickRowCountFinish.Chance4, l_progress));
            this.m_DifficultCurrent.BrickRowCountFinish.Chance5 = Mathf.RoundToInt(Mathf.Lerp(i_DifficultDataA.BrickRowCountFinish.Chance5, i_DifficultDataB.BrickRowCountFinish.Chance5, l_progress));
            // The begin and finish empty-row ranges are blended separately, so GetEmptyZone can
            // still move between them within the level.
            this.m_DifficultCurrent.RowEmptyBegin.Min = Mathf.Lerp(i_DifficultDataA.RowEmptyBegin.Min, i_DifficultDataB.RowEmptyBegin.Min, l_progress);
            this.m_DifficultCurrent.RowEmptyBegin.Max = Mathf.Lerp(i_DifficultDataA.RowEmptyBegin.Max, i_DifficultDataB.RowEmptyBegin.Max, l_progress);
            this.m_DifficultCurrent.RowEmptyFinish.Min = Mathf.Lerp(i_DifficultDataA.RowEmptyFinish.Min, i_DifficultDataB.RowEmptyFinish.Min, l_progress);
            this.m_DifficultCurrent.RowEmptyFinish.Max = Mathf.Lerp(i_DifficultDataA.RowEmptyFinish.Max, i_DifficultDataB.RowEmptyFinish.Max, l_progress);

        }

    }
}
