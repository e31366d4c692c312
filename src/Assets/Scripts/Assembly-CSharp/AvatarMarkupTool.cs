/*
 * Holds two character event listener references set in the inspector, with no logic of its own.
 */
using UnityEngine;

public class AvatarMarkupTool : MonoBehaviour
{
    public CharacterEventListener m_Avatar;
    public CharacterEventListener m_CopyFrom;
}
