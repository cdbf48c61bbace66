/*
 * Keeps the sound switch in PlayerPrefs as 1 or 0, and exposes the most recently awoken component
 * through the static instance.
 */
using UnityEngine;

namespace TalroDor.Boing.Sounds
{
    /// <summary>
    /// The saved sound switch, on by default.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager instance;

        public bool isActivate
        {
            get { return PlayerPrefs.GetInt("SoundManager_isActivate", 1) == 1; }
            set { PlayerPrefs.SetInt("SoundManager_isActivate", value ? 1 : 0); }
        }

        void Awake()
        {
            instance = this;
        }
    }
}
