/*
 * Shows a count in a text and its shadow; a count of zero or less hides both, though their text is
 * still set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCounter : MonoBehaviour 
{
	public Text counter;
	public Text counterShadow;

	public void SetCounter(int count)
	{
		bool isActive = count > 0;
		counter.gameObject.SetActive(isActive);
		counterShadow.gameObject.SetActive(isActive);
		counter.text = count.ToString();
		counterShadow.text = count.ToString();
	}
}
