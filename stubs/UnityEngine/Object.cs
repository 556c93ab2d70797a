// Stand-in for the game engine's UnityEngine assembly: placeholder until the engine stand-in lands.
namespace UnityEngine
{
}
