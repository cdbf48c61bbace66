/*
 * Toggles SoundManager.instance.isActivate on click and shows imageNO while sound is off. Start
 * waits for both the SoundManager and ListenerManager instances, plus one more frame, before
 * showing the stored state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TalroDor.Boing.Sounds;
namespace TalroDor.Boing.Sounds
{
    public class ButtonFX : MonoBehaviour
    {
        public GameObject imageNO;
        private void OnDisable()
        {
            StopAllCoroutines();
        }

        IEnumerator Start()
        {
            // Loop ends once both instances exist.
            while (SoundManager.instance == null || ListenerManager.instance == null)
            {
                yield return null;
            }
            yield return null;
            imageNO.SetActive(!SoundManager.instance.isActivate);
        }

        public void OnClicked()
        {
            // The toggle goes through SoundManager, and the icon is then read back from the
            // manager.
            SoundManager.instance.isActivate = !SoundManager.instance.isActivate;
            imageNO.SetActive(!SoundManager.instance.isActivate);
        }
    }
}
