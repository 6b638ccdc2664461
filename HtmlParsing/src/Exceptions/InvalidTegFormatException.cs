/*
 * Exception thrown by TegBase.GetAttributeValue when a tag's text holds the same attribute more
 * than once.
 */
using System;

namespace HtmlParsing.Exceptions
{
    public class InvalidTegFormatException : Exception
    {
        public InvalidTegFormatException(string message) : base(message)
        {
        }
    }
}
