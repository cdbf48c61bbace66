/*
 * Moves a player marker along a horizontal bar in proportion to how far the player has travelled
 * toward the race's end distance. Start waits until ListenerManager exists, then listens for scene
 * loads, which put the marker back at the left edge, and for player movement, which repositions
 * it. The bar width is this RectTransform's sizeDelta.x, read once after the wait.
 */
using System.Collections;
using System.Collections.Generic;
using TalroDor.Boing.Race;
using UnityEngine;

namespace TalroDor.Boing.Race
{
    public class ProgressionRace : MonoBehaviour
    {

        public float width;
        public RectTransform playerImage;

        public float progressionPourcent= 0;
        float lastDistZ = 0;
        private IEnumerator Start()
        {
            while (ListenerManager.instance == null)
            {
                yield return null;
            }
            // Removing before adding keeps each handler from being registered twice.
            ListenerManager.onSceneLoaded.RemoveListener(OnSceneLoaded);
            ListenerManager.onPlayerMove.RemoveListener(OnPlayerMove);

            ListenerManager.onSceneLoaded.AddListener(OnSceneLoaded);
            ListenerManager.onPlayerMove.AddListener(OnPlayerMove);

            width = GetComponent<RectTransform>().sizeDelta.x;
        }

        private void OnDestroy()
        {
            ListenerManager.onSceneLoaded.RemoveListener(OnSceneLoaded);
            ListenerManager.onPlayerMove.RemoveListener(OnPlayerMove);
        }

        void OnSceneLoaded()
        {
            lastDistZ = 0;
            progressionPourcent = 0;
            playerImage.anchoredPosition = new Vector2(width * progressionPourcent, playerImage.anchoredPosition.y);
        }

        private void OnPlayerMove(Vector3 v)
        {
            DOUpdate();
        }

        void DOUpdate()
        {

            if (GlobalVariable.isRaceMode || !GlobalVariable.isRaceMode || Debug.instance.FORCE_LEVELS)
            {
                // Example: z 150 with distZEnd 300 gives 0.5, placing the marker at half the
                // width; the ratio isn't clamped.
                progressionPourcent = Player.instance.playerSphere.position.z / GlobalVariable.distZEnd;
                playerImage.anchoredPosition = new Vector2(width * progressionPourcent, playerImage.anchoredPosition.y);

            }

        }
    }
}
