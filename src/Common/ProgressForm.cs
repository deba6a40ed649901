using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RaldaNo.Logger;

namespace RaldaNo.Common
{
    /// <summary>
    /// Modal dialog that runs a piece of work on the UI thread when shown and follows its progress. The work gets a
    /// progress for the bar, a status for the line below it, an onComplete that closes the dialog (an exception passed
    /// there is logged; only the first report counts) and a CancellationTokenSource that Cancel cancels.
    /// </summary>
    public class ProgressForm : Form
    {
        private static readonly ILogWrapper m_Log = LogWrapperManager.GetLogWrapper(typeof(ProgressForm));

        private readonly Func<IProgress<int>, IProgress<string>, IProgress<Exception>, CancellationTokenSource, Task> m_Work;
        private readonly CancellationTokenSource m_CTS = new CancellationTokenSource();
        private readonly ProgressBar m_ProgressBar;
        private readonly Label m_StatusLabel;
        private bool m_Completed;

        public ProgressForm(string caption,
                            int minimum,
                            int maximum,
                            Func<IProgress<int>, IProgress<string>, IProgress<Exception>, CancellationTokenSource, Task> work,
                            int value)
        {
            m_Work = work;
            this.Text = caption;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(360, 100);
            m_ProgressBar = new ProgressBar { Minimum = minimum, Maximum = maximum, Value = value, Bounds = new Rectangle(12, 12, 336, 23) };
            m_StatusLabel = new Label { Bounds = new Rectangle(12, 42, 336, 20) };
            var cancelButton = new Button { Text = "Cancel", Bounds = new Rectangle(273, 68, 75, 23) };
            cancelButton.Click += (sender, e) =>
            {
                m_CTS.Cancel();
                Complete(null);
            };
            this.Controls.AddRange(new Control[] { m_ProgressBar, m_StatusLabel, cancelButton });
        }

        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The work and its callbacks come back to this dialog's thread through the dialog itself: under Mono a
            // thread's WinForms context does not reach a second dialog shown on the same thread.
            var previousContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new DialogSynchronizationContext(this));
            var progress = new Progress<int>(value =>
            {
                if (!m_Completed)
                {
                    m_ProgressBar.Value = Math.Max(m_ProgressBar.Minimum, Math.Min(m_ProgressBar.Maximum, value));
                }
            });
            var status = new Progress<string>(text =>
            {
                if (!m_Completed)
                {
                    m_StatusLabel.Text = text;
                }
            });
            try
            {
                var work = m_Work(progress, status, new Progress<Exception>(Complete), m_CTS);
                SynchronizationContext.SetSynchronizationContext(previousContext);
                await work;
            }
            catch (Exception ex)
            {
                Complete(ex);
            }
            Complete(null);
        }

        private void Complete(Exception exception)
        {
            if (m_Completed)
            {
                return;
            }
            m_Completed = true;
            if (exception != null)
            {
                m_Log.ErrorFormat("{0} failed: {1}", this.Text, exception.GetExceptionMessage());
            }
            this.Close();
        }

        /// <summary>
        /// Runs callbacks on the dialog's thread while the dialog has a window, and as with no context after that
        /// </summary>
        private class DialogSynchronizationContext : SynchronizationContext
        {
            private readonly Control m_Owner;

            public DialogSynchronizationContext(Control owner)
            {
                m_Owner = owner;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                try
                {
                    m_Owner.BeginInvoke(d, state);
                }
                catch (InvalidOperationException)
                {
                    base.Post(d, state);
                }
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                try
                {
                    m_Owner.Invoke(d, state);
                }
                catch (InvalidOperationException)
                {
                    base.Send(d, state);
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
