/*
 * Holds a boat's particle systems, sail renderer, overworld scale and move sound name, and lets
 * callers switch all its particle emission on or off and play the move sound.
 */
using UnityEngine;

public class BoatPrefab : MonoBehaviour
{
    public UnityEngine.ParticleSystem[] m_BoatFXs;
    public UnityEngine.SkinnedMeshRenderer m_SailRenderer;
    public float m_OverworldScale = 1;
    public string m_StartMoveSound;
    private Animator animator;

    // Use this for initialization
    void Start ()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Sets emission on every listed system, then fires boatMove either way; Start must have run
    /// first so the animator is fetched.
    /// </summary>
    public void ParticleEmit(bool _b)
    {
        for (int i = 0; i < m_BoatFXs.Length; i++)
        {
            UnityEngine.ParticleSystem.EmissionModule emission = m_BoatFXs[i].emission;
            emission.enabled = _b;
        }
        animator.SetTrigger("boatMove");
    }

    public void PlayMoveSound()
    {
        AudioManager.Instance.AudioEvent(m_StartMoveSound, null);   
    }

}
