/*
 * Attaches a text to an enum member ([EnumText("html_help")]) and reads it back with GetText(),
 * as the menu titles and the web page keys do.
 */
using System;
using System.Reflection;

namespace EnumExtension
{
	[AttributeUsage(AttributeTargets.Field)]
	public class EnumTextAttribute : Attribute
	{
		public string Text { get; private set; }
		public EnumTextAttribute(string iText) { Text = iText; }
	}

	public static class EnumExtension
	{
		/// <summary>The text of the member's EnumText attribute, else the member's name.</summary>
		public static string GetText(this Enum iValue)
		{
			FieldInfo field = iValue.GetType().GetField(iValue.ToString());
			EnumTextAttribute attr = field == null ? null : (EnumTextAttribute)Attribute.GetCustomAttribute(field, typeof(EnumTextAttribute));
			return attr == null ? iValue.ToString() : attr.Text;
		}
	}
}
