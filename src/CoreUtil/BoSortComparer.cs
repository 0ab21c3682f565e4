using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenmeRa.CoreUtil
{
	/// <summary>
	/// Compares items by one property value, for sorting bound lists in either direction.
	/// </summary>
	internal class BoSortComparer<T> : IComparer<T>
	{
		private readonly PropertyDescriptor _propDesc;
		private readonly ListSortDirection _direction;

		public BoSortComparer(PropertyDescriptor propDesc, ListSortDirection direction)
		{
			this._propDesc = propDesc;
			this._direction = direction;
		}


		int IComparer<T>.Compare(T x, T y)
		{
			// Get property values
			object xValue = this._propDesc.GetValue(x);
			object yValue = this._propDesc.GetValue(y);
			return CompareValues(xValue, yValue, this._direction);
		}

		private int CompareValues(object xValue, object yValue, ListSortDirection aSortDirection)
		{
			int retValue = 0;

			// If values implement IComparable
			if (xValue is IComparable)
			{
				// Null x falls through to the y branch; when both are null, or equal and not
				// IComparable, the result is zero.
				retValue = ((IComparable)xValue).CompareTo(yValue);
			}

				// If only the second value implements IComparable, compare the other way round
			else if (yValue is IComparable)
			{
				// Negated so the sign still reflects x against y, e.g. y.CompareTo(x) = 1 gives
				// -1.
				retValue = -((IComparable)yValue).CompareTo(xValue);
			}

				// Values don't implement IComparable and are not equal, so sort on their string representation,
				// so as to provide some result.
			else if (xValue != null && yValue != null && !xValue.Equals(yValue))
			{
				string xStr = xValue.ToString();
				string yStr = yValue.ToString();
				// Fallback by text only gives a stable order, not a meaningful one; "10" sorts
				// before "9".
				retValue = string.Compare(xStr, yStr, StringComparison.CurrentCultureIgnoreCase);
			}

			if (aSortDirection == ListSortDirection.Ascending)
			{
				return retValue;
			}
			// Descending simply flips the sign of the ascending result.
			return retValue * -1;
		}

	}
}
