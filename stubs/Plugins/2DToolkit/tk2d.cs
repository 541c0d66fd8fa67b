// Stand-in for the 2D Toolkit plugin (sprites, text meshes, UI items, text input, scrollable
// area, sprite collections): plain components that keep what the scripts set; nothing is drawn.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour { }

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] string spriteName = string.Empty;
	[SerializeField] Color spriteColor = Color.white;
	[SerializeField] Vector3 spriteScale = Vector3.one;
	[SerializeField] int sortingOrder;

	public Color color { get { return spriteColor; } set { spriteColor = value; } }
	public Vector3 scale { get { return spriteScale; } set { spriteScale = value; } }
	public int SortingOrder { get { return sortingOrder; } set { sortingOrder = value; } }
	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }

	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(100f, 100f);
}

/// <summary>A character is 20 units wide and a line 40 units high, times the scale.</summary>
public class tk2dTextMesh : MonoBehaviour
{
	const float CharWidth = 20f, LineHeight = 40f;

	[SerializeField] string textValue = string.Empty;
	[SerializeField] Color textColor = Color.white;
	[SerializeField] Vector3 textScale = Vector3.one;
	[SerializeField] int sortingOrder;
	/// <summary>Characters per line before a word wraps; 0 keeps each line whole.</summary>
	public int wordWrapWidth;

	public string text { get { return textValue; } set { textValue = value ?? string.Empty; } }
	public Color color { get { return textColor; } set { textColor = value; } }
	public Vector3 scale { get { return textScale; } set { textScale = value; } }
	public int SortingOrder { get { return sortingOrder; } set { sortingOrder = value; } }

	public void Commit() { }

	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		int lines = 0, widest = 0;
		foreach (string line in (str ?? string.Empty).Split('\n'))
		{
			int length = 0;
			foreach (string word in line.Split(' '))
			{
				int add = length == 0 ? word.Length : word.Length + 1;
				if (wordWrapWidth > 0 && length > 0 && length + add > wordWrapWidth)
				{
					lines++;
					widest = Math.Max(widest, length);
					length = word.Length;
				}
				else length += add;
			}
			lines++;
			widest = Math.Max(widest, length);
		}
		var size = new Vector3(widest * CharWidth * textScale.x, lines * LineHeight * textScale.y, 0f);
		return new Bounds(new Vector3(size.x / 2f, -size.y / 2f, 0f), size);
	}
}

/// <summary>A click (the host's tap) sends its message only while the item is active and its BoxCollider enabled.</summary>
[RequireComponent(typeof(BoxCollider))]
public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget { get; set; }
	public string SendMessageOnClickMethodName { get; set; }

	public bool Click()
	{
		var box = GetComponent<BoxCollider>();
		if (!gameObject.activeInHierarchy || box == null || !box.enabled) return false;
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName);
		return true;
	}
}

public class tk2dUITextInput : MonoBehaviour
{
	[SerializeField] string textValue = string.Empty;

	public GameObject SendMessageTarget { get; set; }
	public string SendMessageOnTextChangeMethodName { get; set; }

	public string Text
	{
		get { return textValue; }
		set
		{
			textValue = value ?? string.Empty;
			if (SendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnTextChangeMethodName))
				SendMessageTarget.SendMessage(SendMessageOnTextChangeMethodName, this);
		}
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;

	/// <summary>The lowest point of the active children of the scrolled content, plus the extra length.</summary>
	public float CalculateContentLength(float extraLength = 0f)
	{
		float lowest = 0f;
		foreach (Transform t in GetComponentsInChildren<Transform>())
			lowest = Mathf.Min(lowest, t.localPosition.y);
		return ContentLength = -lowest + extraLength;
	}
}
