using System;

namespace Helpers.FastToString
{
    /// <summary>
    /// Marks a property for Printer. Properties without this attribute are left out of the output.
    /// </summary>
    public class PrintableAttrAttribute:Attribute
    {
        /// <summary>
        /// Name which will be printed in case of different name
        /// </summary>
        public String PublicName { get; set; }
        /// <summary>
        /// Format for property, useful in case of DateTime
        /// </summary>
        public String Format { get; set; }
    }
}
