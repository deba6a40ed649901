using System;

namespace RaldaNo.Global.Classes
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Returns a copy of a cloneable object
        /// </summary>
        public static T Duplicate<T>(this T source) where T : ICloneable
        {
            return (T) source.Clone();
        }
    }
}
