using UnityEngine;

namespace Lorvizo.GameManager
{
    /// <summary>
    /// Base of the game's manager.
    /// </summary>
    public class GameBase : MonoBehaviour
    {
        /// <summary>
        /// Stops game time while paused and lets it run again after.
        /// </summary>
        protected static void TogglePause(bool pause)
        {
            Time.timeScale = pause ? 0f : 1f;
        }
    }
}
