/*
 * Represents a social network identifier as a TypedUrl whose formatted type carries an "ID:"
 * prefix.
 */
using Thought.vCards;

namespace RenmeRa.Engine.ContactMerging
{
	public class SocialNetworkIdentifier: TypedUrl
	{
		public SocialNetworkIdentifier(string type, string id)
			:base(type, id)
		{
		}

        public SocialNetworkIdentifier(vCardExtendedType extendedType)
            : base(extendedType, "ID")
        {
        }


        public override string FormattedType
        {
            get
            {
                // For example, a Type of "twitter" yields "ID:twitter".
                return "ID:" + Type;
            }
			
		}


    }
}
