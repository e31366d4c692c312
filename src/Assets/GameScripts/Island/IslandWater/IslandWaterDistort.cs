/*
 * Animates a water surface: Start gives the MeshFilter its own copy of m_Mesh and caches its
 * arrays, then each render callback rewrites vertex heights from Perlin noise and recomputes
 * per-triangle normals.
 */
using UnityEngine;

public class IslandWaterDistort : MonoBehaviour {

    public Mesh m_Mesh;

    private float m_PerlinCursor;
    public float m_PerlinMin = 1f;
    public float m_PerlinMax = 10f;
    public float m_PerlinStep = 0.001f;

    public float m_HeightScale = 1f;

    private Vector3[] v;
    private Vector3[] n;
    private int[] tri;

    void Start () {

        MeshFilter meshFilter = GetComponent<MeshFilter>();
        // A fresh mesh keeps the edits below off the m_Mesh asset.
        meshFilter.mesh = new Mesh();

        meshFilter.mesh.vertices = m_Mesh.vertices;
        meshFilter.mesh.normals = m_Mesh.normals;
        meshFilter.mesh.triangles = m_Mesh.triangles;
        meshFilter.mesh.uv = m_Mesh.uv;

        m_PerlinCursor = m_PerlinMin;

        if( v == null )
        {
            v = meshFilter.mesh.vertices;
            n = meshFilter.mesh.normals;
            tri = meshFilter.mesh.triangles;
        }
        m_PerlinCursor = 0f;

    }

    void OnWillRenderObject () {
        
        // The cursor scales the noise coordinates, so ripple frequency rises over time; step 0.001
        // at timeScale 1 reaches 0.1 after 100 calls, and timeScale 0 freezes it.
        m_PerlinCursor += Time.timeScale * m_PerlinStep;


        MeshFilter meshFilter = GetComponent<MeshFilter>();
        
        for(int i = 0; i < v.Length; i++) 
        {
            Vector3 vertex = v[i];
            // For example, x=5 and z=3 at cursor 0.1 sample PerlinNoise(0.5, 0.3).
            vertex.y = ( Mathf.PerlinNoise(vertex.x * m_PerlinCursor, vertex.z * m_PerlinCursor) * m_HeightScale);
            v[i] = vertex;
        }
        
        meshFilter.mesh.vertices = v;

        int l = tri.Length;

        for(int i = 0; i < l; i += 3) 
        {            
            Vector3 v1 = v[ tri[i]];
            Vector3 v2 = v[ tri[i+1]];
            Vector3 v3 = v[ tri[i+2]];

            Vector3 e0 = v2 - v1;
            Vector3 e1 = v3 - v2;
            Vector3 e2 = v1 - v3;

            Vector3 faceNormal1 = Vector3.Cross(e1, e0).normalized * -1f;
            Vector3 faceNormal2 = Vector3.Cross(e2, e1).normalized * -1f;
            Vector3 faceNormal3 = Vector3.Cross(e0, e2).normalized * -1f;

            // All three cross products give the same face normal, so a shared vertex keeps the
            // normal of the last triangle listing it.
            n[ tri[i  ] ] = faceNormal1;
            n[ tri[i+1] ] = faceNormal2;
            n[ tri[i+2] ] = faceNormal3;
        }

        meshFilter.mesh.normals = n;
    }
}
