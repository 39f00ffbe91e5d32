/*
 * A loading window whose closing by the user becomes an abort request exposed through
 * UserCloseRequest instead of a real close. CloseForm is the way to close it from code.
 */
using System.Windows.Forms;

namespace BrideLin.eXircMini
{
    public partial class ProgressForm : Form
    {
        public bool UserCloseRequest
        {
            get { return _userCloseRequest; }
        }

        private bool _internalClose = false;
        private bool _userCloseRequest = false;

        public ProgressForm()
        {
            InitializeComponent();
        }

        public ProgressForm(string statusText)
        {
            InitializeComponent();

            this.SetStatusText(statusText);
        }

        public void SetStatusText(string statusText)
        {
            if (this.InvokeRequired)
            {
                // Invoke runs the update on the UI thread and blocks the calling thread until it
                // finishes.
                MethodInvoker d = delegate()
                {
                    this.SetStatusText(statusText);
                };

                this.Invoke(d);
            }
            else
            {
                // After an abort request, updates are dropped so Aborting... stays visible; this
                // is why the closing handler sets that text before raising the flag.
                if (!_userCloseRequest)
                    uxStatusLabel.Text = statusText;
            }
        }

        public void CloseForm()
        {
            _internalClose = true;
            Close();
        }

        void ProgressFormFormClosing(object sender, FormClosingEventArgs e)
        {
            if (!_internalClose)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    SetStatusText("Aborting...");

                    _userCloseRequest = true;
                    e.Cancel = true;
                }
            }
        }
    }
}
