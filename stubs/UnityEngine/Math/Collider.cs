// Stand-in for Unity's UnityEngine.Collider and BoxCollider (not the real engine): the component types
// only; no physics simulation.
namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
    }
}
