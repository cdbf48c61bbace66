/*
 * Shop item that is always unlocked and has an empty description. Its Refresh saves the unlock
 * flag and keeps the new label hidden.
 */
using UnityEngine;

namespace TalroDor.Shop
{
    public class UnlockableAlways : Unlockable
    {
        public override bool IsUnlocked()
        {
            return true;
        }
        public override string GetDescription()
        {
            return string.Empty;
        }
        public override void Refresh()
        {
            if (IsUnlocked()){
                PlayerPrefs.SetInt(name + "IS UNLOCK", 1);
            }
            textNew.gameObject.SetActive(false);  

        }
    }
}
