// Stand-in of UnityEngine: members the game calls.
namespace UnityEngine
{
    public partial class WWW
    {
        // No download ever succeeds here, so there is never a picture.
        public Texture2D texture { get { return null; } }
    }
}
