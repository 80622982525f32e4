using System;

namespace MymAcolyteSkin
{
    internal static class Helpers
    {
        // Runs one step of building a skin; whatever it throws comes out as a FieldException whose
        // message names the field.
        internal static void TryCatchThrow(string field, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                throw new FieldException(field, e);
            }
        }

        // Gives the value back, or throws an ElementException naming the array element when it is null.
        internal static T ThrowIfNull<T>(int index, string message, T value) where T : UnityEngine.Object
        {
            if (!value)
            {
                throw new ElementException(index, message);
            }
            return value;
        }
    }
}
