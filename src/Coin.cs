/*
 * Spins a pickup around its local y axis. When the head ball of a snake touches it, it shows a
 * particle effect, plays a sound and returns itself to the object pool. A player snake also
 * receives coins through the coin manager, and one pickup object is spawned per coin granted.
 * OnEnable resets the spin angle, the pickup flag and the mesh colours each time a pooled instance
 * is reused.
 */
using DG.Tweening;
using UnityEngine;

public class Coin : MonoBehaviour
{
    public GameObject PickUpParticlePrefab;

    public System.Collections.Generic.List<MeshColor> MeshColors;

    public RotationAnimationData RotationAnimation;

    /// <summary>
    /// Cleared on the first valid touch, so later trigger entries before the object is pooled can't
    /// grant coins a second time.
    /// </summary>
    private bool m_IsCanPickup;
    private float m_RotationNow;

    private void OnEnable()
    {
        // Starting from the transform's current angle keeps a reused coin from snapping to a
        // different rotation.
        this.m_RotationNow = this.RotationAnimation.RotationTransfor.localRotation.eulerAngles.y;
        this.m_IsCanPickup = true;

        foreach (var meshColor in this.MeshColors)
        {
            if (meshColor != null)
                meshColor.SetColor(GameConfiguration.Instance.Color.CoinColor);
        }
    }

    private void Update()
    {
        // Velocity is in degrees per second: a velocity of 180 over a 0.5 s frame adds 90 degrees.
        this.m_RotationNow += this.RotationAnimation.Velocity * Time.deltaTime;

        this.RotationAnimation.RotationTransfor.localRotation = Quaternion.Euler(0, this.m_RotationNow, 0);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Snake") && this.m_IsCanPickup)
        {
            var snakeBall = other.GetComponent<SnakeBall>();
            // Only the first ball counts; other balls of the same snake pass through without
            // effect.
            if (snakeBall != null && snakeBall.IsFirstBall)
            {
                this.m_IsCanPickup = false;
                
                GameObject ball = MKObjectPool.Instance.GetObjectForType(this.PickUpParticlePrefab);
                ball.transform.position = this.transform.position;
                ball.SetActive(true);

                MKAudioManager.Instance.PlaySound("BallPickup", GameConfiguration.Instance.AudioData.GetVolume(this.transform.position));
                
                // Non-player snakes still consume the coin but are granted nothing.
                if (snakeBall.Snake.TypeSnake == Snake.SnakeType.Player)
                {
                    // Coins are added in one call, and the loop only spawns visuals. A count of 3
                    // spawns three pickup objects; zero or less spawns none.
                    var GrantCoin = GameConfiguration.Instance.Coin.CoinGrantCount.Value;
                    MKCoinManager.Instance.AddCoins(GrantCoin);
                    while (GrantCoin > 0)
                    {
                        --GrantCoin;
                        GameObject coin = MKObjectPool.Instance.GetObjectForType(GameConfiguration.Instance.Coin.PickupAnimation.CoinPickupPrefab, GameConfiguration.Instance.GameMenuCanvasData.CoinGui);
                        coin.transform.position = this.transform.position;
                        coin.SetActive(true);
                        coin.transform.localScale = Vector3.one;
                        coin.transform.localRotation = Quaternion.identity;
                    }
                }

                // Stops tweens on this transform before it goes back to the pool.
                this.transform.DOKill();
                MKObjectPool.Instance.PoolObject(this.gameObject);
            }
        }
    }

    [System.Serializable]
    public class RotationAnimationData
    {
        public Transform RotationTransfor;
        public float Velocity;
    }
}
