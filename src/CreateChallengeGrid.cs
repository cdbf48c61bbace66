/*
 * Keeps a grid of child challenge buttons in step with the challenge levels and a camera mode.
 * DOAction has the Challenge object apply its list, then pairs each child button with the level of
 * the same index, stamps the grid's camera mode on that level and refreshes the button.
 * Camera-mode events arrive through ListenerManager; each one tweens every child to a matching
 * rotation, stores the mode and reruns DOAction. Awake publishes the last grid to wake as
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.Events;
using TalroDor.Boing.Challenges;
using DG.Tweening;

public class CreateChallengeGrid : MonoBehaviour {

    public static CreateChallengeGrid instance;

	public CHALLENGE_CAMERA m_CHALLENGE_CAMERA;

	public ButtonChallenge[] m_ButtonChallenge;
	public List<ChallengeLevel> levels;

    void Awake() {
        instance = this;
    }

    void Start() {
		ListenerManager.onClickedChallengeCameraType.AddListener(OnChangeChallengeCamera);
    }

	[ContextMenu("DOAction")]
    public void DOAction() {
		Challenge challengeHandler = FindObjectOfType<Challenge>();
		challengeHandler.ApplyChallengeList();

		m_ButtonChallenge = GetComponentsInChildren<ButtonChallenge>();
		levels = FindObjectOfType<Challenge>().levels;

		// Runs for the smaller of the button count and the level count, e.g. 12 buttons and 10
		// levels give 10 passes; with no Challenge.instance the cap is 100.
		for ( int i = 0 ; i < Mathf.Min(m_ButtonChallenge.Length, Challenge.instance != null ? Challenge.instance.levels.Count : 100) ; i++ ) {
            ButtonChallenge currentButton = GetComponentsInChildren<ButtonChallenge>()[i]; 
            if(currentButton != null)
            { 
                ChallengeLevel currentLevel = levels[i];
                // The level's camera mode is overwritten before Refresh reads it.
                currentLevel.challengeCamera = m_CHALLENGE_CAMERA;
                currentButton.Refresh(currentLevel, m_CHALLENGE_CAMERA, i);
            }
		}
	}

    void OnChangeChallengeCamera(CHALLENGE_CAMERA _challengeCamera)
    {
        if(_challengeCamera == CHALLENGE_CAMERA.NORMAL)
        {
            foreach (Transform child in this.transform)
            {
                child.DOKill();
                child.DOScale(Vector3.one, 0.3f);
                child.DORotate(Vector3.zero, 0.3f, RotateMode.FastBeyond360);
            }
        }
        else if (_challengeCamera == CHALLENGE_CAMERA.CAMERA_INVERT)
        {
            foreach (Transform child in this.transform)
            {
                child.DOKill();
                child.DOScale(Vector3.one, 0.3f);
                child.DORotate(Vector3.right * 180, 0.3f, RotateMode.FastBeyond360);
            }
        }
        else if (_challengeCamera == CHALLENGE_CAMERA.CAMERA_ORTHO)
        {
            foreach (Transform child in this.transform)
            {
                child.DOKill();
                child.DOScale(Vector3.one, 0.3f);
                child.DORotate(Vector3.one * 30, 0.3f, RotateMode.FastBeyond360);
            }
        }

        m_CHALLENGE_CAMERA = _challengeCamera;

        DOAction();
    }
}
