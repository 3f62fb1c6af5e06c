/*
 * Declares a serializable UnityEvent whose single argument is the WindowTextPackageEvent type
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable] public class WindowTextPackageEvent : UnityEngine.Events.UnityEvent<WindowTextPackageEvent> { }
