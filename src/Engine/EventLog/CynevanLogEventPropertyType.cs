/*
 * Names the kinds of contact field that a log event property can refer to, as one enum whose
 * values count up from 0 in the order they are declared.
 */
namespace RenmeRa.Engine.EventLog
{
    /// <summary>
    /// The contact property a log event property stands for.
    /// </summary>
    public enum CynevanLogEventPropertyType
    {
        /// <summary>
        /// Zero, so a default value means that no property is named.
        /// </summary>
        CynevanPropertyNone = 0,
        CynevanPropertyFullName,
        CynevanPropertyFirstName,
        CynevanPropertyLastName,
        CynevanPropertyJobTitle,
        CynevanPropertyCompanyName,
        /// <summary>
        /// The three e-mail slots get the values 6, 7 and 8.
        /// </summary>
        CynevanPropertyEmailAddress1,
        CynevanPropertyEmailAddress2,
        CynevanPropertyEmailAddress3,
        CynevanPropertyPhoneAssistant,
        CynevanPropertyPhoneBusiness,
        CynevanPropertyPhoneBusinessFax,
        CynevanPropertyPhoneCallback,
        CynevanPropertyPhoneCar,
        CynevanPropertyPhoneHome,
        CynevanPropertyPhoneHomeFax,
        CynevanPropertyPhoneMobile,
        CynevanPropertyPhoneOther,
        CynevanPropertyPhoneOtherFax,
        CynevanPropertyPhonePager,
        CynevanPropertyPhonePrimary,
        CynevanPropertyPhoneRadio,
        CynevanPropertyPhoneTelex,
        CynevanPropertyPhoneTty,
        CynevanPropertyUrlBusiness,
        CynevanPropertyUrlHome,
        CynevanPropertyUrlDefault,
        CynevanPropertyAddressBusiness,
        CynevanPropertyAddressHome,
        CynevanPropertyAddressHomeOther,
        /// <summary>
        /// The last member has the value 30. A member inserted above it shifts every value that
        /// follows it.
        /// </summary>
        CynevanPropertyUserProperty,
    }
}
