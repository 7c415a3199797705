/*
 * A UI raycaster whose sort priority is set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class SortedGraphicsRaycaster : GraphicRaycaster {
	[SerializeField] int SortOrder;
	public override int sortOrderPriority
	{
		get
		{
			return SortOrder;
		}
	}
}
