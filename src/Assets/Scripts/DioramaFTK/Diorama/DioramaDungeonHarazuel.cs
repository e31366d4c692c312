public class DioramaDungeonHarazuel : DioramaDungeon
{
	// How far behind the next room's scroll start the camera starts when entering the back half.
	public float m_ScrollDist = 12f;
}
