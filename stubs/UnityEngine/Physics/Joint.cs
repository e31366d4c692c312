// Stand-in for Unity (UnityEngine.Joint, CharacterJoint): inert, keeps what is set on it.
namespace UnityEngine
{
	public class Joint : Component
	{
		[SerializeField] bool m_EnableCollision;
		[SerializeField] bool m_EnablePreprocessing = true;

		public bool enableCollision { get { return m_EnableCollision; } set { m_EnableCollision = value; } }
		public bool enablePreprocessing { get { return m_EnablePreprocessing; } set { m_EnablePreprocessing = value; } }
	}

	public class CharacterJoint : Joint
	{
		[SerializeField] bool m_EnableProjection;

		public bool enableProjection { get { return m_EnableProjection; } set { m_EnableProjection = value; } }
	}
}
