/*
 * Starts and stops a group of particle systems together. Unless m_multiPlayable is set, a private
 * flag makes a second Play do nothing while the systems are playing, and makes Stop do nothing
 * when they are not.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VisualFX : MonoBehaviour
{
    public ParticleSystem[] m_particles;
    public bool m_multiPlayable = false;
    /// <summary>
    /// Read and written only when m_multiPlayable is false.
    /// </summary>
    private bool m_isPlaying = false;

    public void Play()
    {
        if (!m_multiPlayable)
        {
            if (m_isPlaying)
            {
                return;
            }
            else
            {
                m_isPlaying = true;
            }
        }
        // Every array entry is started, in array order.
        for (int i = 0; i < m_particles.Length; ++i)
        {
            m_particles[i].Play();
        }
    }

    public void Stop()
    {
        if (!m_multiPlayable) {
            if (!m_isPlaying)
            {
                return;
            }
            else
            {
                m_isPlaying = false;
            }
        }
        for (int i = 0; i < m_particles.Length; ++i)
        {
            m_particles[i].Stop();
        }
    }
}
