/*
 * Shows or hides the upgrade manager's PREFAB_DECOR object and keeps imageNO in the opposite
 * state. The choice is stored in PlayerPrefs under "ButtonHideDecor", where 1 means shown and is
 * the default. OnEnable applies the stored value, OnClicked flips it, and a world-builder update
 * re-runs OnClicked while the flag is off. Start subscribes to that event and destroys its own
 * GameObject one frame after VoodooSauceABTesting.instance appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TalroDor.Boing;

public class ButtonHideDecor : MonoBehaviour
{
    public GameObject imageNO;

    public bool isActivate 
    { 
        get
        {
            return PlayerPrefs.GetInt("ButtonHideDecor", 1) == 1;
        }

        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("ButtonHideDecor", 1);
            }
            else
            {
                PlayerPrefs.SetInt("ButtonHideDecor", 0);
            }
        }
    }

    /// <summary>
    /// OnClicked toggles, so an update that arrives while the flag is off turns it back on and
    /// shows the decor.
    /// </summary>
    void OnUpdateWorldBuilder(int level)
    {
        if (!isActivate)
            OnClicked();
    }

    private void OnDestroy()
    {
        ListenerManager.onUpdateWorldBuilder.RemoveListener(OnUpdateWorldBuilder);
    }

    IEnumerator Start()
    {
        ListenerManager.onUpdateWorldBuilder.AddListener(OnUpdateWorldBuilder);
        while (true)
        {
            if (VoodooSauceABTesting.instance != null)
                break;

            yield return null;
        }

        yield return null;
        Destroy(gameObject);
    }


    private void OnEnable()
    {
        var upgradeManager = UpgradeManager.instance;

        if (upgradeManager == null)
            upgradeManager = FindObjectOfType<UpgradeManager>();

        // At level 0 the button hides itself and leaves the decor untouched.
        if (upgradeManager.level == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            upgradeManager.PREFAB_DECOR.SetActive(isActivate);
            imageNO.SetActive(!isActivate);
        }
    }

    public void OnClicked()
    {
        isActivate = !isActivate;
        UpgradeManager.instance.PREFAB_DECOR.SetActive(isActivate);
        imageNO.SetActive(!isActivate);
    }
}
