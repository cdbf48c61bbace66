/*
 * One entry in the challenge list. Refresh fills in its number, colour, target and icons from a
 * ChallengeLevel and stores that level with its camera. OnClicked passes the stored level to the
 * challenge description panel, so Refresh must run before a click.
 */
using TalroDor.Boing.Challenges;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ButtonChallenge : MonoBehaviour
{
    public CHALLENGE_CAMERA m_CHALLENGE_CAMERA;
    public CHALLENGE_TYPE m_CHALLENGE_TYPE;
    public GAME_TYPE m_GAME_TYPE;
    public ChallengeLevel m_ChallengeLevel;

    public TextMeshProUGUI textLevelNumber;

    public GameObject Game_Type_Classic;
    public GameObject Game_Type_CrazyPlatform;
    public GameObject Game_Type_CrazyFast;
    public GameObject Game_Type_CrazySlow;

    public TextMeshProUGUI textTarget;
    public GameObject Challenge_Type_GetXPoint;
    public GameObject Challenge_Type_DontMissDiamond;
    public GameObject Challenge_Type_DontTouchDiamond;
    public GameObject Challenge_Type_DontMissPerfect;
    public GameObject Challenge_Type_DontTouchPerfect;

    public void OnClicked()
    {
        // This sends m_ChallengeLevel, the level stored by the last Refresh, including the camera
        // Refresh wrote onto it.
        Challenge.instance.descriptionChallenge.ShowText(m_ChallengeLevel);
    }

    public void Refresh(ChallengeLevel challengeLevel, CHALLENGE_CAMERA challengeCamera, int i)
    {
        // Shows the level's saved target platform count.
        textTarget.SetText(challengeLevel.targetNumberOfPlatforms_save.ToString());

        // All challenge-type icons are cleared first. Each one is then re-enabled only if it
        // matches, so an unlisted challenge type shows no icon.
        Challenge_Type_GetXPoint.SetActive(false);
        Challenge_Type_DontMissDiamond.SetActive(false);
        Challenge_Type_DontTouchDiamond.SetActive(false);
        Challenge_Type_DontMissPerfect.SetActive(false);
        Challenge_Type_DontTouchPerfect.SetActive(false);
        
        m_ChallengeLevel = challengeLevel;
        // The camera this list is shown for is written onto the level itself, so the description
        // panel receives it along with the level.
        m_ChallengeLevel.challengeCamera = challengeCamera;
        m_CHALLENGE_CAMERA = challengeCamera;
        m_CHALLENGE_TYPE = challengeLevel.challengeType;
        m_GAME_TYPE = challengeLevel.gameType;



        // The label is found by hierarchy as the first child of the first child, replacing any
        // reference set in the inspector. GetChild throws if those children are missing.
        textLevelNumber = transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
        // i is zero-based, so the first entry (i = 0) shows "1".
        textLevelNumber.SetText((i + 1).ToString());
        // Solved levels are shown in green and unsolved ones in white.
        textLevelNumber.color = (challengeLevel.IsSolved()) ? Color.green : Color.white;

        // Exactly one of these four icons is active for the four listed game types; any other type
        // leaves all four hidden.
        Game_Type_Classic.SetActive(challengeLevel.gameType == GAME_TYPE.CLASSIC);
        Game_Type_CrazyPlatform.SetActive(challengeLevel.gameType == GAME_TYPE.CRAZY_PLATFORM);
        Game_Type_CrazyFast.SetActive(challengeLevel.gameType == GAME_TYPE.FAST);
        Game_Type_CrazySlow.SetActive(challengeLevel.gameType == GAME_TYPE.SLOW);

        Challenge_Type_GetXPoint.SetActive(challengeLevel.challengeType == CHALLENGE_TYPE.GET_X_POINT);
        Challenge_Type_DontMissDiamond.SetActive(challengeLevel.challengeType == CHALLENGE_TYPE.DONT_MISS_ANY_DIAMONDS);
        Challenge_Type_DontTouchDiamond.SetActive(challengeLevel.challengeType == CHALLENGE_TYPE.MISS_ALL_DIAMONDS);
        Challenge_Type_DontMissPerfect.SetActive(challengeLevel.challengeType == CHALLENGE_TYPE.ONLY_PERFECT);
        Challenge_Type_DontTouchPerfect.SetActive(challengeLevel.challengeType == CHALLENGE_TYPE.NO_PERFECT);
    }
}
