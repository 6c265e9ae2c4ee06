/*
 * Edits a set of network credentials kept as the Tag of each list view item, so the list view is
 * the only store and the Credentials property converts between it and a sequence. The setter fills
 * the list, and the getter rebuilds a sequence from the Tags in list order on every read.
 * Selecting an item copies its values into the text boxes and switches to Save mode. The
 * new-credential handler clears the fields and switches back to Add mode. Add and Save validate
 * before writing, Done hands the whole sequence to ServiceManagerBO, and Remove refuses a
 * credential that any server still names.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using GalraNo.ServiceManager.BL.Console.Configuration;
using GalraNo.ServiceManager.Plugin.Framework;

namespace GalraNo.ServiceManager.Console.Dialogs
{
    public partial class NetworkCredentialsForm : Form
    {
        public NetworkCredentialsForm(IEnumerable<NetworkCredential> credentials)
        {
            // Must run before the Credentials setter, which fills _credentialListView and needs it
            // created.
            InitializeComponent();
            this.Credentials = credentials;
        }

        #region Event Handlers

        private void OnFormLoad(object sender, EventArgs e)
        {
            try
            {
                // The Add and Save buttons share one location, so toggling Visible swaps which one
                // the user sees; with nothing selected at load the form opens in Add mode.
                _addCredentialButton.Visible = _credentialListView.SelectedItems.Count == 0;
                _saveCredentialButton.Visible = _credentialListView.SelectedItems.Count != 0;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to ");
            }
        }

        private void OnItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Guards the index against the current Credentials sequence, whose order matches the
            // list items because both come from _credentialListView.Items. When the list is empty,
            // Credentials is null, so it is checked before Count() is called.
            if(Credentials != null && Credentials.Count() > e.ItemIndex)
            {
                // The event also fires for the item losing selection, so this return skips that
                // case and leaves the fields alone when nothing remains selected.
                if (_credentialListView.SelectedItems.Count == 0) return;
                
                _addCredentialButton.Visible = false;
                _saveCredentialButton.Visible = true;

                // Disable profile name textbox
                _credentialNameTextBox.ReadOnly = true;
                _credentialNameTextBox.BackColor = SystemColors.Window;

                // Each ElementAt call reads Credentials again, which rebuilds the sequence from
                // the list items each time; the five reads see the same data because nothing
                // changes the list in between.
                _credentialNameTextBox.Text = Credentials.ElementAt(e.ItemIndex).Name;
                _usernameTextBox.Text = Credentials.ElementAt(e.ItemIndex).Username;
                _passwordTextBox.Text = Credentials.ElementAt(e.ItemIndex).Password;
                _password2TextBox.Text = Credentials.ElementAt(e.ItemIndex).Password;
                _domainTextBox.Text = Credentials.ElementAt(e.ItemIndex).Domain;
            }
        }

        private void OnAddButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Validate reports its own message and sets focus, so a false result just stops
                // here.
                if (!Validate()) return;

                foreach (ListViewItem item in _credentialListView.Items)
                {
                    NetworkCredential netCred = (NetworkCredential)item.Tag;
                    // Names are compared after trimming and upper-casing, so "Admin " entered when
                    // "ADMIN" exists is rejected as a duplicate.
                    if (netCred.Name.Trim().ToUpper() == _credentialNameTextBox.Text.Trim().ToUpper())
                    {
                        MessageBox.Show(this, "Network Credential name already exists. Please choose a different credential name.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        _credentialNameTextBox.Focus();
                        return;
                    }
                }

                NetworkCredential credentialName = new NetworkCredential(_credentialNameTextBox.Text, _usernameTextBox.Text, _passwordTextBox.Text, _domainTextBox.Text);
                // Only the name is put in the item's visible text; the full credential travels in
                // Tag, which the Credentials getter reads back.
                ListViewItem li = new ListViewItem(new string[] { credentialName.Name }, 0);
                li.Tag = credentialName;
                _credentialListView.Items.Add(li);

                //Create new credential
                OnNewCredentialButtonClick(this, null);
            }
            catch (Exception ex)
            {
                GalraNo.ServiceManager.Plugin.Framework.ErrorHandler.HandleException(ex, "Failed to add Network Credential.");
            }
        }


        private void OnSaveCredentialClick(object sender, EventArgs e)
        {
            if (!Validate()) return;

            try
            {
                // Only the Tag is replaced, so the item's visible text keeps the old name; the
                // name box is read-only in edit mode, so the two stay the same.
                _credentialListView.Items[_credentialListView.SelectedItems[0].Index].Tag = new NetworkCredential(_credentialNameTextBox.Text, _usernameTextBox.Text, _passwordTextBox.Text, _domainTextBox.Text);
                
                //Create new credential
                OnNewCredentialButtonClick(this, null);
            }
            catch (Exception ex)
            {
                GalraNo.ServiceManager.Plugin.Framework.ErrorHandler.HandleException(ex, "Failed to save Network Credential.");
            }

        }


        private void OnDoneClicked(object sender, EventArgs e)
        {
            try
            {
                // Go ahead and save
                ServiceManagerBO.Instance.SaveNetworkCredentials(this.Credentials);
            }
            catch (Exception ex)
            {
                    GalraNo.ServiceManager.Plugin.Framework.ErrorHandler.HandleException(ex, "Fail to save network credential.");
            }
        }

        private void OnRemoveCredentialClick(object sender, EventArgs e)
        {
            try
            {
                if (_credentialListView.SelectedItems.Count == 0) return;
                IEnumerable<Server> servers = ServiceManagerBO.Instance.GetAllAvailableServers();
                // Matches servers by the item's visible text, which holds the credential name,
                // using case-sensitive string equality.
                if (servers.Any(s => s.CredentialName == _credentialListView.SelectedItems[0].Text))
                {
                    MessageBox.Show(this, "Network credential '" + _credentialListView.SelectedItems[0].Text +
                        "' cannot be removed. It is associated with one or more active servers under management.",
                        this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (MessageBox.Show(this, "Removing network credential '" + _credentialListView.SelectedItems[0].Text + "'. Are you sure?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    // Removing the item drops its credential as well, since the Tag is the only
                    // copy this form holds.
                    _credentialListView.SelectedItems[0].Remove();
                    // After removal, either reset the editor to add mode when nothing is left, or
                    // select the first item so the editor shows a valid entry.
                    if (_credentialListView.Items.Count == 0)
                        OnNewCredentialButtonClick(this, null);
                    else
                        _credentialListView.Items[0].Selected = true;
                }
            }
            catch (Exception ex)
            {
                GalraNo.ServiceManager.Plugin.Framework.ErrorHandler.HandleException(ex, "Failed to remove network credential.");
            }
        }

        private void OnNewCredentialButtonClick(object sender, EventArgs e)
        {

            try
            {

                _addCredentialButton.Visible = true;
                _saveCredentialButton.Visible = false;

                // Clearing the selection raises OnItemSelectionChanged, which returns early
                // because nothing is selected, so the fields are reset only by ClearFields below.
                _credentialListView.SelectedItems.Clear();
                ClearFields();


                // Enable profile name textbox
                _credentialNameTextBox.ReadOnly = false;
                _credentialNameTextBox.BackColor = SystemColors.Window;
                _credentialNameTextBox.Focus();
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to create a new server.");
            }
        }
        #endregion

        public IEnumerable<NetworkCredential> Credentials
        {
            get
            {
                // Builds a new snapshot of the Tags on each read, so later list changes don't
                // affect a sequence already returned; Cast throws when enumerated if any Tag is
                // not a NetworkCredential.
                ArrayList cred = new ArrayList();
                foreach (ListViewItem item in _credentialListView.Items)
                    cred.Add(item.Tag);

                if (cred.Count == 0)
                    return null;

                return cred.Cast<NetworkCredential>();
            }
            set
            {
                // Clears before adding, so assigning replaces the whole list; assigning null
                // leaves it empty.
                _credentialListView.Items.Clear();
                if (value == null)
                    return;
                foreach (NetworkCredential n in value)
                {
                    ListViewItem li = new ListViewItem(new string[] { n.Name }, 0);
                    li.Tag = n;
                    _credentialListView.Items.Add(li);
                }


            }
        }

        #region private
        private void ClearFields()
        {
            _credentialNameTextBox.Clear();
            _usernameTextBox.Clear();
            _passwordTextBox.Clear();
            _password2TextBox.Clear();
            _domainTextBox.Clear();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, which shows a message and focuses the
        /// failing box. A blank name, username or password fails, but only the exact empty string
        /// counts, so "   " passes. A password mismatch also clears both password boxes. Domain is
        /// never checked and may be empty.
        /// </summary>
        private bool Validate()
        {
            if (_credentialNameTextBox.Text == string.Empty)
            {
                MessageBox.Show(this, "Profile name cannot be blank.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                _credentialNameTextBox.Focus();
                return false;
            }

            if (_usernameTextBox.Text == string.Empty)
            {
                MessageBox.Show(this, "Username cannot be blank.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                _usernameTextBox.Focus();
                return false;
            }

            if (_passwordTextBox.Text == string.Empty)
            {
                MessageBox.Show(this, "Password cannot be blank.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                _passwordTextBox.Focus();
                return false;
            }

            if (_passwordTextBox.Text != _password2TextBox.Text)
            {
                MessageBox.Show(this, "Password must match.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                _passwordTextBox.Text = string.Empty;
                _password2TextBox.Text = string.Empty;
                _passwordTextBox.Focus();
                return false;
            }

            return true;
        }

        #endregion
    }
}
