/*
 * Exposes the most recently awakened instance statically, so callers can set the fog color and
 * push it to the fog material in one call.
 */
using UnityEngine;
using DynamicFogAndMist;
using TalroDor.Boing;

public class DynamicForManagerNightModeHandler : MonoBehaviour {

	public static DynamicForManagerNightModeHandler instance;
	public DynamicFogManager m_DynamicFogManager;

	private void Awake ()
	{
		instance = this;
	}

	public void DOChangeColor (Color color)
	{  
		m_DynamicFogManager.color = color ;
		m_DynamicFogManager.UpdateMaterialProperties();
	}
	
}
