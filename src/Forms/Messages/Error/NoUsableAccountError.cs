/*
 * Error dialog that lists each account of a Redemption RDOAccounts collection in a read-only grid,
 * with its name, its type and whether it counts as usable. The constructor builds the controls and
 * then InitializeData fills the grid. A failure in either is logged and the form is still created,
 * possibly with a partial list.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using RenmeRa.ComMarshalling;
using RenmeRa.Properties;
using Redemption;

#endregion

namespace RenmeRa.Forms.Messages.Error
{
    public class NoUsableAccountError : ParentMessageForm
    {
        private IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private DataGridView dataGridView1;
        private Button buttonOk;
        private DataGridViewTextBoxColumn colAccount;
        private DataGridViewTextBoxColumn colType;
        private DataGridViewCheckBoxColumn colUsable;

        public NoUsableAccountError(RDOAccounts rdoAccounts)
        {
            try
            {
                InitializeComponent();

                InitializeData(rdoAccounts);
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
            }
        }

        private void InitializeData(RDOAccounts rdoAccounts)
        {
            try
            {
                // The account and validity headers come from localized resources at run time; the
                // type column keeps its designer header.
                colAccount.HeaderText = Resources.ACCOUNT;
                colUsable.HeaderText = Resources.VALID;
                // Clearing first keeps the grid from holding rows from any earlier fill.
                dataGridView1.Rows.Clear();
                // Runs from 1 to Count inclusive to match the collection's one-based indexing;
                // with zero accounts the grid stays empty.
                for (var i = 1; i <= rdoAccounts.Count; i++)
                {
                    // Each account is wrapped so it is disposed at the end of its iteration
                    // instead of being held for the dialog's lifetime.
                    using (var account = new ComWrapper<RDOAccount>(rdoAccounts[i]))
                    {
                        var name = account.ComObject.Name;
                        var type = string.Empty;
                        var usable = false;
                        // POP3, IMAP, HTTP and Exchange accounts are marked usable. MAPI, LDAP,
                        // PST and any other type are not, and other types show a localized unknown
                        // label.
                        switch (account.ComObject.AccountType)
                        {
                            case rdoAccountType.atPOP3:
                                type = "POP3";
                                usable = true;
                                break;
                            case rdoAccountType.atIMAP:
                                type = "IMAP";
                                usable = true;
                                break;
                            case rdoAccountType.atHTTP:
                                type = "HTTP";
                                usable = true;
                                break;
                            case rdoAccountType.atExchange:
                                type = "Exchange";
                                usable = true;
                                break;
                            case rdoAccountType.atMAPI:
                                type = "MAPI";
                                usable = false;
                                break;
                            case rdoAccountType.atLDAP:
                                type = "LDAP";
                                usable = false;
                                break;
                            case rdoAccountType.atPST:
                                type = "PST";
                                usable = false;
                                break;
                            default:
                                type = Resources.UNKNOWN;
                                usable = false;
                                break;
                        }

                        // Values follow the column order account, type, usable; the boolean
                        // appears as the colUsable checkbox.
                        dataGridView1.Rows.Add(name, type, usable);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop, so rows added before it stay in the grid.
                Addin.LogActivityException(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region CYNEVAN Code

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(NoUsableAccountError));
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            colAccount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colUsable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            buttonOk = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(dataGridView1)).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // dataGridView1
            // 
            resources.ApplyResources(dataGridView1, "dataGridView1");
            dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            colAccount,
            colType,
            colUsable});
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowTemplate.Height = 24;
            // 
            // colAccount
            // 
            resources.ApplyResources(colAccount, "colAccount");
            colAccount.Name = "colAccount";
            colAccount.ReadOnly = true;
            // 
            // colType
            // 
            resources.ApplyResources(colType, "colType");
            colType.Name = "colType";
            colType.ReadOnly = true;
            // 
            // colUsable
            // 
            colUsable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(colUsable, "colUsable");
            colUsable.Name = "colUsable";
            colUsable.ReadOnly = true;
            // 
            // buttonOk
            // 
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = true;
            // 
            // NoUsableAccountError
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(buttonOk);
            Controls.Add(dataGridView1);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Kind = CynevanFormKind.Error;
            Name = "NoUsableAccountError";
            Controls.SetChildIndex(label1, 0);
            Controls.SetChildIndex(label2, 0);
            Controls.SetChildIndex(label3, 0);
            Controls.SetChildIndex(dataGridView1, 0);
            Controls.SetChildIndex(buttonOk, 0);
            ((System.ComponentModel.ISupportInitialize)(dataGridView1)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
