/*
 * Attaches a language code to a button so the language screen can read it.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
	public FTKHub.LanguageCode m_LanguageCode;
}
