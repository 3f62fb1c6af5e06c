/*
 * Declares serializable UnityEvent subclasses, so events that carry strings, ints, sprites, player
 * data or leaderboard lists can be shown in the Unity Inspector and wired up there.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Events;

[Serializable] public class GetUserCustomDataRecievingSuccesEvent : UnityEngine.Events.UnityEvent<string> { }
[Serializable] public class GetUserCustomDatacallEvent : UnityEngine.Events.UnityEvent<string> { }
[Serializable] public class SaveUserCustomDatacallEvent : UnityEngine.Events.UnityEvent<string, string> { }
[Serializable] public class UpdateUserStatEvent : UnityEngine.Events.UnityEvent<string, int> { }
/// <summary>
/// Passes a string together with a list of PlayerData entries to each listener.
/// </summary>
[Serializable] public class LeaderboardIsReadyEvent : UnityEngine.Events.UnityEvent<string, List<PlayerData>> { }
[Serializable] public class FreindsEvent : UnityEngine.Events.UnityEvent<string[]> { }
[Serializable] public class UpdatePlayerInfo : UnityEvent<string, string> { }
[Serializable] public class SpriteEvent : UnityEvent<Sprite> { }
[Serializable] public class PlayerEvent : UnityEvent<Player_Struct> { }
[Serializable] public class DownloadSpriteEvent : UnityEvent<Player_Struct, String> { }    
    
/// <summary>
/// Singleton&lt;T&gt; declares no members, and it is a separate type from the non-generic Singleton
/// that UiEvents reads its audio flags from.
/// </summary>
public class Singleton<T>
{
}
