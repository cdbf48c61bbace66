/*
 * Holds a canvas touch flag that starts false: OnGameStart sets canTouchCanvas to false and
 * OnGameOver sets it to true.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TalroDor.Boing;

public class DisableCanvasGroupWhenGameStart : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public GraphicRaycaster graphicRaycaster;
    public bool canTouchCanvas = false;

    private void OnGameStart()
    {
        canTouchCanvas = false;
    }
    private void OnGameOver()
    {
        canTouchCanvas = true;
    }
}
