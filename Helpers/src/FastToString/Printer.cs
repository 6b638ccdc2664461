/*
 * Renders an object as bracketed name:value pairs built from only its public properties marked
 * PrintableAttr, recursing into reference-typed values. The markers and null text are static, so
 * changing one affects every Printer. Each instance's _printing list acts as a stack: Print pushes
 * its argument on entry and pops it at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Helpers.FastToString
{
    public class Printer
    {
        public static String NullString { get; set; }
        public static String OpenTag { get; set; }
        public static String CloseTag { get; set; }
        public static String Separator { get; set; }
        public static String PropertySeparator { get; set; }

        static Printer()
        {
            NullString = "<NULL>";
            OpenTag = "[";
            CloseTag = "]";
            Separator = ":";
            PropertySeparator = "";
        }

        // The objects now being printed, so that a property that leads back to one ends there.
        private readonly List<Object> _printing = new List<Object>();

        public String Print(Object obj)
        {
            StringBuilder sb = new StringBuilder();
            if (obj == null)
                return NullString;
            // Identity, not Equals, decides a repeat, so distinct but equal objects still print in
            // full.
            if (_printing.Any(o => ReferenceEquals(o, obj)))
                return "...";
            _printing.Add(obj);

            sb.Append(OpenTag);
            var properties = obj.GetType().GetProperties();
            properties.ToList().ForEach(pi =>
            {
                PrintableAttrAttribute printable = ReflectionHelper.GetFirstAttribute<PrintableAttrAttribute>(pi);
                if (printable == null)
                    return;
                Object value = pi.GetValue(obj, null);
                // PublicName, when set, replaces the property's own name in the output.
                string property = printable.PublicName ?? pi.Name;
                // Format goes to String.Format as a composite format, such as '{0:yyyy-MM-dd}',
                // and applies only to value types, enums and strings.
                String val = null;
                if (value == null)
                {
                    val = NullString;
                }
                //value types or strings
                else if (pi.PropertyType.IsValueType || pi.PropertyType.IsEnum || pi.PropertyType == typeof(String))
                {
                    //use format is specified
                    if (printable.Format != null)
                        val = String.Format(printable.Format, value);
                    else
                        val = value.ToString();
                }
                else
                {
                    // Any other reference type is printed recursively, using its own PrintableAttr
                    // properties. An object with none prints as "[]", and one already being
                    // printed as "...".
                    val = Print(value);
                }
                
                // Example with default markers: a property Age = 3 with PublicName 'age' adds
                // '[age:3]', and an object with just that property prints '[[age:3]]'.
                sb.Append(OpenTag).Append(property).Append(Separator).Append(val).Append(CloseTag).Append(PropertySeparator);
            });
            sb.Append(CloseTag);
            // Nested calls have already popped their own entries, so the last entry is this
            // object; a later sibling property referring to it again prints it in full.
            _printing.RemoveAt(_printing.Count - 1);
            return sb.ToString();
        }
    }
}
