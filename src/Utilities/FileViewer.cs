using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot;

namespace Utilities
{
    /// <summary>
    /// Shows a text or an HTML page with a title and an OK button
    /// </summary>
    public class FileViewer : ApplyDialog
    {
        public FileViewer()
        {
            IsCancelButtonVisible = false;
        }

        public string EditText
        {
            set { PageText = value; }
        }

        public string EditHTML
        {
            set { PageHtml = value; }
        }
    }
}
