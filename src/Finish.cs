/*
 * Places the finish object at the current level distance past the player's starting z. It destroys
 * itself when the game restarts and drops its restart subscription in OnDestroy.
 */
using UnityEngine;
using DG.Tweening;
public class Finish : MonoBehaviour
{
   private void Start()
   {
      this.transform.position = new Vector3(this.transform.position.x,this.transform.position.y,GameConfiguration.Instance.LevelData.DistanceNow + PlayerSnake.PlayerOriginPosition.z);

      MKGameDataManager.Instance.GameRestartListeners += this.gameRestartCallback;
   }
   private void OnDestroy()
   {
      MKGameDataManager.Instance.GameRestartListeners -= this.gameRestartCallback;
   }
   private void gameRestartCallback()
   {
      Destroy(this.gameObject);
   }
}
