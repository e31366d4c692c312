using UnityEngine;

// While enabled (on the overworld), feeds the foliage shaders their wind settings each frame.
public class SetupAdvancedFoliageShader : MonoBehaviour
{
	public Vector4 m_WindDirection = new Vector4(1f, 0f, 0.3f, 0f);
	public float m_WindStrength = 0.5f;
	public float m_WindFrequency = 0.25f;

	void Update()
	{
		Shader.SetGlobalVector("_AfsWindDirection", m_WindDirection);
		Shader.SetGlobalFloat("_AfsWindStrength", m_WindStrength);
		Shader.SetGlobalFloat("_AfsWindPhase", Time.time * m_WindFrequency);
	}
}
