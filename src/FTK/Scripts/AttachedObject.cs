/*
 * Links a scene object to a mini hex and prepares it for highlighting. AttachTo stores the hex,
 * snapshots each material's colour when m_HighLightPOI is set, and moves the colliders to the
 * "MMland" layer when m_BlockRayCast is set. SetHighlight later swaps the colours to the shared
 * highlight colour and restores the snapshot.
 */
using UnityEngine ;
using System.Collections.Generic ;

public class AttachedObject : MonoBehaviour
{
    public bool m_HighLightPOI ;
    public bool m_BlockRayCast ;
    public Collider[] m_Colliders;
    public Renderer m_Renderer ;

    [System.NonSerialized]
    public MiniHexInfo m_MiniHexInfo ;

    Dictionary<Material, Color> m_SetPathHighlightColor ;

    public void AttachTo (MiniHexInfo _m)
    {
        m_MiniHexInfo = _m ;
        if (m_HighLightPOI == true && m_Renderer)
        {
            m_SetPathHighlightColor = new Dictionary<Material, Color> () ;
            foreach (Material mat in m_Renderer.materials)
                m_SetPathHighlightColor [mat] = mat.color ;
        }

        if (m_BlockRayCast == true && m_Colliders != null)
        {
            foreach (Collider col in m_Colliders)
                (col.gameObject).layer = LayerMask.NameToLayer ("MMland") ;
        }
    }

    public void SetHighlight (bool _b)
    {
        if (_b == true)
        {
            foreach (Material mat in m_Renderer.materials)
                mat.color = VisualParams.Instance.m_HarazuelHighLightColor ;
        }
        else
        {
            // Restores the colours saved by AttachTo, so AttachTo must have run with
            // m_HighLightPOI set first.
            foreach (Material mat in m_Renderer.materials)
                mat.color = m_SetPathHighlightColor [mat] ;
        }
    }
}
