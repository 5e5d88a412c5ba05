/*
 * Hands out snake colours and level colour schemes. Init shuffles the scheme order once and hooks
 * game over and level finish, and both of these advance to the next scheme. InitNewIndexes then
 * resets the snake colours and claims the first one for the player, so it must run before any
 * snake colour query.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ColorData
{
    public List<Color> SnakeColors;
    public List<ColorSchemeData> ColorSchemes;
    public Color CoinColor;
    public int TestColorSchemeIndex;

    private List<int> m_RandomIndexes;
    private List<int> m_SnakeUsedColors;
    private int m_EnemyColorIndex;

    private int m_ColorSchemeIndex;

    public void Init()
    {
        m_RandomIndexes = new List<int>();

        List<int> indexes = new List<int>();
        for (int i = 0; i < ColorSchemes.Count; ++i)
        {
            indexes.Add(i);
        }

        // Each pass moves a random remaining index into the shuffled list, so every order is
        // equally likely.
        while (indexes.Count > 0)
        {
            int index = Random.Range(0, indexes.Count);
            m_RandomIndexes.Add(indexes[index]);
            indexes.RemoveAt(index);
        }

        m_ColorSchemeIndex = 0;

        MKGameDataManager.Instance.GameOverListeners += gameOverCallback;
        GameConfiguration.Instance.LevelData.LevelFinishListeners += levelFinishCallback;
    }

    public void InitNewIndexes()
    {
        m_EnemyColorIndex = 0;
        m_SnakeUsedColors = new List<int>();
        GetNewSnakeColorIndex();
    }

    public int GetPlayerColor()
    {
        return m_SnakeUsedColors[0];
    }

    public int GetNewSnakeColorIndex()
    {
        // Until every colour is taken, a random untaken colour is claimed. After that, enemy
        // colours are reused in turn from index 1, skipping the player's colour at 0: with four
        // colours all used, successive calls return entries 1, 2, 3, 1.
        if (m_SnakeUsedColors.Count != SnakeColors.Count)
        {
            List<int> indexes = new List<int>();

            for (int i = 0; i < SnakeColors.Count; ++i)
            {
                bool isUsed = false;

                for (int j = 0; j < m_SnakeUsedColors.Count; ++j)
                {
                    if (m_SnakeUsedColors[j] == i)
                    {
                        isUsed = true;
                        break;
                    }
                }

                if (!isUsed)
                {
                    indexes.Add(i);
                }
            }

            int colorIndex = indexes[UnityEngine.Random.Range(0, indexes.Count)];
            m_SnakeUsedColors.Add(colorIndex);
            return colorIndex;
        }

        m_EnemyColorIndex++;
        if (m_EnemyColorIndex >= m_SnakeUsedColors.Count)
        {
            m_EnemyColorIndex = 1;
        }

        return m_SnakeUsedColors[m_EnemyColorIndex];
    }

    public int GetRandomUsedSnake()
    {
        if (m_SnakeUsedColors.Count > 0)
        {
            return m_SnakeUsedColors[Random.Range(0, m_SnakeUsedColors.Count)];
        }

        // With no colours claimed yet, any colour may be returned.
        return Random.Range(0, SnakeColors.Count);
    }

    public ColorSchemeData GetColorScheme()
    {
        // A non-negative test index overrides the shuffled order; a negative value gives normal
        // play.
        if (TestColorSchemeIndex >= 0)
        {
            return ColorSchemes[TestColorSchemeIndex % ColorSchemes.Count];
        }

        // The modulo wraps the shuffled order, so schemes repeat once every one has been shown.
        return ColorSchemes[m_RandomIndexes[m_ColorSchemeIndex % ColorSchemes.Count]];
    }

    private void gameOverCallback(bool i_IsGameWin)
    {
        m_ColorSchemeIndex++;
    }

    private void levelFinishCallback()
    {
        m_ColorSchemeIndex++;

        // Keeps only the player's colour, so enemies on the next level draw fresh ones.
        int playerColor = m_SnakeUsedColors[0];
        m_SnakeUsedColors.Clear();
        m_SnakeUsedColors.Add(playerColor);
        m_EnemyColorIndex = 0;
    }

    [System.Serializable]
    public class ColorSchemeData
    {
        public List<Color> GroundColor;
        public Color BrickColor;
        public List<Color> SideColors;
    }
}
