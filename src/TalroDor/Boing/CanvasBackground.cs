/*
 * Keeps a static instance and paints one color onto the scene Light, the background material, the
 * background Image and the DynamicFogManager. The color is recomputed in Start, on each
 * endless-level change and on each scene load. A challenge-camera event hides the background
 * object for the orthographic camera and shows it for any other.
 */
using System.Collections.Generic;
using UnityEngine;
using DynamicFogAndMist;
using UnityEngine.UI;
using TalroDor.Boing.Challenges;

namespace TalroDor.Boing
{
    public class CanvasBackground : MonoBehaviour
    {
        public static CanvasBackground instance;
        public Color currentColor;
        public GameObject backgroundImage;
        public List<Color> colors;
        public Material backgroundImageMaterial;

        public Image imageBackground;
        public DynamicFogManager dynamicFogManager;

        private void Awake()
        {
            instance = this;
        }

        public void Start()
        {
            ListenerManager.onClickedChallengeCameraType.AddListener(OnClickedChallengeCameraType);
            ListenerManager.onEndlessLevelChanged.AddListener(OnEndlessLevelChanged);
            OnEndlessLevelChanged(GlobalVariable.ENDLESS_LEVEL);
            ListenerManager.onSceneLoaded.AddListener(this.OnSceneLoading);
        }

        public void OnSceneLoading()
        {
            this.OnEndlessLevelChanged(GlobalVariable.ENDLESS_LEVEL);
        }

        /// <summary>
        /// Applies green through the same steps as a level change, leaving the Light unchanged.
        /// </summary>
        public void ForceColorDebug()
        {
            currentColor = Color.green;
            backgroundImageMaterial.color = currentColor;
            imageBackground.color = currentColor;
            dynamicFogManager.enabled = false;
            dynamicFogManager.color = currentColor;
            dynamicFogManager.enabled = true;
        }

        public void OnEndlessLevelChanged(int level)
        {
            // With FORCE_LEVELS off, colors[0] is always used. Otherwise levels cycle from 1: with
            // 4 colors, levels 1 and 5 give index 0 and level 6 gives index 1. The level must be
            // at least 1 for the index to be non-negative.
            if (!Debug.instance.FORCE_LEVELS)
            {
                currentColor = colors[0];
            }
            else
            {
                currentColor = colors[(level - 1) % colors.Count];
            }

            // FindObjectOfType returns a single Light, so only that one light is tinted.
            FindObjectOfType<Light>().color = currentColor;

            backgroundImageMaterial.color = currentColor;
            imageBackground.color = currentColor;
            // Disabling the fog manager, setting its color and enabling it again passes the new
            // color through the component's disable and enable cycle.
            dynamicFogManager.enabled = false;
            dynamicFogManager.color = currentColor;
            dynamicFogManager.enabled = true;
        }

        void OnClickedChallengeCameraType(CHALLENGE_CAMERA challengeCamera)
        {
            if (challengeCamera == CHALLENGE_CAMERA.CAMERA_ORTHO)
            {
                backgroundImage.SetActive(false);
            }
            else
            {
                backgroundImage.SetActive(true);
            }
        }
    }
}
