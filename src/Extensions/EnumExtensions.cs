using System;
using System.Collections.Generic;
using System.Linq;

namespace RenmeRa.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Every value of the enum <typeparamref name="T"/>, typed.
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
