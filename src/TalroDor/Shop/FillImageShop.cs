using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.Shop
{
    /// <summary>
    /// Progress bar scaled along X by num1/num2, e.g. 3 of 12 gives 0.25.
    /// </summary>
    public class FillImageShop : MonoBehaviour
    {
        public Transform unlockablesParent;
        public RectTransform ImageToScale;
        public Text textRatio;
        public void Refresh(int num1, int num2)
        {
            textRatio.text = num1 + " / " + num2;
            float f1 = num1;
            // Converted to float so the ratio is not truncated by integer division.
            float f2 = num2;
            ImageToScale.localScale = new Vector3(f1/f2, 1,1);
            
        }
    }
}
