/*
 * A modal Windows Forms dialog that edits two string lists, blocked email domains and blocked
 * email addresses. The constructor copies the given sequences into private lists and fills two
 * sorted, multi-select list boxes. Each add, edit or remove first changes the private list and
 * then rebuilds the matching list box from it, so the list box is only a view of the list.
 * Buttons, double-clicks and a right-click menu all lead to the same six operations, and shared
 * handlers pick the domain or address side by comparing the sender with a control field. The
 * caller reads the result through Domains and Addresses once OK has set DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace RenmeRa.Forms {
	public class BlacklistForm : ParentForm {
		/// <summary>
		/// Backing lists for the two boxes. Every change goes here first and the box is redrawn
		/// from it, and the public properties return these same instances.
		/// </summary>
		private readonly List<string> _domains;
		private readonly List<string> _addresses;

		private IContainer components;
		private Label label1;
		private ListBox domainListBox;
		private Label label2;
		private ListBox addressListBox;
		private Button btnAddDomain;
		private Button btnEditDomain;
		private Button btnRemoveDomain;
		private Button btnRemoveAddress;
		private Button btnEditAddress;
		private Button btnAddAddress;
		private Button btnCancel;
		private Button btnOK;

		#region Constructor
		/// <summary>
		/// InitializeComponent must run before the list boxes are filled. A null argument makes the
		/// List constructor throw; the exception is only logged, so the form still opens, with that
		/// field left null.
		/// </summary>
		public BlacklistForm (IEnumerable<string> domains, IEnumerable<string> addresses) {
			try {
				InitializeComponent();
				InitializeAddinSpecificComponents();
				_domains = new List<string>(domains);
				domainListBox.Items.AddRange(_domains.ToArray());
				_addresses = new List<string>(addresses);
				addressListBox.Items.AddRange(_addresses.ToArray());
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		#endregion

		#region Methods to add/edit/remove a domain

		/// <summary>
		/// Opens the editor in domain mode and appends the input only if the list does not already
		/// hold it. List.Contains compares strings ordinally, so "Example.com" and "example.com"
		/// count as different entries.
		/// </summary>
		private void AddDomain () {
			try {
				var addForm = new EditAddressForm(EditAddressForm.ObjectType.EmailDomain);
				if (addForm.ShowDialog() != DialogResult.OK) {
					return;
				}
				if (_domains.Contains(addForm.Input)) {
					MessageBox.Show(Properties.Resources.DOMAIN_ALREADY_BLACKLISTED, Properties.Resources.CYNEVAN_BLACKLIST_MANAGEMENT);
				}
				else {
					_domains.Add(addForm.Input);
					// Clearing and refilling the box from the list keeps both in step. Because the
					// box is Sorted, the new entry shows in alphabetical position even though it
					// sits at the end of the list.
					domainListBox.Items.Clear();
					domainListBox.Items.AddRange(_domains.ToArray());
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		/// <summary>
		/// Replaces the old value with the dialog's input without the duplicate check AddDomain
		/// makes. Remove drops only the first equal entry.
		/// </summary>
		private void EditDomain (string domain) {
			try {
				var editForm = new EditAddressForm(EditAddressForm.ObjectType.EmailDomain, domain);
				if (editForm.ShowDialog() != DialogResult.OK) {
					return;
				}
				_domains.Remove(domain);
				_domains.Add(editForm.Input);
				domainListBox.Items.Clear();
				domainListBox.Items.AddRange(_domains.ToArray());
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		/// <summary>
		/// Removes each given value, where values missing from the list are ignored. The box is
		/// rebuilt after each removal, which also clears its selection.
		/// </summary>
		private void RemoveDomains (IEnumerable<string> domains) {
			try {
				foreach (var domain in domains) {
					_domains.Remove(domain);
					domainListBox.Items.Clear();
					domainListBox.Items.AddRange(_domains.ToArray());
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		#endregion

		#region Methods to add/edit/remove an address

		/// <summary>
		/// Address version of AddDomain, using the address editor mode and the address messages.
		/// </summary>
		private void AddAddress () {
			try {
				var addForm = new EditAddressForm(EditAddressForm.ObjectType.EmailAddress);
				if (addForm.ShowDialog() != DialogResult.OK) {
					return;
				}
				if (_addresses.Contains(addForm.Input)) {
					MessageBox.Show(Properties.Resources.ADDRESS_ALREADY_BLACKLISTED, Properties.Resources.CYNEVAN_BLACKLIST_MANAGEMENT);
				}
				else {
					_addresses.Add(addForm.Input);
					addressListBox.Items.Clear();
					addressListBox.Items.AddRange(_addresses.ToArray());
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		/// <summary>
		/// Address version of EditDomain: the old entry is removed and the input appended, with no
		/// duplicate check.
		/// </summary>
		private void EditAddress (string address) {
			try {
				var editForm = new EditAddressForm(EditAddressForm.ObjectType.EmailAddress, address);
				if (editForm.ShowDialog() != DialogResult.OK) {
					return;
				}
				_addresses.Remove(address);
				_addresses.Add(editForm.Input);
				addressListBox.Items.Clear();
				addressListBox.Items.AddRange(_addresses.ToArray());
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		/// <summary>
		/// Address version of RemoveDomains. As there, the argument must not be the box's live
		/// SelectedItems, because Items.Clear changes that collection during the loop.
		/// </summary>
		private void RemoveAddresses (IEnumerable<string> addresses) {
			try {
				foreach (var address in addresses) {
					_addresses.Remove(address);
					addressListBox.Items.Clear();
					addressListBox.Items.AddRange(_addresses.ToArray());
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		#endregion

		#region Event handler
		/// <summary>
		/// One handler serves both Add buttons; the sender decides which list is edited, and any
		/// other sender does nothing.
		/// </summary>
		private void OnClickAddButton (object sender, EventArgs e) {
			try {
				if (sender == btnAddDomain) {
					AddDomain();
				}
				else if (sender == btnAddAddress) {
					AddAddress();
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		/// <summary>
		/// In a multi-select box SelectedItem gives just one of the selected items, so only that
		/// entry is edited. A message is shown when nothing is selected.
		/// </summary>
		private void OnClickEditButton (object sender, EventArgs e) {
			try {
				if (sender == btnEditDomain) {
					var domain = domainListBox.SelectedItem as string;
					if (domain == null) {
						MessageBox.Show(Properties.Resources.NO_DOMAIN_SELECTED, Properties.Resources.CYNEVAN_BLACKLIST_MANAGEMENT);
						return;
					}
					EditDomain(domain);
				}
				else if (sender == btnEditAddress) {
					var address = addressListBox.SelectedItem as string;
					if (address == null) {
						MessageBox.Show(Properties.Resources.NO_ADDRESS_SELECTED, Properties.Resources.CYNEVAN_BLACKLIST_MANAGEMENT);
						return;
					}
					EditAddress(address);
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		private void OnClickRemoveButton (object sender, EventArgs e) {
			try {
				if (sender == btnRemoveDomain) {
					var collection = domainListBox.SelectedItems;
					if (collection.Count == 0) {
						MessageBox.Show(Properties.Resources.NO_DOMAIN_SELECTED_N, Properties.Resources.CYNEVAN_BLACKLIST_MANAGEMENT);
						return;
					}
					// ToList copies the selection before RemoveDomains clears the box's items,
					// which would otherwise change the collection being read.
					var domains = collection.Cast<object>().Select(o => o as string).ToList();
					RemoveDomains(domains);
				}
				else if (sender == btnRemoveAddress) {
					var collection = addressListBox.SelectedItems;
					if (collection.Count == 0) {
						MessageBox.Show(Properties.Resources.NO_ADDRESS_SELECTED_N, Properties.Resources.CYNEVAN_BLACKLIST_MANAGEMENT);
						return;
					}
					var addresses = collection.Cast<object>().Select(o => o as string).ToList();
					RemoveAddresses(addresses);
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		/// <summary>
		/// Double-clicking with nothing selected starts an add; with a selection it edits the item
		/// SelectedItem returns.
		/// </summary>
		private void OnDoubleClickListBox (object sender, EventArgs e) {
			try {
				if (sender == domainListBox) {
					var domain = domainListBox.SelectedItem as string;
					if (domain == null)
						AddDomain();
					else
						EditDomain(domain);
				}
				else if (sender == addressListBox) {
					var address = addressListBox.SelectedItem as string;
					if (address == null)
						AddAddress();
					else
						EditAddress(address);
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		/// <summary>
		/// Only a right button press builds a new context menu. Add is always offered. If nothing
		/// is selected, the row under the pointer is used: right-clicking the third row with no
		/// selection gives a one-item list holding that row's text. A click below the last row
		/// makes IndexFromPoint return -1, so only Add appears. With two rows selected, Edit
		/// targets the first and Remove targets both.
		/// </summary>
		private void OnMouseDownListBox (object sender, MouseEventArgs e) {
			try {
				if (e.Button != MouseButtons.Right)
					return;
				if (sender == domainListBox) {
					var collection = domainListBox.SelectedItems;
					var domains = collection.Cast<object>().Select(o => o as string).ToList();
					var contextMenu = new ContextMenu();
					contextMenu.MenuItems.Add(new MenuItem(Properties.Resources.MENUITEM_ADD, OnRightClickAddDomain));
					if (domains.Count == 0) {
						var index = domainListBox.IndexFromPoint(e.Location);
						if (index >= 0)
							domains.Add(domainListBox.Items[index] as string);
					}
					if (domains.Count > 0) {
						// Tag carries the data to the click handler: a single string for Edit, the
						// whole List<string> for Remove.
						var menuItem = new MenuItem(Properties.Resources.MENUITEM_EDIT, OnRightClickEditDomain) {Tag = domains[0]};
						contextMenu.MenuItems.Add(menuItem);
						menuItem = new MenuItem(Properties.Resources.MENUITEM_REMOVE, OnRightClickRemoveDomains) {Tag = domains};
						contextMenu.MenuItems.Add(menuItem);
					}
					contextMenu.Show(domainListBox, e.Location, LeftRightAlignment.Right);
				}
				else if (sender == addressListBox) {
					var collection = addressListBox.SelectedItems;
					var addresses = collection.Cast<object>().Select(o => o as string).ToList();
					var contextMenu = new ContextMenu();
					contextMenu.MenuItems.Add(new MenuItem(Properties.Resources.MENUITEM_ADD, OnRightClickAddAddress));
					if (addresses.Count == 0) {
						var index = addressListBox.IndexFromPoint(e.Location);
						if (index >= 0)
							addresses.Add(addressListBox.Items[index] as string);
					}
					if (addresses.Count > 0) {
						var menuItem = new MenuItem(Properties.Resources.MENUITEM_EDIT, OnRightClickEditAddress) {Tag = addresses[0]};
						contextMenu.MenuItems.Add(menuItem);
						menuItem = new MenuItem(Properties.Resources.MENUITEM_REMOVE, OnRightClickRemoveAddresses) {Tag = addresses};
						contextMenu.MenuItems.Add(menuItem);
					}
					contextMenu.Show(addressListBox, e.Location, LeftRightAlignment.Right);
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		private void OnRightClickAddDomain (object sender, EventArgs e) {
			try {
				AddDomain();
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		/// <summary>
		/// Reads the domain stored in Tag when the menu was built, not the current selection.
		/// </summary>
		private void OnRightClickEditDomain (object sender, EventArgs e) {
			try {
				var menuItem = sender as MenuItem;
				if (menuItem != null) {
					var domain = menuItem.Tag as string;
					EditDomain(domain);
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		private void OnRightClickRemoveDomains (object sender, EventArgs e) {
			try {
				var menuItem = sender as MenuItem;
				if (menuItem != null) {
					// The cast must match the List<string> stored in Tag by OnMouseDownListBox.
					// Any other type yields null, and the foreach in RemoveDomains then throws,
					// which is only logged.
					var domains = menuItem.Tag as List<string>;
					RemoveDomains(domains);
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		private void OnRightClickAddAddress (object sender, EventArgs e) {
			try {
				AddAddress();
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		/// <summary>
		/// Edits the address stored in the menu item's Tag.
		/// </summary>
		private void OnRightClickEditAddress (object sender, EventArgs e) {
			try {
				var menuItem = sender as MenuItem;
				if (menuItem != null) {
					var address = menuItem.Tag as string;
					EditAddress(address);
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}

		/// <summary>
		/// Same Tag contract as OnRightClickRemoveDomains, for the address list.
		/// </summary>
		private void OnRightClickRemoveAddresses (object sender, EventArgs e) {
			try {
				var menuItem = sender as MenuItem;
				if (menuItem != null) {
					var addresses = menuItem.Tag as List<string>;
					RemoveAddresses(addresses);
				}
			}
			catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		#endregion

		#region properties
		/// <summary>
		/// Returns the live list rather than a copy, so changes the caller makes after reading it
		/// also change this form's state.
		/// </summary>
		public List<string> Domains {
			get {
				return _domains;
			}
		}

		public List<string> Addresses {
			get {
				return _addresses;
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// Setting DialogResult before Close makes ShowDialog return OK. Cancel needs no handler,
		/// since its button's DialogResult closes the dialog.
		/// </summary>
		private void OnOk (object sender, EventArgs e) {
			try {
				DialogResult = DialogResult.OK;
				Close();
			} catch (Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		#endregion

		#region Designer

		/// <summary>
		/// Disposes the container only on an explicit dispose, then defers to the base form.
		/// </summary>
		protected override void Dispose (bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Text, sizes and positions come from the form's resource file through ApplyResources. The
		/// same handlers are attached to pairs of controls, which is why each handler checks the
		/// sender.
		/// </summary>
		private void InitializeComponent () {
			var resources = new ComponentResourceManager(typeof(BlacklistForm));
			label1 = new Label();
			domainListBox = new ListBox();
			label2 = new Label();
			addressListBox = new ListBox();
			btnAddDomain = new Button();
			btnEditDomain = new Button();
			btnRemoveDomain = new Button();
			btnRemoveAddress = new Button();
			btnEditAddress = new Button();
			btnAddAddress = new Button();
			btnCancel = new Button();
			btnOK = new Button();
			// Layout is suspended while controls are created and configured, then resumed once at
			// the end.
			SuspendLayout();
			// label1
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// domainListBox
			domainListBox.FormattingEnabled = true;
			resources.ApplyResources(domainListBox, "domainListBox");
			domainListBox.Name = "domainListBox";
			// MultiSimple lets each click toggle an item without modifier keys, so the remove
			// handlers may receive several items. Sorted keeps the display alphabetical whatever
			// the list order.
			domainListBox.SelectionMode = SelectionMode.MultiSimple;
			domainListBox.Sorted = true;
			domainListBox.DoubleClick += OnDoubleClickListBox;
			domainListBox.MouseDown += OnMouseDownListBox;
			// label2
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// addressListBox
			addressListBox.FormattingEnabled = true;
			resources.ApplyResources(addressListBox, "addressListBox");
			addressListBox.Name = "addressListBox";
			addressListBox.SelectionMode = SelectionMode.MultiSimple;
			addressListBox.Sorted = true;
			addressListBox.DoubleClick += OnDoubleClickListBox;
			addressListBox.MouseDown += OnMouseDownListBox;
			// btnAddDomain
			resources.ApplyResources(btnAddDomain, "btnAddDomain");
			btnAddDomain.Name = "btnAddDomain";
			btnAddDomain.UseVisualStyleBackColor = true;
			btnAddDomain.Click += OnClickAddButton;
			// btnEditDomain
			resources.ApplyResources(btnEditDomain, "btnEditDomain");
			btnEditDomain.Name = "btnEditDomain";
			btnEditDomain.UseVisualStyleBackColor = true;
			btnEditDomain.Click += OnClickEditButton;
			// btnRemoveDomain
			resources.ApplyResources(btnRemoveDomain, "btnRemoveDomain");
			btnRemoveDomain.Name = "btnRemoveDomain";
			btnRemoveDomain.UseVisualStyleBackColor = true;
			btnRemoveDomain.Click += OnClickRemoveButton;
			// btnRemoveAddress
			resources.ApplyResources(btnRemoveAddress, "btnRemoveAddress");
			btnRemoveAddress.Name = "btnRemoveAddress";
			btnRemoveAddress.UseVisualStyleBackColor = true;
			btnRemoveAddress.Click += OnClickRemoveButton;
			// btnEditAddress
			resources.ApplyResources(btnEditAddress, "btnEditAddress");
			btnEditAddress.Name = "btnEditAddress";
			btnEditAddress.UseVisualStyleBackColor = true;
			btnEditAddress.Click += OnClickEditButton;
			// btnAddAddress
			resources.ApplyResources(btnAddAddress, "btnAddAddress");
			btnAddAddress.Name = "btnAddAddress";
			btnAddAddress.UseVisualStyleBackColor = true;
			btnAddAddress.Click += OnClickAddButton;
			// btnCancel
			btnCancel.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(btnCancel, "btnCancel");
			btnCancel.Name = "btnCancel";
			btnCancel.UseVisualStyleBackColor = true;
			// btnOK
			resources.ApplyResources(btnOK, "btnOK");
			btnOK.Name = "btnOK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += OnOk;
			// BlacklistForm
			AcceptButton = btnOK;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			Controls.Add(btnRemoveAddress);
			Controls.Add(btnEditAddress);
			Controls.Add(btnAddAddress);
			Controls.Add(btnRemoveDomain);
			Controls.Add(btnEditDomain);
			Controls.Add(btnAddDomain);
			Controls.Add(addressListBox);
			Controls.Add(label2);
			Controls.Add(domainListBox);
			Controls.Add(label1);
			Name = "BlacklistForm";
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
