// Stand-in for Unity's UI widgets (UnityEngine.UI). Toggle and Slider fire onValueChanged whenever
// their value changes, also when a script sets it, as Unity's do.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
		public HorizontalWrapMode horizontalOverflow;
	}

	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color disabledColor;
	}

	public class Button : Behaviour
	{
		public ColorBlock colors;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class ToggleGroup
	{
		public bool allowSwitchOff;
		internal readonly List<Toggle> toggles = new List<Toggle>();
	}

	public class Toggle : Behaviour
	{
		bool on;
		ToggleGroup toggleGroup;
		public Action<bool> onValueChanged;

		public ToggleGroup group
		{
			get { return toggleGroup; }
			set { toggleGroup = value; value.toggles.Add(this); }
		}

		public bool isOn
		{
			get { return on; }
			set
			{
				// In a group that can't be switched off, the last toggle that is on stays on.
				if (!value && group != null && !group.allowSwitchOff && !group.toggles.Exists(t => t != this && t.on)) { return; }
				Set(value);
			}
		}

		void Set(bool value)
		{
			if (value == on) { return; }
			on = value;
			if (value && group != null)
			{
				foreach (Toggle other in group.toggles) { if (other != this) { other.Set(false); } }
			}
			if (onValueChanged != null) { onValueChanged(value); }
		}
	}

	public class Slider : Behaviour
	{
		float current;
		public float minValue;
		public float maxValue = 1.0f;
		public Action<float> onValueChanged;

		public float value
		{
			get { return current; }
			set
			{
				float clamped = Mathf.Clamp(value, minValue, maxValue);
				if (clamped == current) { return; }
				current = clamped;
				if (onValueChanged != null) { onValueChanged(clamped); }
			}
		}
	}

	public class Scrollbar : Behaviour
	{
		public float value;
	}

	public class ScrollRect : Behaviour
	{
		public Scrollbar verticalScrollbar;
	}
}
