/*
 * Holds a postal address string with its Outlook mailing address type; the constructor only
 * assigns both properties and logs through the add-in instance any exception raised.
 */
using System;
using Microsoft.Office.Interop.Outlook;

namespace RenmeRa.Engine
{
    public class TypedPostalAddress
    {
        public string Address { get; set; }
        public OlMailingAddress Type { get; set; }

        public TypedPostalAddress(string address, OlMailingAddress type)
        {
            try
            {
                Address = address;
                Type = type;
            }
            catch (System.Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }
    }
}
