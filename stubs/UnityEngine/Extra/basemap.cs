// Stand-in of UnityEngine: members the game calls.
namespace UnityEngine
{
    public partial struct Vector2
    {
        public float SqrMagnitude() { return x * x + y * y; }
    }
}
