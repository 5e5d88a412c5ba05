/*
 * Holds the game's shared tuning and runtime data in one ScriptableObject asset, reached from
 * anywhere through the lazily loaded Instance. The first access loads the asset and runs init
 * once, which prepares the nested data objects and then calls InitNewGame. InitNewGame can be
 * called again later to reshuffle per-game indexes and start a fresh level. GridData maps between
 * column indexes and x positions.
 */
using UnityEngine;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "GameConfiguration", menuName = "data/GameConfiguration", order = 1)]
public class GameConfiguration : ScriptableObject
{
    public SnakeData Snake;
    public ColorData Color;
    public GridData Grid;
    public int TargetFrameRate = 60;
    public LevelEnemyData LevelEnemy;
    public _Game.LevelData LevelData;
    public NamesData Names;
    public SpeedArrowData SpeedArrow;
    public AudioData AudioData;
    public PlaceData PlaceData;
    public RateUsData RateUsData;
    public GameOverCanvasData GameOverCanvasData;
    public GameMenuCanvasData GameMenuCanvasData;
    public CoinData Coin;
    public NewLevelData NewLevelData;
    public CameraData CameraData;
    public CurveData CurveData;
    public FadeData FadeData;
    public WallCubeData WallCubeData;
    public MusicData MusicData;
    public AdsSettingsData AdsSettingsData;
    public bool GodMod;
    public PlaceTableData PlaceTableData;

    private static GameConfiguration s_Instance;

    public static GameConfiguration Instance
    {
        get
        {
            if (s_Instance == null)
            {
                // Resources.Load needs an asset named exactly "GameConfiguration" under a
                // Resources folder; init runs only on this first load.
                s_Instance = Resources.Load<GameConfiguration>("GameConfiguration");
                s_Instance.init();
            }

            return s_Instance;
        }
    }

    private void init()
    {
        // The place table is created before InitNewGame runs, because InitNewGame calls
        // PlaceTableData.InitNewGame.
        PlaceTableData = new PlaceTableData();

        RateUsData.Init();
        Color.Init();
        AdsSettingsData.Init();
        GameMenuCanvasData = new GameMenuCanvasData();
        InitNewGame();
    }

    public void InitNewGame()
    {
        Color.InitNewIndexes();
        Names.InitNewIndexes();
        PlaceTableData.InitNewGame();
        LevelData.InitNewGame(false);
        LevelEnemy.InitNewLevel();
    }

    [System.Serializable]
    public class GridData
    {
        public Vector2 CellSize;
        public int RowCellCount;
        public float GetPosX(int i_Id)
        {
            // Column index to centre x. With CellSize.x 2 and RowCellCount 5 the offset is (10 -
            // 2) * 0.5 = 4, so index 0 gives -4 and index 4 gives 4.
            return i_Id * CellSize.x - (RowCellCount * 2 - CellSize.x) * 0.5f;
        }

        public float GetPosX(int i_Id, float i_Width)
        {
            // Same centre plus a random shift that keeps an object of width i_Width inside its
            // cell; with cell 2 and width 1 the shift is between -0.5 and 0.5.
            return
                i_Id * CellSize.x - (RowCellCount * 2 - CellSize.x) * 0.5f + Random.Range(-CellSize.x * 0.5f + i_Width * 0.5f,
                    CellSize.x * 0.5f - i_Width * 0.5f);
        }

        public int GetIndexX(float i_PosX)
        {
            // Inverse of GetPosX, rounded to the nearest column: with the numbers above, x 4 gives
            // (4 + 4) / 2 = 4.
            return Mathf.RoundToInt((i_PosX + (RowCellCount * 2 - CellSize.x) * 0.5f) / CellSize.x);
        }
    }

    [System.Serializable]
    public class SpeedArrowData
    {
        public float TimeBoost;
        public float Boost;
        public float TimeBoostOff;
    }
}
