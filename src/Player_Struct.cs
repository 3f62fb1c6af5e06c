using System;

/// <summary>
/// A player invited or challenged: id and display name.
/// </summary>
[Serializable]
public class Player_Struct
{
    public string Id;
    public string Name;
}
