using UnityEngine;
using UnityEngine.UI;
using I2.MiniGames;
using TMPro;

/// <summary>
/// Root of the prize wheel prefab: hands Progression the wheel and its buttons.
/// </summary>
public class WheelOfFortuneHelper : MonoBehaviour
{
    public GameObject wheelOfFortuneCanvas;
    public PrizeWheel _Game;
    public GameObject imageCongratulation;
    public Button buttonLaunch;
    public TextMeshProUGUI textCongratulation;
    public Button buttonCongratulationClaim;
    public Button buttonCongratulationClaimX2;

    /// <summary>
    /// The wheel of a level pays that many times its base rewards, e.g. 25 becomes 50 at level 2.
    /// </summary>
    public void Init(int level)
    {
        foreach (MiniGame_Reward reward in _Game.mRewards)
        {
            reward.Probability *= level;
        }
    }
}
