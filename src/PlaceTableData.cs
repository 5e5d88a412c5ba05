/*
 * Keeps a live ranking of the snakes in a race. Its constructor subscribes to snake spawn, finish
 * and die events and to the level start and finish events of GameConfiguration.Instance.LevelData,
 * so that object must exist when a table is built. Each spawn adds a row, while finish and die
 * mark rows done. sort then reassigns 0-based places and raises the static UpdatedListeners when a
 * place changed or a callback forced it. A level finish freezes sorting and keeps only the
 * player's row, reset, until the next level start turns sorting back on.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaceTableData
{
    /// <summary>
    /// One row per spawned snake. DiePlace 0 means the snake still ranks among the living, and
    /// FinishPlace counts finishing order from 1.
    /// </summary>
    public class PlaceInfoData
    {
        public Snake Snake;
        public int Place;
        public int DiePlace;
        public int FinishPlace;
        public bool IsFinished;
        /// <summary>
        /// Scratch flag used only inside sort to mark rows already given a place in the current
        /// pass.
        /// </summary>
        public bool IsPlaceCalc;

        // Constructors
        public PlaceInfoData(Snake i_Snake)
        {
            this.Snake = i_Snake;
            this.DiePlace = 0;
            this.FinishPlace = 0;
            this.IsFinished = false;
        }
    }
    public delegate void UpdatedListener(List<PlaceInfoData> i_PlaceInfos);
    public delegate void TableCompletedListener(List<PlaceInfoData> i_PlaceInfos);
    private bool m_IsActive;
    private List<PlaceInfoData> m_PlaceInfos;

    // Events
    public static event UpdatedListener UpdatedListeners = delegate { };
    /// <summary>
    /// Both static events start with an empty delegate, so raising them with no subscribers does
    /// not throw.
    /// </summary>
    public static event TableCompletedListener TableCompletedListeners = delegate { };

    // Constructors
    public PlaceTableData()
    {
        this.m_IsActive = true;
        this.m_PlaceInfos = new List<PlaceInfoData>();

        Snake.SnakeSpawnListeners += this.snakeSpawnCallback;
        Snake.SnakeFinishListeners += this.snakeFinishCallback;
        Snake.SnakeDieListeners += this.snakeDieCallback;
        GameConfiguration.Instance.LevelData.LevelFinishListeners += this.levelFinishCallback;
        GameConfiguration.Instance.LevelData.LevelStartListeners += this.levelStartCallback;
    }

    // Properties
    public List<PlaceInfoData> PlaceInfos { get { return this.m_PlaceInfos; } }
    /// <summary>
    /// True only when the table has rows and each one is marked finished, whether the snake
    /// finished or died; an empty table counts as not completed.
    /// </summary>
    public bool TableCompleted
    {
        get
        {
            if (this.m_PlaceInfos == null || this.m_PlaceInfos.Count == 0) return false;

            foreach (PlaceInfoData l_placeInfoData in this.m_PlaceInfos)
            {
                if (!l_placeInfoData.IsFinished)
                {
                    return false;
                }
            }

            return true;
        }
    }

    // Methods
    public PlaceInfoData GetPlayerPlaceInfo()
    {
        foreach (PlaceInfoData l_placeInfoData in this.m_PlaceInfos)
        {
            if (l_placeInfoData.Snake.TypeSnake == Snake.SnakeType.Player)
            {
                return l_placeInfoData;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches by the GameObject's instance ID and returns null for a snake without a row.
    /// </summary>
    public PlaceInfoData GetPlaceInfo(Snake i_Snake)
    {
        foreach (PlaceInfoData l_placeInfoData in this.m_PlaceInfos)
        {
            if (l_placeInfoData.Snake.gameObject.GetInstanceID() == i_Snake.gameObject.GetInstanceID())
            {
                return l_placeInfoData;
            }
        }

        return null;
    }

    /// <summary>
    /// Empties the table for a fresh game; rows come back as snakes spawn.
    /// </summary>
    public void InitNewGame()
    {
        this.m_PlaceInfos.Clear();
        this.m_IsActive = true;
    }

    public void Update()
    {
        // Re-ranks from the snakes' current z positions without forcing an event, so listeners
        // hear only when a place actually changes.
        this.sort(false);
    }

    // Private Methods
    private void sort(bool i_PlaceUpdated)
    {
        // A level finish clears m_IsActive, so rows keep their last places until the next level
        // start.
        if (!this.m_IsActive)
        {
            return;
        }

        foreach (PlaceInfoData l_placeInfoData in this.m_PlaceInfos)
        {
            l_placeInfoData.IsPlaceCalc = false;
        }

        PlaceInfoData l_placeInfoDataMax;
        int l_place = 0;
        bool l_isPLacesChange = false;

        // Selection sort: each pass picks the unplaced row with the lowest DiePlace, breaks ties
        // by the larger z position, and gives it the next place. Living rows (DiePlace 0)
        // therefore rank ahead of dead ones (DiePlace 1); two living snakes at z 30 and 12 get
        // places 0 and 1. FinishPlace plays no part in this ranking.
        while (true)
        {
            l_placeInfoDataMax = null;

            foreach (PlaceInfoData l_placeInfoData in this.m_PlaceInfos)
            {
                if (!l_placeInfoData.IsPlaceCalc)
                {
                    if (l_placeInfoDataMax == null)
                    {
                        l_placeInfoDataMax = l_placeInfoData;
                    }
                    else if (l_placeInfoData.DiePlace < l_placeInfoDataMax.DiePlace)
                    {
                        l_placeInfoDataMax = l_placeInfoData;
                    }
                    else if (l_placeInfoData.DiePlace == l_placeInfoDataMax.DiePlace && l_placeInfoData.Snake.transform.position.z > l_placeInfoDataMax.Snake.transform.position.z)
                    {
                        l_placeInfoDataMax = l_placeInfoData;
                    }
                }
            }

            if (l_placeInfoDataMax == null)
            {
                break;
            }

            if (l_placeInfoDataMax.Place != l_place)
            {
                l_placeInfoDataMax.Place = l_place;
                l_isPLacesChange = true;
            }
            l_placeInfoDataMax.IsPlaceCalc = true;

            l_place++;
        }

        // Listeners hear only of real changes, unless a spawn, finish, death or level start forced
        // the update.
        if (l_isPLacesChange || i_PlaceUpdated)
        {
            UpdatedListeners(this.m_PlaceInfos);
        }
    }

    /// <summary>
    /// The finish order is one more than the highest FinishPlace so far; with two snakes already at
    /// 1 and 2, the newcomer gets 3.
    /// </summary>
    private void snakeFinishCallback(Snake i_Snake)
    {
        PlaceInfoData l_placeInfoData = null;
        int l_placeFinishMax = 0;

        foreach (PlaceInfoData l_pI in this.m_PlaceInfos)
        {
            if (l_pI.Snake.gameObject.GetInstanceID() == i_Snake.gameObject.GetInstanceID())
            {
                l_pI.IsFinished = true;
                l_placeInfoData = l_pI;
            }

            if (l_pI.FinishPlace > l_placeFinishMax)
            {
                l_placeFinishMax = l_pI.FinishPlace;
            }
        }

        l_placeFinishMax++;

        if (l_placeInfoData != null)
        {
            l_placeInfoData.FinishPlace = l_placeFinishMax;
        }

        this.sort(true);

        // Completion is checked here only, not after a death, so TableCompletedListeners fires on
        // a finish that leaves no unfinished row.
        if (this.TableCompleted)
        {
            TableCompletedListeners(this.m_PlaceInfos);
        }
    }

    private void snakeDieCallback(Snake i_Snake)
    {
        PlaceInfoData l_placeInfoData = null;
        int l_placeDieMax = 0;

        foreach (PlaceInfoData l_pI in this.m_PlaceInfos)
        {
            // A snake already marked finished keeps its row untouched, so a later death does not
            // alter it.
            if (l_pI.Snake.gameObject.GetInstanceID() == i_Snake.gameObject.GetInstanceID() && l_pI.IsFinished == false)
            {
                l_pI.IsFinished = true;
                l_placeInfoData = l_pI;
            }

            if (l_pI.DiePlace > l_placeDieMax)
            {
                l_placeDieMax = l_pI.DiePlace;
            }
        }

        // Every dead snake gets DiePlace 1, which sort ranks after all rows still at 0.
        l_placeDieMax = 1;

        if (l_placeInfoData != null)
        {
            l_placeInfoData.DiePlace = l_placeDieMax;
        }

        this.sort(true);
    }

    private void snakeSpawnCallback(Snake i_Snake)
    {
        // Rows are added in spawn order; with equal DiePlace and z, the earlier row keeps the
        // better place because the tie test is strict.
        this.m_PlaceInfos.Add(new PlaceInfoData(i_Snake));
        this.sort(true);
    }

    private void levelStartCallback()
    {
        this.m_IsActive = true;
        this.sort(true);
    }

    private void levelFinishCallback()
    {
        this.m_IsActive = false;

        // Walks by index so rows can be removed in place, and i-- makes the loop revisit the slot
        // the next row shifted into. Only the player row survives, cleared of finish and death
        // data.
        for (int i=0;i< this.m_PlaceInfos.Count;i++)
        {
            if(this.m_PlaceInfos[i].Snake.TypeSnake == Snake.SnakeType.Player)
            {
                this.m_PlaceInfos[i].IsFinished = false;
                this.m_PlaceInfos[i].DiePlace = 0;
                this.m_PlaceInfos[i].FinishPlace = 0;
            }
            else
            {
                this.m_PlaceInfos.RemoveAt(i);
                i--;
            }
        }

    }
}
