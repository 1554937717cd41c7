/*
 * A fixed-size Windows Forms dialog collects server URL, login, password and role id, and turns
 * them into a connected IxdadorSession. The public ShowDialog overload fills the fields, clears
 * mSession and blocks in the modal loop. OkButtonClick sets mSession only after Connect returns
 * zero or more, so the overload returns null when the window is closed any other way.
 * ShowDialogOnFailure first tries the same connection without the window and opens it after a
 * negative result or any exception. AddPossibleUrl fills the URL drop-down without repeats.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Lanrinix.IxdadorConnector.Interfaces;
using Lanrinix.IxdadorConnector.Properties;

namespace Lanrinix.IxdadorConnector.Classes
{
    /// <summary>
    /// The login window behind AutorizationDialog: server URL, login, password and role id, with
    /// OK, which connects an IxdadorSession, and Cancel.
    /// </summary>
    [ComVisible(false)]
    internal class AutorizationDialogInternal : Form
    {
        #region Private fields
        private ComboBox mServerUrlBox = new ComboBox();
        private TextBox mLoginBox = new TextBox();
        private TextBox mPasswordBox = new TextBox();
        private NumericUpDown mRoleIdBox = new NumericUpDown();
        /// <summary>
        /// Carries the result from OkButtonClick back to ShowDialog; it stays null unless a
        /// connection succeeded during the current showing.
        /// </summary>
        private IIxdadorSession mSession;
        #endregion Private fields

        #region Constructors
        public AutorizationDialogInternal()
        {
            Text = "Подключение к серверу Ixdador";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            // The height fits four field rows 30 px apart plus the buttons at y 140.
            ClientSize = new Size(380, 175);

            mPasswordBox.UseSystemPasswordChar = true;
            // NumericUpDown's default Maximum is 100, so without this line larger role ids would
            // be rejected.
            mRoleIdBox.Maximum = Int64.MaxValue;

            AddField(0, "Сервер:", mServerUrlBox);
            AddField(1, "Пользователь:", mLoginBox);
            AddField(2, "Пароль:", mPasswordBox);
            AddField(3, "Роль (код):", mRoleIdBox);

            Button vOkButton = new Button();
            vOkButton.Text = "OK";
            vOkButton.SetBounds(200, 140, 80, 25);
            // OK has no DialogResult of its own; only a successful connection sets one, so a
            // failed attempt leaves the window open for correction.
            vOkButton.Click += OkButtonClick;

            Button vCancelButton = new Button();
            vCancelButton.Text = "Отмена";
            // Cancel closes the modal window through its DialogResult without running any code,
            // which leaves mSession null.
            vCancelButton.DialogResult = DialogResult.Cancel;
            vCancelButton.SetBounds(290, 140, 80, 25);

            Controls.Add(vOkButton);
            Controls.Add(vCancelButton);
            // Enter clicks OK and Esc clicks Cancel.
            AcceptButton = vOkButton;
            CancelButton = vCancelButton;
        }
        #endregion Constructors

        /// <summary>
        /// Places a caption at x 10 and its control at x 120 on row aRow, with the caption 3 px
        /// lower so their text lines up. For row 2 the caption goes at y 73 and the control at y
        /// 70.
        /// </summary>
        private void AddField(Int32 aRow, String aCaption, Control aControl)
        {
            Label vLabel = new Label();
            vLabel.Text = aCaption;
            vLabel.SetBounds(10, 13 + aRow * 30, 110, 20);
            aControl.SetBounds(120, 10 + aRow * 30, 250, 20);
            Controls.Add(vLabel);
            Controls.Add(aControl);
        }

        /// <summary>
        /// Connects with the values in the window; on success the window closes with the session,
        /// otherwise the error is shown and the window stays open.
        /// </summary>
        private void OkButtonClick(object sender, EventArgs e)
        {
            try
            {
                // A fresh session is created on each click, and one that fails to connect is
                // dropped.
                IxdadorSession vSession = new IxdadorSession();
                if (vSession.Connect(mServerUrlBox.Text, mLoginBox.Text, mPasswordBox.Text, (Int64)mRoleIdBox.Value) >= 0)
                {
                    mSession = vSession;
                    // Setting DialogResult on a modal form closes it, and the pending ShowDialog()
                    // call returns.
                    DialogResult = DialogResult.OK;
                    return;
                }
                MessageBox.Show(this, Resources.ConnectionError, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception exc)
            {
                // The exception message follows the generic error text after a colon and a line
                // break.
                MessageBox.Show(this, Resources.ConnectionError + ":\n" + exc.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region IAutorizationDialog
        /// <summary>
        /// Shows the window filled with these values; returns the connected session, or null when
        /// the window is cancelled.
        /// </summary>
        public IIxdadorSession ShowDialog(String serverURL, String login, String password, Int64 roleId)
        {
            mServerUrlBox.Text = serverURL;
            mLoginBox.Text = login;
            mPasswordBox.Text = password;
            // roleId must lie within the box's Minimum..Maximum, or NumericUpDown throws
            // ArgumentOutOfRangeException.
            mRoleIdBox.Value = roleId;
            // Cleared so a session from an earlier showing of this same form is not returned
            // again.
            mSession = null;
            // Calls the inherited parameterless Form.ShowDialog, which blocks until OK succeeds or
            // the window is cancelled.
            ShowDialog();
            return mSession;
        }

        /// <summary>
        /// Connects with these values without showing anything; the window is shown only when
        /// that fails.
        /// </summary>
        public IIxdadorSession ShowDialogOnFailure(String serverURL, String login, String password, Int64 roleId)
        {
            // Any exception from the silent attempt is swallowed, and the window then opens
            // prefilled with the same values.
            try
            {
                IxdadorSession vSession = new IxdadorSession();
                if (vSession.Connect(serverURL, login, password, roleId) >= 0)
                    return vSession;
            }
            catch
            {
            }
            return ShowDialog(serverURL, login, password, roleId);
        }

        public void AddPossibleUrl(String anServerUrl)
        {
            // Contains compares whole strings exactly, so a URL added twice appears once, while
            // the same URL with different letter case is added again.
            if (!mServerUrlBox.Items.Contains(anServerUrl))
                mServerUrlBox.Items.Add(anServerUrl);
        }
        #endregion IAutorizationDialog
    }
}
