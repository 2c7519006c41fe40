// Stand-in for the Sirenix.OdinInspector editor attributes: they only mark members for the editor inspector.
using System;

namespace Sirenix.OdinInspector
{
	public class ButtonAttribute : Attribute
	{
		public string Name;
		public ButtonAttribute(string name = null) { Name = name; }
	}

	/// <summary>
	/// Here ShowIf, HideIf and the other attributes only store their arguments and nothing reads
	/// them. Odin uses them to change how members are drawn in the editor inspector.
	/// </summary>
	public class ShowIfAttribute : Attribute
	{
		public string Condition;
		public ShowIfAttribute(string condition) { Condition = condition; }
	}

	public class HideIfAttribute : Attribute
	{
		public string Condition;
		public HideIfAttribute(string condition) { Condition = condition; }
	}

	public class BoxGroupAttribute : Attribute
	{
		public string GroupID;
		public bool ShowLabel;
		public bool CenterLabel;
		public float Order;
		public BoxGroupAttribute(string group = null, bool showLabel = true, bool centerLabel = false, float order = 0)
		{
			GroupID = group; ShowLabel = showLabel; CenterLabel = centerLabel; Order = order;
		}
	}

	public class TabGroupAttribute : Attribute
	{
		public string Tab;
		public TabGroupAttribute(string tab) { Tab = tab; }
	}

	public class LabelTextAttribute : Attribute
	{
		public string Text;
		public LabelTextAttribute(string text) { Text = text; }
	}

	public class ShowInInspectorAttribute : Attribute { }

	public class HideLabelAttribute : Attribute { }

	public class PropertyOrderAttribute : Attribute
	{
		public float Order;
		public PropertyOrderAttribute(float order) { Order = order; }
	}

	public enum InlineEditorModes { GUIOnly, LargePreview }

	public class InlineEditorAttribute : Attribute
	{
		public InlineEditorModes Mode;
		public bool Expanded { get; set; }
		public float PreviewHeight { get; set; }
		public bool DrawHeader { get; set; }
		public bool DrawGUI { get; set; }
		public InlineEditorAttribute(InlineEditorModes mode) { Mode = mode; }
	}
}
