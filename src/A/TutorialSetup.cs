using UnityEngine;

namespace A
{
    /// <summary>
    /// The tutorial scene's music and the input it holds back until the welcome speech ends.
    /// </summary>
    public sealed class TutorialSetup : MonoBehaviour
    {
        public AudioSource Music;
        public Behaviour Input;

        public void StartMusic()
        {
            Music.Play();
        }

        public void EnableInput()
        {
            Input.enabled = true;
        }
    }
}
