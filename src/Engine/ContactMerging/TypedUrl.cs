/*
 * Holds a URL as a type label plus an identifier. The pair is either given directly or parsed from
 * a vCard extended type whose value is "TYPE:identifier", and FormattedType prefixes the type with
 * "URL:".
 */
using System;
using Thought.vCards;

namespace RenmeRa.Engine.ContactMerging
{
	public class TypedUrl
	{
		public TypedUrl(string type, string id)
		{
			Type = type;
			Identifier = id;
		}

		/// <summary>
		/// Drops the name's first two characters before comparing to radix, so "X-URL" yields
		/// "URL"; a name shorter than two characters throws. The value "home:a:b" splits at its
		/// first colon into Type "HOME" and Identifier "a:b".
		/// </summary>
		protected TypedUrl(vCardExtendedType extendedType, string radix)
		{
			string radixName = extendedType.Name.Substring(2);
			if (radixName != radix)
			{
				throw new ArgumentException("The extended type does not start with '" + radix + ":'");
			}
			var valueString = extendedType.Value as string;

			if (valueString == null)
			{
				throw new Exception("The VCARD Extended Type argument has no value!");
			}

			var idx = valueString.IndexOf(':');
			if (idx < 0)
			{
				throw new Exception("The VCARD Extended Type does not containt the expected ':' separator");
			}
			Type = valueString.Substring(0, idx).ToUpperInvariant();
			Identifier = valueString.Substring(idx + 1);
		}

		public TypedUrl(vCardExtendedType extendedType) : this(extendedType, "URL") { }

		public string Type { get; private set; }

		public string Identifier { get; private set; }

		/// <summary>
		/// The value "URL:&lt;TYPE&gt;" is what will be used as a
		/// a type label when this object is converted to a vcard
		/// </summary>
		public virtual string FormattedType { get { return "URL:" + Type; } }
	}
}
