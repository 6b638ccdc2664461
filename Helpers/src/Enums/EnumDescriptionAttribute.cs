/*
 * Attaches display text to an enum or its fields; EnumHelper.GetDescription reads it from fields,
 * falling back to the value's name.
 */
using System;

namespace Helpers.Enums
{

	[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class EnumDescriptionAttribute : Attribute
	{
		private String _description;
		public String Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}
		public EnumDescriptionAttribute(String description)
		{
			_description = description;
		}
	}
}
