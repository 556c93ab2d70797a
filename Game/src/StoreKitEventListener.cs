/*
 * Declares a Unity MonoBehaviour component type that has no fields or methods of its own.
 */
using Prime31;
using UnityEngine;

public class StoreKitEventListener : MonoBehaviour
{
}
