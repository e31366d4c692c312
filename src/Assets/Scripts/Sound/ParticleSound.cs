using UnityEngine;
using System.Collections.Generic;

public class ParticleSound : MonoBehaviour
{
    public GameObject m_SoundObjPrefab;
    public AkEventID m_SoundEvent;

    private ParticleSystem m_ParticleSystem;
    private Dictionary<string, GameObject> m_SoundObjects = new Dictionary<string, GameObject>();

    private void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        ParticleSystem.Particle[] _pl = new ParticleSystem.Particle[m_ParticleSystem.particleCount];
        m_ParticleSystem.GetParticles(_pl);

        foreach (ParticleSystem.Particle p in _pl)
        {
            string key = p.randomSeed.ToString();
            if (!m_SoundObjects.ContainsKey(key))
            {
                var go = GameObject.Instantiate(m_SoundObjPrefab);
                go.transform.position = transform.position + p.position;
                go.transform.rotation = Quaternion.identity;
                m_SoundObjects[key] = go;

                AudioManager.Instance.AudioEvent(m_SoundEvent, go);
            }
        }

        List<string> dl = new List<string>();
        foreach (KeyValuePair<string, GameObject> kp in m_SoundObjects)
        {
            if (kp.Value == null)
            {
                dl.Add(kp.Key);
            }
        }

        foreach (string k in dl)
        {
            m_SoundObjects.Remove(k);
        }
    }
}
