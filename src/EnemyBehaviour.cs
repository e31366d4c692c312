/*
 * Detaches an enemy's weapon from its parent and later restores it to the parent and local pose
 * cached in Start. If the weapon had no parent at Start, AttachWeapon leaves it unparented with
 * default local values.
 */
using UnityEngine;

public class EnemyBehaviour : MonoBehaviour {

    public Transform m_Weapon;

    Quaternion m_WeaponRotation;
    Vector3 m_WeaponPosition;
    Transform m_WeaponParent;

	void Start () 
    {
        if (m_Weapon.parent != null)
        {
            m_WeaponParent = m_Weapon.parent;
            m_WeaponRotation = m_Weapon.localRotation;
            m_WeaponPosition = m_Weapon.localPosition;
        }
	}
	
	void Update () 
    {
	
	}

    void DetachWeapon()
    {
        m_Weapon.parent = null;
    }

    void AttachWeapon()
    {
        m_Weapon.parent = m_WeaponParent;
        m_Weapon.localRotation = m_WeaponRotation;
        m_Weapon.localPosition = m_WeaponPosition;
    }
}
