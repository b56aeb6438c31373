/*
 * Loads the scene named Home, replacing the scenes open now.
 */
using UnityEngine.SceneManagement;

namespace A
{
    public static class SceneTransitions
    {
        public static void LoadHomeScene()
        {
            SceneManager.LoadScene("Home");
        }
    }
}
