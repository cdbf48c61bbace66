using UnityEngine;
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

    public void OnClicked()
    {
        RaceManager.instance.OnClickedRacedMode(!GlobalVariable.isRaceMode);
    }
}
