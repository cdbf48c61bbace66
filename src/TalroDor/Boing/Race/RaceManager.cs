using UnityEngine;

namespace TalroDor.Boing.Race
{
    /// <summary>
    /// Switches between endless play and the race; the game loop places the bots when a race
    /// starts.
    /// </summary>
    public class RaceManager : MonoBehaviour
    {
        public static RaceManager instance;

        public int numOfBotsToSpawn = 5;

        void Awake()
        {
            instance = this;
        }

        public void OnClickedRacedMode(bool isRaceMode)
        {
            GlobalVariable.isRaceMode = isRaceMode;
            ListenerManager.onRaceModeClicked.Invoke(isRaceMode);
        }
    }
}
