/*
 * Holds an inspector-assigned portrait GameObject reference and has no behaviour of its own.
 */
using UnityEngine;

public class uiOverworldPortraits : MonoBehaviour
{
	public GameObject m_OriginalPortrait;
}
