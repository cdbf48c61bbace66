/*
 * Resets this RectTransform's localPosition to zero on Awake, Start, OnEnable and OnDisable, so
 * the element returns to its parent's origin at each of these lifecycle steps.
 */
using UnityEngine;

namespace TalroDor.Shop
{
    public class ForcePositionButtonSelectShop : MonoBehaviour
    {

        private void Awake()
        {
            GetComponent<RectTransform>().localPosition = Vector3.zero;
        }

        void Start()
        {
            GetComponent<RectTransform>().localPosition = Vector3.zero;
        }

        void OnDisable()
        {
            GetComponent<RectTransform>().localPosition = Vector3.zero;
        }

        void OnEnable()
        {
            GetComponent<RectTransform>().localPosition = Vector3.zero;
        }
    }
}
