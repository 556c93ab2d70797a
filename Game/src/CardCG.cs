using UnityEngine;

/// <summary>
/// The card illustration shown full screen by CardCGNew (its MAIN part).
/// </summary>
public class CardCG : MonoBehaviour
{
}
