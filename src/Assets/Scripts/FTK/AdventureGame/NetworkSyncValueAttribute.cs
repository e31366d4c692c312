using System;

// use this to mark that class to be parsed for NetworkSyncValues
// also make sure to implement the hooks / methods
// also: do NOT implement explicit serialization methods since this will break the functionality!
//
public class NetworkSyncValue : Attribute
{
    /// <summary>
    /// Carries no data; only its presence on a class matters.
    /// </summary>
    public NetworkSyncValue() { }
}

// use this to mark fields to be serialized on FULL packet, even if they are not synchronized by NetworkSyncValues
// so in other words: if the field will NOT be checked for updates, but also has to be serialized on initial transmission, use this attribute!
//
public class FTKSerialize : Attribute
{
    public FTKSerialize() { }
}


// use this to mark field that SHOULD NOT BE synchronized by NetworkSyncValues and should NOT be deserialized on initial sychronization
//
public class ExplicitSync : Attribute
{
    /// <summary>
    /// Marker only; its presence alone keeps the field out of value sync and out of initial
    /// deserialization.
    /// </summary>
    public ExplicitSync() { }
}
