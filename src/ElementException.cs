using System;

namespace MymAcolyteSkin
{
    // One element of a skin field's array that could not be filled.
    internal class ElementException : Exception
    {
        internal ElementException(int index, string message) : base(message)
        {
            Index = index;
        }

        internal int Index { get; }
    }
}
