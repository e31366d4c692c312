using System;
using UnityEngine;
using GridEditor;

// Structure/Property view settings
// use PropertyPageAttribute on each occurence of your field/property to set it visible in that view
//
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public class PropertyPage : Attribute
{
    public string m_PageName;
    /// <summary>
    /// AllowMultiple lets one member carry a PropertyPage for each view it appears in.
    /// </summary>
    public PropertyPage(string _pageName)
    {
        m_PageName = _pageName;
    }
}



// for wordlift-human readable names of the character fields
//
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public class ModDisplayName : Attribute
{
    public string m_DisplayName = null;
    public string m_ToolTip = null;
    public FTK_characterModifier.ModType m_ModType = FTK_characterModifier.ModType.None;
    public bool m_Percent = false;
    public ModDisplayName(string _display, string _toolTip, FTK_characterModifier.ModType _modType, bool _percent = false)
    {
        // The #### value skips all setup: display name and tooltip stay null, ModType stays None
        // and percent stays false.
        if (_display =="####")
            return;
        // Lookup runs each time reflection builds the attribute instance, so the text is whatever
        // FTKHub.Localized returns at that moment.
        m_DisplayName = FTKHub.Localized<Google2u.TextMisc>(_display);
        m_ToolTip = FTKHub.Localized<Google2u.TextInfo>(_toolTip);
        m_ModType = _modType;
        m_Percent = _percent;
    }
    /// <summary>
    /// This overload leaves m_ToolTip null.
    /// </summary>
    public ModDisplayName(string _display, FTK_characterModifier.ModType _modType, bool _percent = false)
    {
        if (_display == "####")
            return;
        m_DisplayName = FTKHub.Localized<Google2u.TextMisc>(_display);
        m_ModType = _modType;
        m_Percent = _percent;
    }
}
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
/// use this attribute to mark enum-type fields that represent filters that reduce the result of lookup functions
/// by comparing if the enum-value is set or not
public class EnumFilter : Attribute
{
    /// <summary>
    /// The constructor leaves this null; set it through a named argument in the attribute usage.
    /// </summary>
    public string m_EnumFieldName;
    public EnumFilter()
    {
    }
}
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
/// use this attribute to mark enum-type fields that represent filters that reduce the result of lookup functions
/// by comparing if specific <EnumFieldName>'s value != <EnumFieldValue>'s value
public class EnumFilterIf : Attribute
{
    public string m_EnumFieldName;
    public string m_EnumFieldValue;
    public EnumFilterIf(string _EnumFieldName, string _EnumFieldValue)
    {
        m_EnumFieldName = _EnumFieldName;
        m_EnumFieldValue = _EnumFieldValue;
    }
}
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
/// use this attribute to mark int-type fields that represent filters that reduce the result of lookup functions
/// by comparing if the int-value > 0
public class IntValFilter : Attribute
{
    /// <summary>
    /// Left null by the constructor; set it through a named argument.
    /// </summary>
    public string m_IntFieldName;
    public IntValFilter()
    {
    }
}
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
/// use this attribute to mark object-type fields that represent filters that reduce the result of lookup functions
/// by comparing if the object is != null
public class ObjectFilter : Attribute
{
    /// <summary>
    /// Left null by the constructor; set it through a named argument.
    /// </summary>
    public string m_ObjectFieldName;
    public ObjectFilter()
    {
    }
}
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public class LookupDepend : Attribute
{
    public string m_TypeFuncName;
    /// <summary>
    /// The argument is stored as m_TypeFuncName.
    /// </summary>
    public LookupDepend(string _fieldName)
    {
        m_TypeFuncName = _fieldName;
    }
}


/// <summary>
/// Each helper below tags a member with one enum value; AllowMultiple lets a member carry several.
/// </summary>
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public class TendencyHelper : Attribute
{
    public CharacterStats.EnemyTendency m_Tendency;
    public bool m_Highest;
    public TendencyHelper(CharacterStats.EnemyTendency _tendency, bool _highest)
    {
        m_Tendency = _tendency;
        m_Highest = _highest;
    }
}

[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public class CurseHelper : Attribute
{
    public CharacterStats.CurseType m_Curse;
    public CurseHelper(CharacterStats.CurseType _curse)
    {
        m_Curse = _curse;
    }
}

[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public class StatTrackHelper : Attribute
{
    public FTK_statistic.ID m_Stat;
    public StatTrackHelper(FTK_statistic.ID _stat)
    {
        m_Stat = _stat;
    }
}

[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public class PoiTypeHelper : Attribute
{
    public MiniHexInfo.MiniHexType m_Type;
    public PoiTypeHelper(MiniHexInfo.MiniHexType _type)
    {
        m_Type = _type;
    }
}

[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public class CharacterModHelper : Attribute
{
	public string m_HelperValue;
	public CharacterModHelper(string _helperValue)
	{
		m_HelperValue = _helperValue;
	}
}
