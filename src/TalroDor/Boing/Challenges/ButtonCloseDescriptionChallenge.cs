/*
 * On click, hides the description panel held by the Challenge singleton.
 */
using UnityEngine;

namespace TalroDor.Boing.Challenges
{
    public class ButtonCloseDescriptionChallenge : MonoBehaviour
    {
        public void OnClicked()
        {
            Challenge.instance.descriptionChallenge.Hide();
        }
    }
}
