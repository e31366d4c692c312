/*
 * Unity component that carries one cloth sound-material ID value.
 */
using UnityEngine;

public class Armor : MonoBehaviour
{
    public AkClothID m_SoundMaterial = new AkClothID();

}
