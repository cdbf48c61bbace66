using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.Shop
{
    /// <summary>
    /// Progress bar scaled along X by count/total, e.g. 3 of 12 gives 0.25.
    /// </summary>
    public class FillImageShop : MonoBehaviour
    {
        public Transform unlockablesParent;
        public RectTransform ImageToScale;
        public Text textRatio;
        public void Refresh(int count, int total)
        {
            textRatio.text = count + " / " + total;
            // Converted to float so the ratio is not truncated by integer division.
            ImageToScale.localScale = new Vector3((float)count / total, 1,1);
            
        }
    }
}
