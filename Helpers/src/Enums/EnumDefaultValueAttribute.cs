/*
 * Marks the enum field that EnumHelper.GetDefaultValue returns instead of the first value listed.
 */
using System;

namespace Helpers.Enums
{

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class EnumDefaultValueAttribute:Attribute
	{
	}
}
