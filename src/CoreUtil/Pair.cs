using System;
using System.Collections.Generic;

namespace RenmeRa.CoreUtil
{
    /// <summary>
    /// Two values; two pairs are equal when both values are.
    /// </summary>
    [Serializable]
    public class Pair<T1, T2>
    {
        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; private set; }

        public T2 Second { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as Pair<T1, T2>;
            return other != null
                   && EqualityComparer<T1>.Default.Equals(First, other.First)
                   && EqualityComparer<T2>.Default.Equals(Second, other.Second);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (EqualityComparer<T1>.Default.GetHashCode(First) * 397) ^ EqualityComparer<T2>.Default.GetHashCode(Second);
            }
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", First, Second);
        }
    }

    /// <summary>
    /// Two values of the same type, with the value equality of Pair.
    /// </summary>
    [Serializable]
    public class Couple<T> : Pair<T, T>
    {
        public Couple(T first, T second)
            : base(first, second)
        {
        }
    }
}
