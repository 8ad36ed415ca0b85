using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot
{
    /// <summary>
    /// Defines a dialog box for displaying custom messages to the user
    /// </summary>
    public partial class ApplyDialog : Form
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyDialog"/> class
        /// </summary>
        public ApplyDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles clicking on the Ok button
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">The event arguments</param>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Set here because the designer gives buttonOk a DialogResult of Cancel, which the
            // button applies before raising Click; this assignment is what makes ShowDialog return
            // OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Handles clicking on the Cancel button
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">The event arguments</param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Set explicitly because buttonCancel has no DialogResult of its own.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Disposes of the resources used by this form
        /// </summary>
        /// <param name="disposing">Flag indicating whether we should remove managed resources as
        /// well as unmanaged resources</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose; it can be null, since
            // InitializeComponent never creates it.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is required for Windows form designer support
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ApplyDialog));
            this.richTextBox2 = new RichTextBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.webBrowser1 = new WebBrowser();
            this.SuspendLayout();
            // 
            // richTextBox2
            // 
            resources.ApplyResources(this.richTextBox2, "richTextBox2");
            this.richTextBox2.BackColor = SystemColors.Window;
            this.richTextBox2.BorderStyle = BorderStyle.None;
            this.richTextBox2.CausesValidation = false;
            this.richTextBox2.Cursor = Cursors.Arrow;
            this.richTextBox2.DetectUrls = false;
            this.richTextBox2.Name = "richTextBox2";
            this.richTextBox2.ReadOnly = true;
            this.richTextBox2.ShortcutsEnabled = false;
            this.richTextBox2.TabStop = false;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = DialogResult.Cancel;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowNavigation = false;
            this.webBrowser1.AllowWebBrowserDrop = false;
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.CausesValidation = false;
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            this.webBrowser1.TabStop = false;
            this.webBrowser1.WebBrowserShortcutsEnabled = false;
            // 
            // ApplyDialog
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.richTextBox2);
            this.Name = "ApplyDialog";
            this.ResumeLayout(false);
        }
    }
}
