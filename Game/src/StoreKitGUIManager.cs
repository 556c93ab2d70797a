/*
 * Declares a class deriving from MonoBehaviourGUI that adds no members of its own.
 */
using Prime31;
using UnityEngine;

public class StoreKitGUIManager : MonoBehaviourGUI
{
}
