/*
 * Enables or disables a UI Button and tints its normal and highlighted colours to match.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ButtonHelper
{
	public static void MakeButtonEnabled(Button button, bool enabled)
	{
		MakeButtonEnabled(button.gameObject, enabled);
	}
	public static void MakeButtonEnabled(GameObject button, bool enabled)
	{
		var unlockButton = button.GetComponent<Button>();
		var cols = unlockButton.colors;
		unlockButton.interactable = enabled;
		Color32 col;
		if (enabled)
			col = new Color32(0xff, 0xff, 0xff, 0xff);
		else
			col = new Color32(0x7d, 0x7d, 0x7d, 0xff);
		cols.normalColor = col;
		cols.highlightedColor = col;
		// ColorBlock is a struct, so the edited copy only takes effect once it is assigned back.
		unlockButton.colors = cols;
	}
}
