/*
 * Empty component type with no fields or behaviour.
 */
using UnityEngine;
using LitJson;

public class UIArenakingCardMain : MonoBehaviour
{
}
