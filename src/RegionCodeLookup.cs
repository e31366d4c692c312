using System.Collections.Generic;
using UnityEngine;

// The Photon cloud regions offered to the player, in display order, with their display names.
public class RegionCodeLookup : MonoBehaviour
{
    public List<CloudRegionCode> m_RegionListOrder = new List<CloudRegionCode>
    {
        CloudRegionCode.us, CloudRegionCode.usw, CloudRegionCode.cae, CloudRegionCode.sa, CloudRegionCode.eu,
        CloudRegionCode.ru, CloudRegionCode.rue, CloudRegionCode.asia, CloudRegionCode.jp, CloudRegionCode.kr,
        CloudRegionCode.@in, CloudRegionCode.au
    };

    private static readonly Dictionary<CloudRegionCode, string> gRegionNames = new Dictionary<CloudRegionCode, string>
    {
        { CloudRegionCode.us, "USA, East" },
        { CloudRegionCode.usw, "USA, West" },
        { CloudRegionCode.cae, "Canada, East" },
        { CloudRegionCode.sa, "South America" },
        { CloudRegionCode.eu, "Europe" },
        { CloudRegionCode.ru, "Russia" },
        { CloudRegionCode.rue, "Russia, East" },
        { CloudRegionCode.asia, "Asia" },
        { CloudRegionCode.jp, "Japan" },
        { CloudRegionCode.kr, "South Korea" },
        { CloudRegionCode.@in, "India" },
        { CloudRegionCode.au, "Australia" },
        { CloudRegionCode.cn, "Chinese Mainland" },
    };

    public string GetPhotonRegionString(CloudRegionCode _code)
    {
        string name;
        if (gRegionNames.TryGetValue(_code, out name))
        {
            return name;
        }
        return _code.ToString();
    }

    public int GetDisplayIndex(CloudRegionCode _code)
    {
        int index = m_RegionListOrder.IndexOf(_code);
        return index < 0 ? 0 : index;
    }
}
