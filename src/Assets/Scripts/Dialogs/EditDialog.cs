/*
 * Adds only a public Transform field, m_DialogRoot, to the base Dialog.
 */
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

public class EditDialog : Dialog
{
	public Transform m_DialogRoot;
}
