/*
 * Each time the particle object is about to render, this takes the scale from an assigned
 * SfxComponent and passes it to the particle material as a matrix. Nothing happens until
 * SetTransform supplies that component. Awake caches the ParticleSystemRenderer the rest of the
 * code relies on. m_isEnabled mirrors whether the DA_PARTICLE_SCALING keyword is on, so the
 * keyword is switched only when the scale changes between one and any other value.
 */
using UnityEngine;

/// <summary>
/// Unityにパーティクルの伸縮が入った時にシェーダー側で支障が出る問題。
/// OnWillRenderObject()でシェーダーにスケーリングを通知する。
/// マテリアルをGPU Instance OFFにすると動作しなくなるので注意。
/// </summary>
[ExecuteInEditMode]
public class ParticleScaling : MonoBehaviour
{
    private ProjectRpg.SfxComponent m_baseSfxComponent;
    private ParticleSystemRenderer m_particleSystemRenderer;
    /// <summary>
    /// True while DA_PARTICLE_SCALING is enabled on the material, so EnableKeyword and
    /// DisableKeyword run only on a change, not every frame.
    /// </summary>
    private bool m_isEnabled;

    public void SetTransform(ProjectRpg.SfxComponent sfxComponent)
    {
        m_baseSfxComponent = sfxComponent;
    }

    void Awake()
    {
        m_particleSystemRenderer = GetComponent<ParticleSystemRenderer>();
        if (m_particleSystemRenderer == null)
        {
            DalnoTix.LogErrorFormat(false, "ParticleSystemRenderer is not found - {0}",
                gameObject.name);
        }
    }

    void OnWillRenderObject()
    {
        // Without an assigned SfxComponent the material is left as it is.
        if (m_baseSfxComponent == null)
        {
            return;
        }
      

        Vector3 localScale = m_baseSfxComponent.LocalScale;
        Transform parentT = m_baseSfxComponent.transform;

        // With a scale of exactly one, no matrix is sent; the keyword is only switched off.
        if (localScale == Vector3.one)
        {
            if (m_isEnabled)
            {
                m_particleSystemRenderer.material.DisableKeyword("DA_PARTICLE_SCALING");
                m_isEnabled = false;
            }
        }
        else
        {
            if (!m_isEnabled)
            {
                m_particleSystemRenderer.material.EnableKeyword("DA_PARTICLE_SCALING");
                m_isEnabled = true;
            }

            Matrix4x4 scaling;
            if (m_particleSystemRenderer.renderMode == ParticleSystemRenderMode.Billboard)
            {
                Vector4 position = new Vector4(transform.position.x, transform.position.y, transform.position.z, 1.0f);
                // The particle's world position is moved into the parent's local space, so the
                // pivot below is measured from the parent's origin.
                position = parentT.worldToLocalMatrix * position;
                Vector3 pivot = Vector3.zero;
                for (int i = 0; i < 3; ++i)
                {
                    if (localScale[i] < 0.0f)
                    {
                        localScale[i] = -localScale[i];
                        // A negative component is made positive and the mirror is done by a pivot
                        // offset instead; e.g. scale.x = -2 at local x = 3 gives scale 2 and pivot
                        // -3 * 2 * 2 = -12.
                        pivot[i] = -position[i] * localScale[i] * 2.0f;
                    }
                }
                scaling = Matrix4x4.TRS(pivot, Quaternion.identity, localScale);
            }
            else
            {
                scaling = Matrix4x4.Scale(localScale);
            }

            // The matrix maps world space to parent space, scales there, then maps back, so
            // scaling happens about the parent's origin along the parent's axes.
            Matrix4x4 matrix = parentT.localToWorldMatrix * scaling * parentT.worldToLocalMatrix;


            m_particleSystemRenderer.material.SetMatrix("_BaseLocalScale", matrix);
        }
    }
}
