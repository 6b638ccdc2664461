using System;
using System.Reflection;

namespace Helpers.Enums
{
	public class EnumHelper
	{
		/// <summary>
		/// Gets enun text description
		/// </summary>
		/// <typeparam name="T">Enum type</typeparam>
		/// <param name="value">Value of enum in integer equivalent</param>
		/// <returns></returns>
		public static string GetDescription<T>(int value)
		{
			// The number is not checked against the enum. An undefined value falls back to its
			// numeric text in GetDescription.
			var enumValue = (Enum)Enum.ToObject(typeof(T), value);
			return GetDescription(enumValue);
		}

		/// <summary>
		/// Returns the attribute T on the enum member that matches the value, or null.
		/// </summary>
		public static T GetAttribute<T>(Enum value)
			where T : Attribute
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			string name = value.ToString();
			// A combined flag value or an undefined number has no single matching field, so this
			// lookup gives null.
			FieldInfo field = value.GetType().GetField(name);
			if (field == null)
			{
				// Unknown enumeration value
				return null;
			}

			object[] attributes = field.GetCustomAttributes(typeof(T), false);
			if (attributes == null || attributes.Length < 1)
			{
				// Enumeration value does not have the specified attribute.
				return null;
			}

			// Return the first attribute found.
			foreach (var attr in attributes)
			{
				// Only an exact type match counts here, so subclasses of T are skipped.
				if (attr.GetType() == typeof(T))
					return (T)attr;
			}
			return null;
		}
		public static string GetDescription(Enum value)
		{
			var descriptionAttribute = GetAttribute<EnumDescriptionAttribute>(value);
			var description = (descriptionAttribute == null || descriptionAttribute.Description == null)
								   ? value.ToString()
								   : descriptionAttribute.Description;
			return description;
		}
		
		/// <summary>
		/// Returns the first member marked EnumDefaultValue. If none is marked, it returns the
		/// first value in GetValues order, which is sorted by underlying value.
		/// </summary>
		public static Enum GetDefaultValue(Type enumType)
		{
			foreach (Enum val in Enum.GetValues(enumType))
			{
				if (GetAttribute<EnumDefaultValueAttribute>(val) != null)
					return val;
			}
			// Throws if the enum has no members.
			return (Enum)Enum.GetValues(enumType).GetValue(0);
		}
	}
}
