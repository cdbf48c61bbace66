/*
 * Keeps this rect at a fixed vertical distance from the first active rect in otherRects. Awake
 * records that distance, and Update reapplies it each frame without changing x, skipping frames
 * where no rect is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParentButtonPosition : MonoBehaviour {

	public RectTransform myRect;
	public RectTransform[] otherRects;

	public float yDecal;

public RectTransform otherRect 
{
 get
 {
	foreach (var item in otherRects)
	{
		if(item.gameObject.activeInHierarchy)
		return item;
	}

	return null;
 }
}

	void Awake()
	{
		yDecal = myRect.anchoredPosition.y - otherRect.anchoredPosition.y;
	}
	
	// Update is called once per frame
	void Update () {

		var tempOtherRect = otherRect;
	if(tempOtherRect != null)
	{
	Vector2 t = myRect.anchoredPosition;
	t.y = yDecal + tempOtherRect.anchoredPosition.y;
	myRect.anchoredPosition = t;
	}
	
	}
}
