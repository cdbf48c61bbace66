using UnityEngine;

namespace TalroDor.Shop
{
    /// <summary>
    /// Item unlocked once the best score reaches its target; the description shows the progress.
    /// </summary>
    public class UnlockableBestScore : Unlockable
    {
        public override bool IsUnlocked()
        {
            return StoreManager.maxLevel >= target;
        }

        public override int[] GetRatioFillAmount()
        {
            return new[] { Mathf.Min(StoreManager.maxLevel, target), target };
        }
    }
}
