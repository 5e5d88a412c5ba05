/*
 * Starts the level through the level data when a ball of the player's snake enters this trigger.
 * It destroys itself on game restart and removes its restart subscription in OnDestroy.
 */
using UnityEngine;

public class LevelStartTrigger : MonoBehaviour
{
    private void Start()
    {
        MKGameDataManager.Instance.GameRestartListeners += this.gameRestartCallback;
    }

    private void OnDestroy()
    {
        MKGameDataManager.Instance.GameRestartListeners -= this.gameRestartCallback;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Snake"))
        {
            var snakeBall = other.gameObject.GetComponent<SnakeBall>();
            // Only a player snake's ball starts the level; other Snake-tagged colliders are
            // ignored.
            if (snakeBall != null && snakeBall.Snake != null && snakeBall.Snake.TypeSnake == Snake.SnakeType.Player)
                GameConfiguration.Instance.LevelData.LevelStart();
        }
    }

    private void gameRestartCallback()
    {
        Destroy(this.gameObject);
    }
}
