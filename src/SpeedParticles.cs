/*
 * Intensifies a particle effect while the player's snake boosts. Start caches the original
 * emission rate and start-speed range and subscribes to Snake's static boost events. Activation
 * multiplies these by RateOverTimeKof and StartSpeedKof, and stop restores the cached values.
 * Boosts from non-player snakes are ignored.
 */
using UnityEngine;



public class SpeedParticles : MonoBehaviour
{
    public float RateOverTimeKof;
    public float StartSpeedKof;

    private float m_OriginRateOverTime;
    private float m_StartSpeedMin;
    private float m_StartSpeedMax;
    private ParticleSystem.MainModule m_MainModule;
    private ParticleSystem.EmissionModule m_EmissionModule;
    private ParticleSystem m_ParticleSystem;



    private void Start()
    {
        this.m_ParticleSystem = this.GetComponent<ParticleSystem>();

        // These module structs act as handles onto the particle system, so assigning through them
        // changes it.
        this.m_MainModule = this.m_ParticleSystem.main;
        this.m_EmissionModule = this.m_ParticleSystem.emission;
        this.m_StartSpeedMin = this.m_MainModule.startSpeed.constantMin;
        this.m_StartSpeedMax = this.m_MainModule.startSpeed.constantMax;
        this.m_OriginRateOverTime = this.m_EmissionModule.rateOverTime.constant;

        Snake.BoostActivatedListeners += this.boostActivatedCallback;
        Snake.BoostStopListeners += this.boostStopCallback;
    }

    private void OnDestroy()
    {
        // The events are static, so without unsubscribing they would keep calling this destroyed
        // component.
        Snake.BoostActivatedListeners -= this.boostActivatedCallback;
        Snake.BoostStopListeners -= this.boostStopCallback;
    }



    private void boostActivatedCallback(Snake i_Snake)
    {
        if (i_Snake.TypeSnake == Snake.SnakeType.Player)
        {
            ParticleSystem.MinMaxCurve l_Curve = this.m_EmissionModule.rateOverTime;
            // Example: an original rate of 20 with RateOverTimeKof 3 becomes 60.
            l_Curve.constant = this.m_OriginRateOverTime * this.RateOverTimeKof;
            this.m_EmissionModule.rateOverTime = l_Curve;

            l_Curve = this.m_MainModule.startSpeed;
            // Both bounds scale, so 5–10 with StartSpeedKof 2 becomes 10–20.
            l_Curve.constantMin = this.m_StartSpeedMin * this.StartSpeedKof;
            l_Curve.constantMax = this.m_StartSpeedMax * this.StartSpeedKof;
            this.m_MainModule.startSpeed = l_Curve;
        }
    }

    private void boostStopCallback(Snake i_Snake)
    {
        if (i_Snake.TypeSnake == Snake.SnakeType.Player)
        {
            ParticleSystem.MinMaxCurve l_Curve = this.m_EmissionModule.rateOverTime;
            // Restores the values cached in Start rather than dividing, so repeated boosts never
            // compound.
            l_Curve.constant = this.m_OriginRateOverTime;
            this.m_EmissionModule.rateOverTime = l_Curve;

            l_Curve = this.m_MainModule.startSpeed;
            l_Curve.constantMin = this.m_StartSpeedMin;
            l_Curve.constantMax = this.m_StartSpeedMax;
            this.m_MainModule.startSpeed = l_Curve;
        }
    }
}
