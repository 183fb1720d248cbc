using UnityEngine;

/// <summary>
/// GUI helpers: finds transforms by name and places the 1920x1440 GUI layout on the screen.
/// </summary>
public class GUIH
{
	public const int ALIGN_CENTER = 0;

	/// <summary>
	/// Searches root and all its descendants by name, depth first.
	/// </summary>
	public static Transform FindTransform(Transform root, string name)
	{
		if (root.name == name) return root;
		for (int i = 0; i < root.childCount; i++)
		{
			Transform t = FindTransform(root.GetChild(i), name);
			if (t != null) return t;
		}
		return null;
	}

	/// <summary>
	/// The layout is scaled by the screen height.
	/// </summary>
	public static float getScale()
	{
		return Screen.height / 1440f;
	}

	/// <summary>
	/// A rect of the layout, in the scaled GUI space, centred horizontally on the screen.
	/// </summary>
	public static Rect ARect(float x, float y, float w, float h, int align)
	{
		float offset = (Screen.width / getScale() - 1920f) / 2f;
		return new Rect(x + offset, y, w, h);
	}
}
