/*
 * Maps vCard postal addresses onto Redemption and decides how two vCard addresses relate.
 * MailingAddressType picks a Redemption mailing address slot from the vCard address kind.
 * IsSameAddressThan and IsMoreCompleteAddressThan both reduce street, city, postal code, region
 * and country through NeutralizedPostalAddressItem before comparing. Both write their reasoning to
 * the trace log one indent level deeper and restore the caller's level in finally. Neither throws:
 * any exception, such as one from a null argument, is logged to the add-in's activity log and
 * returns false.
 */
using System;

using Thought.vCards;
using Redemption;
using RenmeRa.CoreUtil.Trace;

namespace RenmeRa.Extensions
{
    /// <summary>
    /// Extension methods for the <c>vCardDeliveryAddress</c> class
    /// </summary>
    public static class VCardDeliveryAddressExtensions
    {
        /// <summary>
        /// Return the Redemption mailing address type corresponding to the vCard delivery address type
        /// </summary>
        /// <param name="address">The vCard address</param>
        /// <returns>The matching delivery address</returns>
        public static rdoMailingAddress MailingAddressType(this vCardDeliveryAddress address)
        {
            // Only the exact Home and Work values map to rdoHome and rdoBusiness; any other
            // AddressType value lands in rdoOther.
            switch (address.AddressType)
            {
                case vCardDeliveryAddressTypes.Home:
                    {
                        return rdoMailingAddress.rdoHome;
                    }
                case vCardDeliveryAddressTypes.Work:
                    {
                        return rdoMailingAddress.rdoBusiness;
                    }
                default:
                    {
                        return rdoMailingAddress.rdoOther;
                    }
            }
        }

        #region Address comparison

