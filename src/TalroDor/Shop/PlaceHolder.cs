/*
 * Shop panel that collects the active Unlockable components on itself and its children when it
 * awakes. Because of ExecuteInEditMode, this also happens in the editor.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;

namespace TalroDor.Shop
{
	[ExecuteInEditMode]
	public class PlaceHolder : MonoBehaviour 
	{
		public FillImageShop fillImageShop;
		public List<Unlockable> listUnlockable;
		void Awake()
		{
			listUnlockable = GetComponentsInChildren<Unlockable>().ToList();
		}
		public void DOAnim()
		{
		}
        void AnimRect(RectTransform rect, int delay)
        {
			
        }
    }
}
