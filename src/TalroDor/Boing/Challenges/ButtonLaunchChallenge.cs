/*
 * Launches the challenge currently described: it clears the menu's challenge type and target
 * texts, starts the challenge at descriptionChallenge.challengeLevel, then calls RaceManager's
 * OnClickedRacedMode with false.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TalroDor.Boing.Race;
using TalroDor.Boing.Challenges;
using TalroDor.Menu;
using TalroDor.Utils;
namespace TalroDor.Boing.Challenges
{
    public class ButtonLaunchChallenge : MonoBehaviour
    {

        public void OnClicked()
        {
            CanvasMenuManager.instance.challengeType.SetText(string.Empty);
            CanvasMenuManager.instance.challengeTarget.SetText(string.Empty);

            Challenge.instance.LaunchChallenge(Challenge.instance.descriptionChallenge.challengeLevel);
            RaceManager.instance.OnClickedRacedMode(false);
        }
    }
}
