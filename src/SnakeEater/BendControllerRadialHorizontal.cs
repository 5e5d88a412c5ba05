/*
 * Pushes the inspector's bend settings into global shader properties and keywords every frame, so
 * every material reading those globals bends the same way. Start caches the property IDs and, when
 * no curve origin is assigned, uses the main camera instead. Update also runs in the editor and
 * sets the keywords and values from the cached IDs, so Start has to run before it. OnDisable
 * zeroes the origin and the Y curvature.
 */
using UnityEngine;

namespace SnakeEater
{
    [ExecuteInEditMode]
    public class BendControllerRadialHorizontal : MonoBehaviour
    {
        [SerializeField]
        private bool m_bendOn = true;
        [SerializeField]
        private Transform m_curveOrigin;
        [SerializeField]
        private Transform m_referenceDirection;
        [SerializeField]
        private float m_curvatureY;
        [SerializeField]
        private float m_curvatureX;
        [SerializeField]
        [Range(0.5f, 2.0f)]
        private float m_xScale = 1.0f;
        [SerializeField]
        [Range(0.5f, 2.0f)]
        private float m_zScale = 1.0f;
        [SerializeField]
        private float m_flatMargin;
        [SerializeField]
        private bool m_horizonWaves;
        [SerializeField]
        [Range(0, 10)]
        private float m_horizonWaveFrequency;


        /// <summary>
        /// Only x and z are ever written, so the _Scale vector always carries y = 0.
        /// </summary>
        private Vector3 m_scale = Vector3.zero;
        private int m_curveOriginId;
        private int m_referenceDirectionId;
        private int m_curvatureIdY;
        private int m_curvatureIdX;
        private int m_scaleId;
        private int m_flatMarginId;
        private int m_horizonWaveFrequencyId;

        // Use this for initialization
        void Start()
        {
            m_curveOriginId = Shader.PropertyToID("_CurveOrigin");
            m_referenceDirectionId = Shader.PropertyToID("_ReferenceDirection");
            m_curvatureIdY = Shader.PropertyToID("_CurvatureY");
            m_curvatureIdX = Shader.PropertyToID("_CurvatureX");
            m_scaleId = Shader.PropertyToID("_Scale");
            m_flatMarginId = Shader.PropertyToID("_FlatMargin");
            m_horizonWaveFrequencyId = Shader.PropertyToID("_HorizonWaveFrequency");

            // Only the origin has a fallback; the reference direction has to be assigned in the
            // inspector.
            if (m_curveOrigin == null)
            {
                SetCurveOrigin();
            }
        }

        // Update is called once per frame
        void Update()
        {
            UpdateAllShaderData();
        }

        /// <summary>
        /// Pushes the bend settings into the shader globals; the bend is on only while the curved world is on too.
        /// </summary>
        public void UpdateAllShaderData()
        {
            m_scale.x = m_xScale;
            m_scale.z = m_zScale;

            // Keywords set through Shader are global, so this switches the variant for every
            // shader that declares them.
            if (m_horizonWaves)
            {
                Shader.EnableKeyword("HORIZON_WAVES");
            }
            else
            {
                Shader.DisableKeyword("HORIZON_WAVES");
            }

            if (m_bendOn && GameConfiguration.Instance.CurveData.IsWork)
            {
                Shader.EnableKeyword("BEND_ON");
            }
            else
            {
                Shader.DisableKeyword("BEND_ON");
            }

            Shader.SetGlobalVector(m_curveOriginId, m_curveOrigin.position);
            Shader.SetGlobalVector(m_referenceDirectionId, m_referenceDirection.forward);
            // Curvature is divided by 100000 before it reaches the shader: a value of 50 arrives
            // as 0.0005.
            Shader.SetGlobalFloat(m_curvatureIdY, m_curvatureY * 0.00001f);
            Shader.SetGlobalFloat(m_curvatureIdX, m_curvatureX * 0.00001f);
            Shader.SetGlobalVector(m_scaleId, m_scale);
            Shader.SetGlobalFloat(m_flatMarginId, m_flatMargin);
            Shader.SetGlobalFloat(m_horizonWaveFrequencyId, m_horizonWaveFrequency);
        }

        /// <summary>
        /// The curve origin the shader gets this frame.
        /// </summary>
        public void SetCurvePosition(Vector3 position)
        {
            Shader.SetGlobalVector(m_curveOriginId, position);
        }

        /// <summary>
        /// Set the camera's position as the default curve origin
        /// </summary>
        private void SetCurveOrigin()
        {
            m_curveOrigin = Camera.main.transform;
        }

        /// <summary>
        /// Only the origin and the Y curvature are reset here; X curvature, scale, margin and
        /// keywords keep their last values.
        /// </summary>
        private void OnDisable()
        {
            Shader.SetGlobalVector(m_curveOriginId, Vector3.zero);
            Shader.SetGlobalFloat(m_curvatureIdY, 0f);
        }
    }
}
