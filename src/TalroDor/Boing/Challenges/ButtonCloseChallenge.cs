/*
 * Forwards a button click to the Challenge singleton to close the challenge screen.
 */
using UnityEngine;

namespace TalroDor.Boing.Challenges
{
    public class ButtonCloseChallenge : MonoBehaviour
    {
        public void OnClicked()
        {
            Challenge.instance.CloseChallenge();
        }
    }
}
