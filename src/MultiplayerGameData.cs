using System;

/// <summary>
/// An invitation or its answer, sent as JSON in a chat message: the room to join, the game mode,
/// Ack true for an invitation and false for a decline, the sender's id and name, and the receiver.
/// </summary>
[Serializable]
public class MultiplayerGameData
{
    public string RoomName;
    public string GameType;
    public bool Ack;
    public string sender;
    public string RecieverId;
    public string Name;
}
