/*
 * Holds lighting colors and ambient intensity for an indoor diorama, and shows weather only when
 * m_ForceOutdoorLight is set.
 */
using UnityEngine;

public class DioramaIndoor : Diorama
{
    public Color m_SkyColor = default(Color);

    public Color m_FadeColor = Color.black;

    public Color m_EquatorColor = default(Color);

    public Color m_GroundColor = default(Color);

    public float m_AmbientIntensity = 0f;

    public bool m_ForceOutdoorLight = false;

    public override bool IsShowWeather()
    {
        if (m_ForceOutdoorLight)
        {
            return true;
        }
        return false;
    }
}
