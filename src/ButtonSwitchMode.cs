using UnityEngine;
using TalroDor.Boing.Challenges;
using TalroDor.Boing.Race;

/// <summary>
/// Menu button that switches between endless play and the race.
/// </summary>
public class ButtonSwitchMode : MonoBehaviour
{
    public static ButtonSwitchMode instance;

    void Awake()
    {
        instance = this;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A race leaves the launched challenge, as launching a challenge leaves the race.
    /// </summary>
    public void OnClicked()
    {
        if (!GlobalVariable.isRaceMode && !Challenge.instance.currentChallengeLevel.isNull())
        {
            Challenge.instance.CloseChallenge();
        }
        RaceManager.instance.OnClickedRacedMode(!GlobalVariable.isRaceMode);
    }
}
