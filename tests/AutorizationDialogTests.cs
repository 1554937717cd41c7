/*
 * Tests the connector's login dialog against the shared server fixture. Each test calls one of the
 * dialog's show methods while a WinForms timer, started first, polls for a visible form and then
 * works that form through its own controls. Show returns both the session and the form the timer
 * saw, so a test can tell a silent connection (no form) from one that needed the window. The tests
 * check three cases: good credentials connect without a window, a wrong password opens the window
 * with that password filled in, and cancelling gives null while a repeated possible URL is listed
 * once.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Lanrinix.IxdadorConnector.Classes;
using Lanrinix.IxdadorConnector.Interfaces;
using Xunit;

namespace Ixdador.Tests
{
    /// <summary>
    /// The login window, shown for real (a display is needed: xvfb-run -a) and worked through its
    /// own controls while it is open.
    /// </summary>
    [Collection("Server")]
    public class AutorizationDialogTests
    {
        /// <summary>
        /// xUnit passes this fixture in because the class belongs to the Server collection, so
        /// every test here talks to the same running server.
        /// </summary>
        private readonly ServerFixture server;

        public AutorizationDialogTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Runs <paramref name="show"/>; once a window is open, <paramref name="act"/> works it.
        /// Returns what <paramref name="show"/> returned and the window seen, or null.
        /// </summary>
        private static IIxdadorSession Show(Func<IIxdadorSession> show, Action<Form> act, out Form seen)
        {
            // The Tick handler writes this local through its closure, and it stays null if no form
            // ever becomes visible.
            Form opened = null;
            // A System.Windows.Forms.Timer ticks through the message loop of this thread, so its
            // handler runs only while show() is pumping messages, that is, while a modal dialog is
            // open.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // The first visible open form is taken as the dialog, so a test needs no
                    // reference to the form the dialog creates.
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                    if (form != null && opened == null)
                    {
                        opened = form;
                        // The timer is stopped before act runs, so act is called only once and a
                        // further tick cannot fire while act is still working the form.
                        timer.Stop();
                        act(form);
                    }
                };
                timer.Start();
                // This blocks until the dialog closes, or returns at once if the dialog decides no
                // window is needed.
                IIxdadorSession session = show();
                // seen is assigned only after show() has returned, and it is null when no window
                // was opened.
                seen = opened;
                return session;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the dialog's accept or cancel button is some
        /// other IButtonControl. PerformClick raises Click as a user click would.
        /// </summary>
        private static void Press(IButtonControl button)
        {
            ((Button)button).PerformClick();
        }

        [Fact]
        public void GoodValuesConnectWithoutAWindow()
        {
            var dialog = new AutorizationDialog();
            Form seen;

            // act presses Cancel only as a fallback: if a window did open, the test ends instead
            // of waiting forever, and Assert.Null(seen) then fails.
            IIxdadorSession session = Show(() => dialog.ShowDialogOnFailure(server.Url, "ivanov", "secret", 1),
                form => Press(form.CancelButton), out seen);

            Assert.Null(seen);
            Assert.True(session.IsConnected());
            Assert.Equal("Конструктор", session.RoleName);
        }

        [Fact]
        public void WrongPasswordOpensTheWindowWhereItIsCorrected()
        {
            var dialog = new AutorizationDialog();
            string shownPassword = null;
            Form seen;

            IIxdadorSession session = Show(() => dialog.ShowDialogOnFailure(server.Url, "ivanov", "wrong", 0), form =>
            {
                // The password box is found as the one TextBox that masks its text. Single throws
                // if there are none or several.
                TextBox password = form.Controls.OfType<TextBox>().Single(box => box.UseSystemPasswordChar);
                shownPassword = password.Text;
                password.Text = "secret";
                // The wrong password is recorded first, to show that the dialog filled in the
                // value it was given, and the correct one is then typed before pressing Accept.
                Press(form.AcceptButton);
            }, out seen);

            Assert.NotNull(seen);
            Assert.Equal("wrong", shownPassword);
            Assert.True(session.IsConnected());
            Assert.Equal("ivanov", session.Login);
        }

        [Fact]
        public void CancelGivesNullAndUrlsAreListedOnce()
        {
            var dialog = new AutorizationDialog();
            dialog.AddPossibleUrl(server.Url);
            dialog.AddPossibleUrl("tcp://localhost:1/IxdadorServer");
            // The fixture URL is added twice and passed again to ShowDialog. The expected list
            // holds it once, first, followed by the other URL.
            dialog.AddPossibleUrl(server.Url);
            object[] urls = null;
            Form seen;

            IIxdadorSession session = Show(() => dialog.ShowDialog(server.Url, "ivanov", "", 0), form =>
            {
                urls = form.Controls.OfType<ComboBox>().Single().Items.Cast<object>().ToArray();
                Press(form.CancelButton);
            }, out seen);

            Assert.Null(session);
            Assert.Equal(new object[] { server.Url, "tcp://localhost:1/IxdadorServer" }, urls);
        }
    }
}
