using System.ComponentModel;
using System.Windows.Forms;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot
{
    partial class ApplyDialog : Form
    {
        /// <summary>
        /// Sets the text of the page
        /// </summary>
        public string PageText
        {
            set
            {
                richTextBox2.Text = value;
                richTextBox2.Visible = true;
                webBrowser1.Visible = false;
            }
        }

        /// <summary>
        /// Sets the HTML of the page
        /// </summary>
        public string PageHtml
        {
            set
            {
                this.webBrowser1.DocumentText = value;
                richTextBox2.Visible = false;
                webBrowser1.Visible = true;
            }
        }

        /// <summary>
        /// Sets the title of the dialog
        /// </summary>
        public string PageTitle
        {
            set { this.Text = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cancel button is visible
        /// </summary>
        public bool IsCancelButtonVisible
        {
            get { return buttonCancel.Visible; }
            set
            {
                buttonCancel.Visible = value;
                // without a Cancel button, Escape closes the dialog as OK does
                this.CancelButton = value ? buttonCancel : buttonOk;
            }
        }

        #region windows dialog component code
        private System.ComponentModel.IContainer components;
        private Button buttonOk;
        private Button buttonCancel;
        private WebBrowser webBrowser1;
        private RichTextBox richTextBox2;
        #endregion
    }
}
