/*
 * Toggles the "VIBRATION" PlayerPrefs flag on click and copies it into
 * MMVibrationManager.canVibrate; 1 means on and is the default. The two wave images follow
 * CanvasMenuManager.instance.isVibrationActivated. On devices without vibration support, Start
 * shrinks and destroys the parent object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using TalroDor.Menu;

public class ButtonVibrate : MonoBehaviour
{
    public Image phone;
    public Image vibrateLeft;
    public Image vibrateRight;
    public Transform parent;

    void UpdateState()
    {
        // Only a stored 1 becomes 0; any other value, including a missing key, becomes 1.
        var vibrate = PlayerPrefs.GetInt("VIBRATION", 1);
        if (vibrate == 1)
            PlayerPrefs.SetInt("VIBRATION", 0);
        else
            PlayerPrefs.SetInt("VIBRATION", 1);
    }

    public void SetVisibility()
    {
        vibrateLeft.gameObject.SetActive(CanvasMenuManager.instance.isVibrationActivated);
        vibrateRight.gameObject.SetActive(CanvasMenuManager.instance.isVibrationActivated);
    }

    public void SetInvisible()
    {
        phone.transform.localScale = Vector3.zero;
        parent.transform.localScale = Vector3.zero;
        parent.gameObject.SetActive(false);
        Destroy(parent.gameObject);
    }

    void Start()
    {
        SetVisibility();

        bool vibration = PlayerPrefs.GetInt("VIBRATION", 1) == 1;

        MMVibrationManager.canVibrate = vibration;

        if (!SystemInfo.supportsVibration)
        {
            SetInvisible();
        }
    }

    public void OnClicked()
    {
        UpdateState();
        SetVisibility();
        // The flag is read again after UpdateState so that canVibrate matches the newly stored
        // value.
        bool vibration = PlayerPrefs.GetInt("VIBRATION", 1) == 1;

        MMVibrationManager.canVibrate = vibration;
    }
}
