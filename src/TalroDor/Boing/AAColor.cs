/*
 * Cycles through a color list, randomizing its order and starting point on first use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalroDor.Boing{
	[System.Serializable]
	public class AAColor{ 
		[SerializeField]
		public List<Color> colors;

		bool isInit = false;

		private void Init()
		{
			isInit = true;
			colors.Shuffle();
			if (Util.GetRandomNumber(0f, 100f) < 50f)
			{
				colors.Reverse();
			}
			Color color = colors[0];
			colors.RemoveAt(0);
			colors.Add(color);
			for (int i = 0; i < UnityEngine.Random.Range(0, 8); i++)
			{
				color = colors[0];
				colors.RemoveAt(0);
				colors.Add(color);
			}
		}

		/// <summary>
		/// Returns the front color and moves it to the back; for example [red, green, blue] returns
		/// red and leaves [green, blue, red]. An empty list throws.
		/// </summary>
		public Color GetColor()
		{
			if (!isInit)
			{
				Init();
			}
			Color color = colors[0];
			colors.RemoveAt(0);
			colors.Add(color);
			return color;
		}
	}
}
