/*
 * Declares the GeneralSharingiOSBridge class, which has no fields or methods.
 */
using AOT;
using UnityEngine;

public class GeneralSharingiOSBridge
{
}
