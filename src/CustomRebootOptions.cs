/*
 * Provides the options tab for the custom reboot task sequence action by subclassing
 * TaskSequenceOptionControl and adding only constructors, so it is hidden from the designer
 * toolbox and all page behavior comes from the base class.
 */
using System;
using System.Collections .Specialized;
using System.ComponentModel;
using System.Drawing.Design;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot
{
    /// <summary>
    /// Options Page for the CustomReboot Action 
    /// </summary>
    [ToolboxItem(false)]
    public class CustomRebootOptions : Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor.TaskSequenceOptionControl
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomRebootOptions()
            : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oData">pass in the parent SmsPageData</param>
        public CustomRebootOptions(SmsPageData oData)
            : base(oData)
        {
            // Only this constructor sets the tab title, so a control built without page data keeps
            // the base class title.
            base.Title = "Options";
        }
        #endregion
    }
}
