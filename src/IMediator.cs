/// <summary>
/// Contract for the game's level flow: level restart, reward-video readiness, rating, and logging
/// of continue choices and level start, failure or finish.
/// </summary>
public interface IMediator
{
    void RestartLevel();
    bool IsRewardVideoReady();
    void LogContinueYes();
    void LogContinueNo();
    void LogLevelStart(int i_LevelId);
    void LogLevelFailed(int i_LevelId, int i_Place, float i_Progress);
    void LogLevelFinished(int i_LevelId, int i_Place);
    void RateUs(bool i_IsRateUs);
}
