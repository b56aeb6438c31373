// Stand-in of the Unity engine: the core object types, declared partial so that each area of the
// stand-in adds its members in its own file. Not Unity's code.
namespace UnityEngine
{
    public partial class Object { }
    public partial class Component : Object { }
    public partial class Behaviour : Component { }
    public partial class MonoBehaviour : Behaviour { }
    public partial class ScriptableObject : Object { }
    public sealed partial class GameObject : Object { }
    public partial class Transform : Component { }
    public sealed partial class RectTransform : Transform { }
    public partial struct Vector2 { }
    public partial struct Vector3 { }
    public partial struct Vector4 { }
    public partial struct Quaternion { }
    public partial struct Color { }
    public partial struct Color32 { }
    public partial struct Rect { }
    public partial struct Bounds { }
}
