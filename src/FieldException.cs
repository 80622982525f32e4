using System;

namespace MymAcolyteSkin
{
    // A skin field that could not be filled; the message is the field's name.
    internal class FieldException : Exception
    {
        internal FieldException(string field, Exception innerException) : base(field, innerException)
        {
        }
    }
}
