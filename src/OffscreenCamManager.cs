/*
 * Scene singleton that creates OffscreenCamera instances from a prefab and caches them by name and
 * size, so repeated requests share one camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class OffscreenCamManager : MonoBehaviour
{
    public OffscreenCamera m_OffscreenCameraPrefab;

    private List<OffscreenCamera> m_Cameras;

    private Dictionary<string, OffscreenCamera> m_CameraTable;

    private static OffscreenCamManager gInstance;
    public static OffscreenCamManager Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = FindObjectOfType<OffscreenCamManager>();
            }
            return gInstance;
        }
    }

    void Awake()
    {
        m_CameraTable = new Dictionary<string, OffscreenCamera>();
    }

    public OffscreenCamera GetOSC(string _name, int _width, int _height)
    {
        // The key joins name and size, for example "Portrait,256,256"; the same name at another
        // size gets a separate camera.
        string name = _name + "," + _width + "," + _height;
        if (m_CameraTable.ContainsKey(name))
        {
            return m_CameraTable[name];
        }

        OffscreenCamera oc = Instantiate(m_OffscreenCameraPrefab);
        m_CameraTable[name] = oc;

        oc.transform.parent = transform;
        oc.transform.localRotation = Quaternion.identity;
        // Count already includes the new camera, so the first sits at x=1000 and the third at
        // x=3000, spaced apart under this object.
        oc.transform.localPosition = new Vector3(m_CameraTable.Count * 1000, 0, 0);
        oc.Init(_width, _height);

        return oc;
    }


}
