using System.Collections.Generic;
using System.Windows.Forms;
using RenmeRa.Forms.Messages;
using RenmeRa.Properties;

namespace RenmeRa.Forms
{
    /// <summary>
    /// Lets the user choose which of the profile's addresses identifies them to the server. The
    /// default account's address comes first and is selected; OK answers with SelectedAddress.
    /// </summary>
    public class SelectMainAddressForm : ParentMessageForm
    {
        private readonly ListBox _listBoxAddresses = new ListBox { Height = 120 };

        public SelectMainAddressForm(string defaultAddress, List<string> otherAddresses)
            : base(CynevanFormKind.Question)
        {
            if (!string.IsNullOrEmpty(defaultAddress))
            {
                _listBoxAddresses.Items.Add(defaultAddress);
            }
            foreach (var address in otherAddresses)
            {
                if (!_listBoxAddresses.Items.Contains(address))
                {
                    _listBoxAddresses.Items.Add(address);
                }
            }
            var ok = MessageButton(DialogResult.OK);
            LayoutMessage(Resources.SELECT_AN_ADDRESS, new Control[] { _listBoxAddresses },
                ok, MessageButton(DialogResult.Cancel));

            // OK needs a selection; a double click on an address chooses it.
            _listBoxAddresses.SelectedIndexChanged += (sender, e) => ok.Enabled = _listBoxAddresses.SelectedIndex >= 0;
            _listBoxAddresses.DoubleClick += (sender, e) => { if (ok.Enabled) ok.PerformClick(); };
            ok.Enabled = false;
            if (_listBoxAddresses.Items.Count > 0)
            {
                _listBoxAddresses.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The address selected, or null when there is none.
        /// </summary>
        public string SelectedAddress
        {
            get { return _listBoxAddresses.SelectedItem as string; }
        }
    }
}
