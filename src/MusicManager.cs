/*
 * Plays the current level track in a normal or fast variant. It switches to fast when the player
 * is in danger, is hit, loses to another snake or boosts, and a coroutine switches back to normal
 * after a delay. playMusic is the single switching path: it keeps the playback position when only
 * the variant changes, counts and logs new song starts, and raises MusicTypeUpdatedListeners. A
 * MusicEndDetector watches the playing source for wrap-around to log song endings, and DangerData
 * tracks spawned enemy snakes to decide danger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MusicManager : MonoBehaviour
{
	/// <summary>
	/// Initialised to an empty delegate, so raising it with no subscribers does not throw.
	/// </summary>
	public static event MusicTypeUpdatedListener MusicTypeUpdatedListeners = delegate{};
    /// <summary>
    /// Seconds between danger checks in Update.
    /// </summary>
    private const float k_TimeCheckDanger = 0.5f;

    public MusicFastData MusicFast;

    private float m_TimeCheckDangerNow;
    private MusicType m_MusicType;
    private MusicData.MusicTrackData m_Track;
    private MusicEndDetector m_MusicEndDetector;

    private void Awake()
    {
        // Runs in Awake so the enemy list exists and the spawn subscription is active before
        // Update first calls IsDanger.
        this.MusicFast.Danger.Init();
    }

    private void Start()
    {
        this.m_MusicEndDetector = new MusicEndDetector();

        this.m_MusicType = MusicType.Fast;
        // m_Track is still null, so this first call passes the early return in playMusic and
        // starts playback.
        this.playMusic(MusicType.Normal);

        GameConfiguration.Instance.LevelData.LevelStartListeners += this.levelStartCallback;

        // All of these static subscriptions are removed in OnDestroy, so a destroyed manager is
        // not called back.
        Snake.SnakeDamageSnakeListeners += this.snakeDamageSnakeCallback;
        SnakeBall.SnakeBallHitListeners += this.snakeBallHitCallback;
        Snake.BoostActivatedListeners += this.boostActivatedCallback;
    }

    private void OnDestroy()
    {
        this.MusicFast.Danger.Destroy();

        GameConfiguration.Instance.LevelData.LevelStartListeners -= this.levelStartCallback;

        Snake.SnakeDamageSnakeListeners -= this.snakeDamageSnakeCallback;
        SnakeBall.SnakeBallHitListeners -= this.snakeBallHitCallback;
        Snake.BoostActivatedListeners -= this.boostActivatedCallback;
    }

    private void Update()
    {
        this.m_TimeCheckDangerNow += Time.deltaTime;
        // Checks once more than 0.5 s has built up. While danger lasts, each check restarts the
        // fast period, so fast music continues until danger has been absent for PlayTime.
        if (this.m_TimeCheckDangerNow > k_TimeCheckDanger)
        {
            this.m_TimeCheckDangerNow = 0;
            if (this.MusicFast.Danger.IsDanger())
                this.playFastMusic(this.MusicFast.PlayTime.Value);
        }

        // Reading IsSongEnd also stores the latest sampled time, so it is read once per frame to
        // catch the wrap.
        if (this.m_MusicEndDetector.IsSongEnd)
        {
			UserPropertiesTracker.Instance.AddSongEnd();
		    MKAudioManager.MusicPlayData musicPlayData = MKAudioManager.Instance.CurrectMusic;
		    if (musicPlayData != null)
		    {
		        MusicData.MusicTrackData track = GameConfiguration.Instance.MusicData.GetMusicTrack(musicPlayData.Name);
		        if (track != null)
		        {
		            AnalyticService.Instance.LogEvent("song_end",
		                new Dictionary<string, object>() {
		                    { "name", track.Normal},
		                    { "level", GameConfiguration.Instance.MusicData.GetMusicLevel(track.Normal)},
		                    { "unlock", "Default" },
		                }, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
		        }
		    }
		}
    }

    private void playMusic(MusicType i_MusicType)
    {
        // The track is fetched from the music configuration on each call, so a changed track is
        // picked up at the next switch or level start.
        var track = GameConfiguration.Instance.MusicData.GetMusicTrack();
        // Nothing to do when the same variant of the same track is already selected; with no track
        // recorded yet, the call always proceeds.
        if (i_MusicType == this.m_MusicType && this.m_Track != null && this.m_Track.Normal.Equals(track.Normal))
            return;

        this.m_MusicType = i_MusicType;

        string musicName = i_MusicType == MusicType.Normal ? track.Normal : track.Fast;

		Debug.LogError(string.Format("playMusic: {0}", musicName));

        MKAudioManager.MusicPlayData musicPlayDataNow = MKAudioManager.Instance.CurrectMusic;
        // Nothing is playing yet: start the chosen variant, count it as a song start, and return
        // before listeners are notified.
        if (musicPlayDataNow == null)
        {
            this.m_Track = track;
            MKAudioManager.Instance.PlayMusic(musicName);
            UserPropertiesTracker.Instance.AddSongStart();
            musicPlayDataNow = MKAudioManager.Instance.CurrectMusic;
            if (musicPlayDataNow != null)
            {
                this.m_MusicEndDetector.SetNewSong(musicPlayDataNow.Source);
                AnalyticService.Instance.LogEvent("song_start",
                    new Dictionary<string, object>() {
                        { "name", track.Normal},
                        { "level", GameConfiguration.Instance.MusicData.GetMusicLevel(musicName)},
                        { "unlock", "Default" },
                    }, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
            }
            return;
        } 
        else if (!musicPlayDataNow.Name.Equals(musicName))
        {
            MKAudioManager.MusicPlayData musicPlayData = MKAudioManager.Instance.GetMusic(musicName);
            if (musicPlayData != null)
            {
                // Same track, other variant: the new source takes the current source's time, so a
                // normal track at 42.3 s continues in the fast version from 42.3 s.
                if (this.m_Track != null && this.m_Track.Normal.Equals(track.Normal))
                {
                    musicPlayData.Source.time = musicPlayDataNow.Source.time;
                }
                else if (this.m_Track != null)
                {
                    // A different track after an earlier one counts as a new song start.
                    UserPropertiesTracker.Instance.AddSongStart();
                    AnalyticService.Instance.LogEvent("song_start",
                        new Dictionary<string, object>() {
                            { "name", track.Normal},
                            { "level", GameConfiguration.Instance.MusicData.GetMusicLevel(musicName)},
                            { "unlock", "Default" },
                        }, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
                }
            }
			
            MKAudioManager.Instance.PlayMusic(musicName);

            musicPlayDataNow = MKAudioManager.Instance.CurrectMusic;
            if (musicPlayDataNow != null)
            {
                // Watches the newly playing source so its first wrap is judged from its own start.
                this.m_MusicEndDetector.SetNewSong(musicPlayDataNow.Source);
            }
        }

        // When the chosen variant is already playing, nothing restarts, but m_Track is still
        // updated and listeners still receive the type.
        this.m_Track = track;

        MusicTypeUpdatedListeners(this.m_MusicType);
    }
    
    private void playFastMusic(float i_Time)
    {
        this.playMusic(MusicType.Fast);
        
        // Cancelling any pending return to normal lets the latest trigger decide. A 5 s boost at
        // t=0 followed by a hit with PlayTime 4 at t=3 returns to normal at t=7.
        this.StopAllCoroutines();
        this.StartCoroutine(this.playNormalCoroutine(i_Time));
    }

    private IEnumerator playNormalCoroutine(float i_Delay)
    {
        yield return new WaitForSeconds(i_Delay);
        this.playMusic(MusicType.Normal);
    }

    private void snakeDamageSnakeCallback(Snake i_SnakeWin, Snake i_SnakeLose)
    {
        if (i_SnakeLose.TypeSnake == Snake.SnakeType.Player)
            this.playFastMusic(this.MusicFast.PlayTime.Value);
    }

    private void snakeBallHitCallback(SnakeBall i_SnakeBall, Collider i_Collider)
    {
        if (i_SnakeBall.Snake.TypeSnake == Snake.SnakeType.Player)
            this.playFastMusic(this.MusicFast.PlayTime.Value);
    }

    private void levelStartCallback()
    {
        // Replays the current variant for the level's track; if the track is unchanged, the early
        // return in playMusic makes this a no-op.
        this.playMusic(this.m_MusicType);
    }

    private void boostActivatedCallback(Snake i_Snake)
    {
        if (i_Snake.TypeSnake == Snake.SnakeType.Player)
            this.playFastMusic(GameConfiguration.Instance.SpeedArrow.TimeBoost);
    }

    public enum MusicType
    {
        Normal = 0,
        Fast,
    }

    [System.Serializable]
    public class MusicFastData
    {
        public MKRangeValue PlayTime;
        
        public DangerData Danger;

        [System.Serializable]
        public class DangerData
        {
            /// <summary>
            /// Danger needs at least this many tracked snakes within DeltaZPosition of the player
            /// along z.
            /// </summary>
            public int EnemyCount;
            public float DeltaZPosition;

            /// <summary>
            /// Holds every non-player snake announced since the last level finish or game over;
            /// entries are removed only by those clears.
            /// </summary>
            private List<Snake> m_Snakes;

            public void Init()
            {
                this.m_Snakes = new List<Snake>();

                Snake.SnakeSpawnListeners += this.snakeSpawnCallback;
                GameConfiguration.Instance.LevelData.LevelFinishListeners += this.levelFinishCallback;
                MKGameDataManager.Instance.GameOverListeners += this.gameOverCallback;
            }

            public void Destroy()
            {
                Snake.SnakeSpawnListeners -= this.snakeSpawnCallback;
                GameConfiguration.Instance.LevelData.LevelFinishListeners -= this.levelFinishCallback;
                MKGameDataManager.Instance.GameOverListeners -= this.gameOverCallback;
            }
            
            public bool IsDanger()
            {
                int enemyCountNow = 0;
                foreach (Snake snake in this.m_Snakes)
                {
                    // Example: with the player at z 100, DeltaZPosition 10 and enemies at 95, 108
                    // and 130, the count is 2. That is danger when EnemyCount is 2 or less, and an
                    // EnemyCount of zero or less makes every check danger.
                    if (Mathf.Abs(PlayerSnake.PlayerPosition.z - snake.transform.position.z) < this.DeltaZPosition)
                        ++enemyCountNow;
                }

                return enemyCountNow >= this.EnemyCount;
            }

            private void snakeSpawnCallback(Snake i_Snake)
            {
                if (i_Snake.TypeSnake != Snake.SnakeType.Player)
                    this.m_Snakes.Add(i_Snake);
            }
            
            private void levelFinishCallback()
            {
                this.m_Snakes.Clear();
            }
            
            private void gameOverCallback(bool i_IsWin)
            {
                this.m_Snakes.Clear();
            }
        }
    }

    private class MusicEndDetector
    {
        private AudioSource m_Audio;
        private float m_OldTime;

        public bool IsSongEnd
        {
            get
            {
                if (this.m_Audio != null)
                {
                    // A jump from beyond 5 s back to under 4 s means playback restarted, for
                    // example a sample of 183.2 s followed by one of 0.1 s.
                    if (this.m_OldTime > 5.0f && this.m_Audio.time < 4)
                    {
                        this.m_OldTime = this.m_Audio.time;
                        return true;
                    }

                    this.m_OldTime = this.m_Audio.time;
                }
                return false;
            }
        }

        public void SetNewSong(AudioSource i_Audio)
        {
            // Starting at -99 means the first sample can never look like a wrap-around.
            this.m_OldTime = -99.0f;
            this.m_Audio = i_Audio;
        }
    }

    public delegate void MusicTypeUpdatedListener(MusicType i_MusicType);
}
