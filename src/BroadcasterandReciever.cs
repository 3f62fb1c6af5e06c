/*
 * Gives game scripts shorthand access to the state manager, store, event, ad and online-service
 * singletons, plus a Start that runs an overridable SubscribeToEvents hook. The three abstract
 * classes share this body and differ only in their base: a plain MonoBehaviour, UnitySingleton<T>
 * or UnitySingletonPersistent<T>. Subclasses register listeners by overriding SubscribeToEvents,
 * or override Start to subscribe elsewhere.
 */
using UnityEngine;

public abstract class BroadcasterAndReciever : MonoBehaviour
{
    /// <summary>
    /// Each property reads Instance on every access rather than caching it; the state manager comes
    /// from the scene-bound UnitySingleton, while the other four come from
    /// UnitySingletonPersistent.
    /// </summary>
    protected GameStateManager StateManager => UnitySingleton<GameStateManager>.Instance;
    protected inAppStoreController UnityIAP => UnitySingletonPersistent<inAppStoreController>.Instance;
    protected EventManager EventSys => UnitySingletonPersistent<EventManager>.Instance;
    protected TalvaZaMonetization AdSys => UnitySingletonPersistent<TalvaZaMonetization>.Instance;
    protected OnlineServicesManager OnlineServices => UnitySingletonPersistent<OnlineServicesManager>.Instance;

    /// <summary>
    /// An override of Start that doesn't call base skips this call, as PlayerKancha does so it can
    /// subscribe in OnEnable instead.
    /// </summary>
    protected virtual void Start()
    {
        SubscribeToEvents();
    }
    protected virtual void SubscribeToEvents()
    {

    }
}

public abstract class BroadcasterAndRecieverSingleton<T> : UnitySingleton<T> where T : MonoBehaviour
{
    protected GameStateManager StateManager => UnitySingleton<GameStateManager>.Instance;
    protected inAppStoreController UnityIAP => UnitySingletonPersistent<inAppStoreController>.Instance;
    protected EventManager EventSys => UnitySingletonPersistent<EventManager>.Instance;
    protected TalvaZaMonetization AdSys => UnitySingletonPersistent<TalvaZaMonetization>.Instance;
    protected OnlineServicesManager OnlineServices => UnitySingletonPersistent<OnlineServicesManager>.Instance;

    protected virtual void Start()
    {
        SubscribeToEvents();
    }
    protected virtual void SubscribeToEvents()
    {

    }
}

public abstract class BroadcasterAndRecieverSingletonPersistent<T> : UnitySingletonPersistent<T> where T : MonoBehaviour
{
    protected GameStateManager StateManager => UnitySingleton<GameStateManager>.Instance;
    protected inAppStoreController UnityIAP => UnitySingletonPersistent<inAppStoreController>.Instance;
    protected EventManager EventSys => UnitySingletonPersistent<EventManager>.Instance;
    protected TalvaZaMonetization AdSys => UnitySingletonPersistent<TalvaZaMonetization>.Instance;
    protected OnlineServicesManager OnlineServices => UnitySingletonPersistent<OnlineServicesManager>.Instance;

    protected virtual void Start()
    {
        SubscribeToEvents();

    }
    protected virtual void SubscribeToEvents()
    {

    }


}
