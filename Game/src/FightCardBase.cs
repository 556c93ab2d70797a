/// <summary>
/// An empty MonoBehaviour component that declares no members of its own.
/// </summary>
public class FightCardBase : UnityEngine.MonoBehaviour
{
}
