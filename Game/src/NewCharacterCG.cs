using UnityEngine;

/// <summary>
/// The new-character illustration handed to CardCGNew.InitCharacter.
/// </summary>
public class NewCharacterCG : MonoBehaviour
{
}
