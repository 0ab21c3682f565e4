/*
 * Shows one log event in a dialog with a grid of its properties that the user can edit, the linked
 * contact's business card image, and buttons that open the linked mail or contact. The constructor
 * builds a LogEventProperty in _details for each of the event's properties and fills the grid in
 * the same order. It saves the card to a uniquely named PNG and disables buttons whose item can't
 * be found. Grid edits update _details and record backtrack entries, and Apply or Report writes
 * _details back to the event. If displaying an item throws, the form sets a flag and closes so the
 * caller can read the Required properties, and closing deletes the image file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using RenmeRa.ComMarshalling;
using RenmeRa.Engine.EventLog;
using RenmeRa.Extensions;
using RenmeRa.Properties;
using Redemption;

namespace RenmeRa.Forms
{
   internal partial class LogEventForm : ParentForm
{
#region Fields

      private readonly LogEvent _logEvent;
      /// <summary>
      /// Holds one entry per accepted cell edit, in edit order; EditedProperties reduces them to
      /// the properties touched.
      /// </summary>
      private readonly List<DetailBacktrackEntry> _backtrackEntries;
      /// <summary>
      /// Index i matches grid row i, which the cell handler relies on.
      /// </summary>
      private readonly LogEventPropertyCollection _details;
      /// <summary>
      /// The Guid gives each open form its own file, so closing one form deletes only its own
      /// image.
      /// </summary>
      private readonly string _businessCardImagePath;

      /// <summary>
      /// These flags are set only when Display throws. The Close button clears them.
      /// </summary>
      private bool _openMailInspector;
      private bool _openContactInspector;

#endregion

		#region Constructors

      public LogEventForm(LogEvent aLogEvent)
		{
         // An exception in any step is logged, and the steps after it are skipped.
         try
         {
            _logEvent = aLogEvent;
            AddinModule module = AddinModule.CurrentInstance;
            InitializeComponent();
            InitializeAddinSpecificComponents();

            _businessCardImagePath = Path.Combine(AddinModule.CurrentInstance.AddinDirectoryPath, 
               String.Format("ebc_{0}.png", Guid.NewGuid()));

            cynevanLogEventBindingSource.DataSource = _logEvent;

            _details = new LogEventPropertyCollection();
            foreach (LogEventProperty logEventDetail in _logEvent.Properties)
            {
               _details.Add(new LogEventProperty(logEventDetail));
               // The grid has no new-record row, so row i shows property i.
               dataGridView1.Rows.Add(new object[] {logEventDetail.TypeName, logEventDetail.Value});
            }
            lblLogEvent.Text = _logEvent.DetailText;
            btnReport.Enabled = module.CanSendFeedback;

            RDOContactItem rdoContactItem = null;
            try
            {
               // The contact is needed only to render the image, so it is released in the finally
               // even if SaveBusinessCard throws.
               rdoContactItem = _logEvent.GetContactItem(Addin.RdoSession);
               if (rdoContactItem != null)
               {
                  rdoContactItem.SaveBusinessCard(Addin.RdoSession, _businessCardImagePath);
                  ebcPictureBox.ImageLocation = _businessCardImagePath;
               }
               else
               {
                  btnShowContact.Text = Resources.NO_SUCH_CONTACT;
                  btnShowContact.ForeColor = System.Drawing.SystemColors.GrayText;
                  btnShowContact.Enabled = false;
               }
            }
            finally
            {
               SafeMarshal.ReleaseComObject(rdoContactItem);
            }

            RDOMail mailItem = null;
            try
            {
               // The mail is fetched only to test whether it exists, then released at once.
               mailItem = _logEvent.GetMailItem(Addin.RdoSession);
               if (mailItem == null)
               {
                  btnShowMail.Text = Resources.NO_SUCH_MAIL;
                  btnShowMail.ForeColor = System.Drawing.SystemColors.GrayText;
                  btnShowMail.Enabled = false;
               }
            }
            finally
            {
               SafeMarshal.ReleaseComObject(mailItem);
            }

            _backtrackEntries = new List<DetailBacktrackEntry>();
            // The handler is attached only after the grid is filled, so the initial rows cannot
            // add backtrack entries.
            dataGridView1.CellValueChanged += DataGridView_OnCellValueChanged;
            // Apply stays disabled until the first edit that really changes a value.
            applyBtn.Enabled = false;

         }
         catch (Exception ex)
         {
            Addin.LogActivityException(ex);
         }
		}

		#endregion

		#region Event handlers

		private void BtnClose_OnClick(System.Object sender, EventArgs e)
		{
         try
         {
            // Clearing both flags makes a caller that checks the Required properties after this
            // close open no inspector.
            _openMailInspector = _openContactInspector = false;
            Close();
         }
         catch (Exception ex)
         {
            Addin.LogActivityException(ex);
         }
		}

      private void BtnShowMail_OnClick(object sender, EventArgs e)
      {
         try
         {
            RDOMail mailItem = null;
            try
            {
               try
               {
                  // If the lookup returns null, nothing happens and the form stays open. If
                  // Display throws, the flag is set and the form closes, leaving the caller to
                  // open the item.
                  mailItem = _logEvent.GetMailItem(Addin.RdoSession);
                  if (mailItem != null)
                     mailItem.Display(false);
               }
               catch (Exception)
               {
                  _openMailInspector = true;
               }
            }
            finally
            {
               SafeMarshal.ReleaseComObject(mailItem);
            }

            if (_openMailInspector)
               Close();
         }
         catch (Exception exception)
         {
            Addin.LogActivityException(exception);
         }
      }

      private void BtnShowContact_OnClick(object sender, EventArgs e)
      {
         try
         {
            RDOContactItem rdoContactItem = null;
            try
            {
               try
               {
                  // This works the same way as BtnShowMail_OnClick, using the contact and its own
                  // flag.
                  rdoContactItem = _logEvent.GetContactItem(Addin.RdoSession);
                  if (rdoContactItem != null)
                     rdoContactItem.Display(false);
               }
               catch (Exception)
               {
                  _openContactInspector = true;
               }
            }
            finally
            {
               SafeMarshal.ReleaseComObject(rdoContactItem);
            }

            if (_openContactInspector)
               Close();
         }
         catch (Exception exception)
         {
            Addin.LogActivityException(exception);
         }
      }

      /// <summary>
      /// Read by the caller after the form has closed.
      /// </summary>
      public bool OpenContactInspectorRequired
      {
         get { return _openContactInspector; }
      }

      public bool OpenMailInspectorRequired
      {
         get { return _openMailInspector; }
      }

		private void BtnReport_OnClick(object sender, EventArgs e)
		{
         try
         {
            // Edits are applied first so the feedback form sees the current values along with the
            // set of edited properties.
            ApplyDetailChanges(Addin.RdoSession);
            using (ReportFeedbackForm reportFeedbackForm = new ReportFeedbackForm(_logEvent, EditedProperties))
               reportFeedbackForm.ShowDialog();
         }
         catch (Exception ex)
         {
            Addin.LogActivityException(ex);
         }
		}

      private void DataGridView_OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
      {
         try
         {
            DataGridViewRow changedRow = dataGridView1.Rows[e.RowIndex];
            DataGridViewCell changedCell = changedRow.Cells[e.ColumnIndex];

            // Row index maps straight to _details because rows were added in property order and
            // the grid has no new-record row.
            LogEventProperty property = _details[e.RowIndex];
            // A null stored Value or a null cell value is compared safely. A change to the same
            // text adds no backtrack entry.
            if (!Object.Equals(property.Value, (String)changedCell.Value))
            {
               // The old value is read from property.Value before the next line overwrites it, so
               // this order matters.
               _backtrackEntries.Add(DetailBacktrackEntry.EditionEntry(property, property.Value, (String)changedCell.Value));
               property.Value = (String)changedCell.Value;
               if (!applyBtn.Enabled)
                  applyBtn.Enabled = true;
            }
         }
         catch (Exception ex)
         {
            Addin.LogActivityException(ex);
         }
      }

      /// <summary>
      /// A property edited several times is the same object each time, so it appears once in the
      /// set.
      /// </summary>
      private HashSet<LogEventProperty> EditedProperties
      {
         get
         {
            var result = new HashSet<LogEventProperty>();
            foreach (var backtrackEntry in _backtrackEntries)
            {
               result.Add(backtrackEntry.Detail);
            }
            return result;
         }
      }

      private void BtnApply_OnClick(object sender, EventArgs e)
      {
         try
         {
            ApplyDetailChanges(Addin.RdoSession);
         }
         catch (Exception ex)
         {
            Addin.LogActivityException(ex);
         }
      }

      private void ApplyDetailChanges(RDOSession rdoSession)
      {
         // _backtrackEntries is not cleared here, so EditedProperties keeps listing edits that
         // were already applied.
         _logEvent.Properties = _details;
         _logEvent.ApplyProperties(rdoSession);
         applyBtn.Enabled = false;
      }

#endregion

      private void CynevanLogEventForm_FormClosed(object sender, FormClosedEventArgs e)
      {
         try
         {
            // File.Delete does not throw when the file is missing, as with an event that has no
            // contact. Any other error, including a null path left by a failed constructor, is
            // logged.
            File.Delete(_businessCardImagePath);
         }
         catch (Exception ex)
         {
            Addin.LogActivityException(ex);
         }
      }

   }
}
