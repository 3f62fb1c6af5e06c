using System;

/// <summary>
/// A Facebook friend shown in the invite and challenge lists.
/// </summary>
[Serializable]
public class Friend
{
    public string Id;
    public string Name;
}
