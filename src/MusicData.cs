/*
 * Picks a music track for the current level and ranks tracks by the level at which each one ends.
 * Each track's LevelEnd is read from PlayerPrefs under a key built from its Normal name and falls
 * back to the serialized value. A stored value therefore wins over the Inspector setting.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MusicData
{
    [System.Serializable]
    public class MusicTrackData
    {
        private const string k_LevelEnd = "MusicTrackData.LevelEnd";

        public string Normal;
        public string Fast;
        [SerializeField]
        private int m_LevelEnd;

        // Properties
        public int LevelEnd 
        { 
            get
            {
                return PlayerPrefs.GetInt(k_LevelEnd + this.Normal, this.m_LevelEnd);
            }
            set
            {
                // The setter writes only to PlayerPrefs; m_LevelEnd stays as the default used when
                // no key is stored.
                PlayerPrefs.SetInt(k_LevelEnd + this.Normal, value);
            }
        }
    }

    public List<MusicTrackData> Tracks;

    /// <summary>
    /// Chooses the track with the smallest LevelEnd not below the current level. With LevelEnds 5,
    /// 10 and 20 at level 7 it returns the 10 track, and on a tie the earlier track stays. Past
    /// every LevelEnd it returns the last listed track, and it returns null for an empty list.
    /// </summary>
    public MusicTrackData GetMusicTrack()
    {
        MusicTrackData l_trackMax = null;

        foreach (MusicTrackData l_track in this.Tracks)
        {
            if (GameConfiguration.Instance.LevelData.Level <= l_track.LevelEnd)
            {
                if (l_trackMax == null)
                {
                    l_trackMax = l_track;
                }
                else if (l_track.LevelEnd < l_trackMax.LevelEnd)
                {
                    l_trackMax = l_track;
                }
            }
        }

        if (l_trackMax != null)
        {
            return l_trackMax;
        }

        if (this.Tracks.Count > 0)
        {
            return this.Tracks[this.Tracks.Count - 1];
        }

        return null;
    }

    public MusicTrackData GetMusicTrack(string i_Name)
    {
        foreach (MusicTrackData l_track in this.Tracks)
        {
            // Matches either the normal or the fast name and returns the first track that fits.
            if (l_track.Normal.Equals(i_Name) || l_track.Fast.Equals(i_Name))
            {
                return l_track;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a 1-based rank: one plus the number of other tracks ending earlier. Among LevelEnds
    /// 5, 10 and 20 the 10 track ranks 2, and an unknown name gives 1.
    /// </summary>
    public int GetMusicLevel(string i_Name)
    {
        MusicTrackData l_track = this.GetMusicTrack(i_Name);
        int l_level = 1;

        if(l_track != null)
        {
            foreach (MusicTrackData l_track2 in this.Tracks)
            {
                if (l_track2.Normal.Equals(i_Name) || l_track2.Fast.Equals(i_Name))
                {
                    continue;
                }

                if(l_track.LevelEnd > l_track2.LevelEnd)
                {
                    l_level++;
                }
            }
        }

        return l_level;
    }
}