        /// <summary>
        /// Check if address matches the given other address
        /// </summary>
        /// <param name="address">The reference address</param>
        /// <param name="otherAddress">TThe tested address</param>
        /// <returns><c>true</c> if the reference address is exactly the same than the tested one,
        /// otherwise <c>false</c></returns>
        public static bool IsSameAddressThan(this vCardDeliveryAddress address, vCardDeliveryAddress otherAddress)
        {
            // The level is captured before Indent so that finally can restore it on every exit,
            // including the early returns and the catch path. Without this, each call would leave
            // the trace log one level deeper.
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation(
                    "Test if address '{0}' is same than '{1}'",
                    address,
                    otherAddress);

                // Indent logs
                TraceUtil.Indent();

                // Fields are checked in the order street, city, postal code, region, country, and
                // the first mismatch ends the test, so the trace names only that field. The
                // comparison is case-insensitive under the invariant culture, so neutralized forms
                // that differ only in case still count as equal.
                if (string.Compare(address.Street.NeutralizedPostalAddressItem(), otherAddress.Street.NeutralizedPostalAddressItem(), StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    TraceUtil.TraceInformation(
                        "Streets differ");

                    return false;
                }

                if (string.Compare(address.City.NeutralizedPostalAddressItem(), otherAddress.City.NeutralizedPostalAddressItem(), StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    TraceUtil.TraceInformation(
                        "Cities differ");

                    return false;
                }

                if (string.Compare(address.PostalCode.NeutralizedPostalAddressItem(), otherAddress.PostalCode.NeutralizedPostalAddressItem(), StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    TraceUtil.TraceInformation(
                        "Postal codes differ");

                    return false;
                }

                if (string.Compare(address.Region.NeutralizedPostalAddressItem(), otherAddress.Region.NeutralizedPostalAddressItem(), StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    TraceUtil.TraceInformation(
                        "Regions differ");

                    return false;
                }

                if (string.Compare(address.Country.NeutralizedPostalAddressItem(), otherAddress.Country.NeutralizedPostalAddressItem(), StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    TraceUtil.TraceInformation(
                        "Countries differ");

                    return false;
                }

                // Reached only when all five neutralized fields compared equal.
                return true;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
                return false;
            }
            finally
            {
                // Restore indentation
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Check if address is a more complete version than the given other address
        /// </summary>
        /// <param name="address">The reference address</param>
        /// <param name="otherAddress">TThe tested address</param>
        /// <returns><c>true</c> if the reference address is a more complete version than
        /// than the tested one, otherwise <c>false</c></returns>
        public static bool IsMoreCompleteAddressThan(this vCardDeliveryAddress address, vCardDeliveryAddress otherAddress)
        {
            // Decides whether this address could replace otherAddress as a fuller version of it.
            // Each of the five fields falls into one case. If it is empty here, it is ignored even
            // when otherAddress has it. If it is filled here but empty there, it counts as new
            // information. If the values are equal, it counts as an identical field. If they
            // differ, the method returns false at once. Street alone also accepts otherAddress's
            // street as a prefix of this one. Unlike IsSameAddressThan, comparisons use == and so
            // are ordinal and case-sensitive.
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation(
                    "Test if address '{0}' is more complete than '{1}'",
                    address,
                    otherAddress);

                // Indent logs
                TraceUtil.Indent();

                // identicalFields counts fields filled in both addresses with matching values,
                // from 0 to 5. newInformation records that this address adds or extends something
                // otherAddress lacks.
                Int32 identicalFields = 0;
                Boolean newInformation = false;

                #region Compare street

                string firstStreet = address.Street.NeutralizedPostalAddressItem();
                string otherStreet = otherAddress.Street.NeutralizedPostalAddressItem();
                // An empty street here leaves both counters untouched, so a street that only
                // otherAddress has is never a reason to return false.
                if (!String.IsNullOrEmpty(firstStreet))
                {
                    if (String.IsNullOrEmpty(otherStreet))
                    {
                        // New info
                        newInformation = true;
                    }
                    else if (firstStreet == otherStreet)
                    {
                        identicalFields++;
                    }
                    else if (firstStreet.StartsWith(otherStreet))
                    {
                        // Take the more complete definition
                        identicalFields++;
                        // A prefix match counts as both identical and new. If neutralization
                        // leaves the text as shown, '12 Main St Apt 4' against '12 Main St' takes
                        // this branch. The shorter '12 Main St' against '12 Main St Apt 4' returns
                        // false below, because only this address may be the longer one.
                        newInformation = true;

                        TraceUtil.TraceInformation(
                            "Street part is more complete");
                    }
                    else
                    {
                        // Street has been changed, return false
                        TraceUtil.TraceInformation(
                            "Streets differ");

                        return false;
                    }
                }

                #endregion Compare street

                #region Compare cities

                string firstCity = address.City.NeutralizedPostalAddressItem();
                string otherCity = otherAddress.City.NeutralizedPostalAddressItem();
                // City, postal code, region and country follow the street rules without the prefix
                // case, so any change in these fields, even one that only adds characters, returns
                // false.
                if (!String.IsNullOrEmpty(firstCity))
                {
                    if (String.IsNullOrEmpty(otherCity))
                    {
                        // New info
                        newInformation = true;
                    }
                    else if (firstCity == otherCity)
                    {
                        identicalFields++;
                    }
                    else
                    {
                        // City has been changed, return false
                        TraceUtil.TraceInformation(
                            "Cities differ");

                        return false;
                    }
                }

                #endregion Compare cities

                #region Compare postal codes

                string firstPC = address.PostalCode.NeutralizedPostalAddressItem();
                string otherPC = otherAddress.PostalCode.NeutralizedPostalAddressItem();
                if (!String.IsNullOrEmpty(firstPC))
                {
                    if (String.IsNullOrEmpty(otherPC))
                    {
                        // New info
                        newInformation = true;
                    }
                    else if (firstPC == otherPC)
                    {
                        identicalFields++;
                    }
                    else
                    {
                        // Postal code has been changed, return false
                        TraceUtil.TraceInformation(
                            "Postal codes differ");

                        return false;
                    }
                }

                #endregion Compare postal codes

                #region Compare regions

                string firstRegion = address.Region.NeutralizedPostalAddressItem();
                string otherRegion = otherAddress.Region.NeutralizedPostalAddressItem();
                if (!String.IsNullOrEmpty(firstRegion))
                {
                    if (String.IsNullOrEmpty(otherRegion))
                    {
                        // New info
                        newInformation = true;
                    }
                    else if (firstRegion == otherRegion)
                    {
                        identicalFields++;
                    }
                    else
                    {
                        // Region has been changed, return false
                        TraceUtil.TraceInformation(
                            "Regions differ");

                        return false;
                    }
                }

                #endregion Compare regions

                #region Compare countries

                string firstCountry = address.Country.NeutralizedPostalAddressItem();
                string otherCountry = otherAddress.Country.NeutralizedPostalAddressItem();
                if (!String.IsNullOrEmpty(firstCountry))
                {
                    if (String.IsNullOrEmpty(otherCountry))
                    {
                        // New info
                        newInformation = true;
                    }
                    else if (firstCountry == otherCountry)
                    {
                        identicalFields++;
                    }
                    else
                    {
                        // Country has been changed, return false
                        TraceUtil.TraceInformation(
                            "Countries differ");

                        return false;
                    }
                }

                #endregion Compare countries

                #region Check result

                // Five counted fields return false, unless the street match came from a longer
                // street.
                if (identicalFields == 5 && !newInformation)
                {
                    // Addresses are identical
                    TraceUtil.TraceInformation(
                        "Addresses are equal");

                    return false;
                }

                // No field is filled and matching in both addresses, so nothing ties them together
                // even if this one has extra data. Example: this address has only city 'Lyon' and
                // the other only postal code '69001'. That gives identicalFields 0 and
                // newInformation true, yet the result is false.
                if (identicalFields == 0)
                {
                    // Completely different addresses
                    TraceUtil.TraceInformation(
                        "Addresses have nothing in common");

                    return false;
                }

                // After the two checks above, identicalFields is at least 1, so the result equals
                // newInformation. Example, with the values unchanged by neutralization: street '12
                // Main St Apt 4' and city 'Paris' against street '12 Main St', city 'Paris' and
                // postal code '75001'. That gives identicalFields 2 and newInformation true, so
                // the result is true even though the postal code exists only in otherAddress.
                return ((identicalFields > 0) && newInformation);

                #endregion Check result
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
                return false;
            }
            finally
            {
                // Restore indentation
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        #endregion Address comparison
    }
}
