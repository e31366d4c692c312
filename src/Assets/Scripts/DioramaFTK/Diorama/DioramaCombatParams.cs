using UnityEngine;

public class DioramaCombatParams : MonoBehaviour
{
	// Distance an attacker stops short of its victim, at scale 1.
	public float m_StandardAttackDistance = 1.5f;
}
