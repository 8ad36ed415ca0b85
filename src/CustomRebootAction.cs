/*
 * Provides the task sequence editor page for a custom reboot step. The constructor sets up
 * controls, error providers and resource-based settings, then GetProperties fills the form from
 * the property manager. A step with no StepType yet goes to RunFirstLoadActions, which reads the
 * task sequence open in the editor. If IsFirstActionTypeInSequence reports the reboot class, the
 * user is offered a merge dialog; otherwise a new numbered reboot group is appended and the
 * package is saved. Event handlers keep isValidAccount and isValidPwd current and mark the page
 * dirty. ApplyChanges checks those flags and the name error text before SetProperties writes the
 * form back into the property manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.IO;
using Utilities;
using Microsoft.Win32;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot
{
    /// <summary>
    /// Keeps this control out of the designer toolbox; the editor creates it through the
    /// SmsPageData constructor and hosts it as a page.
    /// </summary>
    [ToolboxItem(false)]
    public class CustomRebootAction : SmsOsdEditorPageControl
    {
        //
        // Constants
        //
        const string defaultRootKey = @"HKEY_LOCAL_MACHINE\";
        /// <summary>
        /// Value type assumed for registry values; it spells the same type as regString below.
        /// </summary>
        const string defaultValueType = "REG_SZ";

        /// <summary>
        /// Registry value type names as they are spelled in registry tools and exports.
        /// </summary>
        const string regBinary = "REG_BINARY";
        const string regDWord = "REG_DWORD";
        const string regExpandString = "REG_EXPAND_SZ";
        const string regMultiString = "REG_MULTI_SZ";
        const string regNone = "REG_NONE";
        const string regQword = "REG_QWORD";
        const string regString = "REG_SZ";

        /// <summary>
        /// Keywords for combining several conditions in a task sequence condition expression.
        /// </summary>
        const string ifStatementAndOperator = "and";
        const string ifStatementOrOperator = "or";
        const string ifStatementNotOperator = "not";

        /// <summary>
        /// Comparison operator names passed as the operator of a variable condition;
        /// InsertAdditionalRebootAction uses operatorEquals so that a group runs only for one value
        /// of the step variable.
        /// </summary>
        const string operatorExists = "exists";
        const string operatorNotExists = "notExists";
        const string operatorEquals = "equals";
        const string operatorNotEquals = "notEquals";
        const string operatorGreaterThan = "greater";
        const string operatorGreaterEqual = "greaterEqual";
        const string operatorLessThan = "less";
        const string operatorLessEqual = "lessEqual";      

        //
        //Class Variables
        //
        private bool isValidAccount = false;
        /// <summary>
        /// Both flags start false and become true only through ValidateAccountName and ValidatePwd;
        /// ApplyChanges refuses to apply unless both are true.
        /// </summary>
        private bool isValidPwd = false;

        protected string BaseRegistryKey = null;
        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE, set by SetupCustomProperties, from which the
        /// config file, install directory, merge template and default package name are read.
        /// </summary>
        protected string BaseRegistryKey64 = null;

        protected string OemName = null;
        protected string OemShortName = null;
        protected string TaskStepName = null;

        /// <summary>
        /// WMI class of the reboot step. It is used to test the first action of the sequence, to
        /// find existing reboot steps in the sequence XML and to create new reboot actions.
        /// </summary>
        protected string RebootWmiClassName = null;
        private string deploymentWmiClassName = null;

        /// <summary>
        /// Passed on to the merge dialog in RunFirstLoadActions together with RebootWmiClassName.
        /// </summary>
        public string DeploymentWmiClassName
        {
            get { return this.deploymentWmiClassName; }
            set { this.deploymentWmiClassName = value; }
        }

        /// <summary>
        /// Set from the open task sequence package in RunFirstLoadActions, and from the stored or
        /// default package in LoadPackage; SetProperties writes it back as PackageID.
        /// </summary>
        private string packageID = String.Empty;
        /// <summary>
        /// Package ID given to newly created reboot actions. It comes from an existing reboot
        /// step's PackageID variable or, failing that, from the replacement string in the config
        /// XML.
        /// </summary>
        private string rebootPackageID = String.Empty;
        /// <summary>
        /// Stored StepType. ConfigureFormType rewrites it to the reboot type for any value other
        /// than reset or set, and SetProperties saves whatever it holds then.
        /// </summary>
        private string actionType = String.Empty;
        /// <summary>
        /// Installation directory cached by LoadPackage for its error messages; LoadConfigXml and
        /// RunFirstLoadActions read the same registry value into locals of the same name instead.
        /// </summary>
        private string installDir = String.Empty;

        /// <summary>
        /// Starts as an empty document. MergeRebootTaskSequence fixes its package references
        /// against configXml and merges it into the exported sequence.
        /// </summary>
        private XmlDocument templateXml = new XmlDocument(); 
        /// <summary>
        /// Filled by LoadConfigXml. It stays unloaded when the registry values, directory or file
        /// are missing, and is passed as it is to the package-ID lookups.
        /// </summary>
        private XmlDataDocument configXml = new XmlDataDocument();
        /// <summary>
        /// Every utility call casts this to WqlConnectionManager, so the editor must supply that
        /// type.
        /// </summary>
        private ConnectionManagerBase connection;
        private IResultObject propMgr;
        /// <summary>
        /// Shared by RunFirstLoadActions, InsertAdditionalRebootAction and
        /// FillAccountInfoFromPreviousStep; the last one re-reads both fields from the editor,
        /// replacing whatever the others stored.
        /// </summary>
        private IResultObject taskSequence;
        private IResultObject taskSequencePackage;

        /// <summary>
        /// Instance used for group conditions, action creation and insertion; the package-ID
        /// helpers are called statically on the type instead.
        /// </summary>
        CustomRebootUtils RebootUtils = new CustomRebootUtils();

        /// <summary>
        /// False while the constructor fills controls, so that the text-changed and checked-changed
        /// events raised during loading do not mark the page dirty through SetMyDirtyFlag.
        /// </summary>
        bool isFormInitialized = false;
        /// <summary>
        /// Parsed from the Value variable of the last RebootStep group; it names the new group,
        /// sets its condition value and picks where it is inserted.
        /// </summary>
        int totalSteps = 0;
        /// <summary>
        /// Read from AlreadyApplied on load; SetProperties sets that property to true on every
        /// apply.
        /// </summary>
        bool isSequenceSaved = false;
        bool isGroupsSet = false;
        /// <summary>
        /// Set when the merge path runs; ApplyChanges then shows the blank-page message instead of
        /// the invalid-input one.
        /// </summary>
        bool isMergedTaskSequence = false;

        #region Constructors

        /// <summary>
        /// Creates no controls and reads no connection or property manager, so only the SmsPageData
        /// constructor below yields a working page.
        /// </summary>
        public CustomRebootAction()
        {
        }
        /// <summary>
        /// This constructor is usually called automatically to create a new instance of the control or
        /// to open an instance if it already exists
        /// </summary>
        /// <param name="oData">Object repository for this page</param>
        public CustomRebootAction(SmsPageData oData)
            : base(oData)
        {
            // Keeps SetMyDirtyFlag silent while the calls below populate controls.
            isFormInitialized = false;

            // Connection manager is need to do any WMI query or class instance creation
            connection = oData.ConnectionManager;
            //
            // Property Manager stores all the information
            propMgr = base.PropertyManager;

            // Controls must exist before SetupErrorProvider attaches to them and before
            // GetProperties fills them. SetupCustomProperties must run before GetProperties,
            // because the registry key and WMI class names it sets are read during loading.
            InitializeComponent();    // Normal Form setup operations like setting title etc
            SetupCustomProperties();
            SetupErrorProvider();
            GetProperties();

            isFormInitialized = true;
        }
        #endregion

        //
        // Overridable Method to allow OEMS to override resources
        //
        protected virtual void SetupCustomProperties()
        {
            // Subclasses override this to point at another registry key or other WMI classes; the
            // base values come from the resource file. BaseRegistryKey is left null here.
            BaseRegistryKey64 = Resources.Registry_BaseRegKey;
            RebootWmiClassName = Resources.IDK_CustomReboot;
            DeploymentWmiClassName = Resources.OemDeployment_WmiClassName;
        }

        /// <summary>
        /// Prepare control to show the error message
        /// </summary>
        protected void SetupErrorProvider()
        {
            // Each provider is tied to one text box; ApplyChanges reads tsnameErrorProvider's text
            // for textBoxName to decide whether the name is acceptable.
            tsnameErrorProvider = new ErrorProvider();
            tsnameErrorProvider.SetIconAlignment(textBoxName, ErrorIconAlignment.MiddleRight);
            tsnameErrorProvider.SetIconPadding(textBoxName, 2);// to avoid crossing the text
            tsnameErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;  // Do not keep on blinking

            epPwd1 = new ErrorProvider();
            epPwd1.SetIconAlignment(textBoxPwd1, ErrorIconAlignment.MiddleRight);
            epPwd1.SetIconPadding(textBoxPwd1, 2);// to avoid crossing the text
            epPwd1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;  // Do not keep on blinking

            epPwd2 = new ErrorProvider();
            epPwd2.SetIconAlignment(textBoxPwd2, ErrorIconAlignment.MiddleRight);
            epPwd2.SetIconPadding(textBoxPwd2, 2);// to avoid crossing the text
            epPwd2.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;  // Do not keep on blinking

            epAccountName = new ErrorProvider();
            epAccountName.SetIconAlignment(textBoxAccount, ErrorIconAlignment.MiddleRight);
            epAccountName.SetIconPadding(textBoxAccount, 2);// to avoid crossing the text
            epAccountName.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;  // Do not keep on blinking
        }

        /// <summary>
        /// Opens the xml configuration document in memory.
        /// </summary>
        private void LoadConfigXml(string baseRegistryKey)
        {
            // Any failure leaves configXml as it was. The outer catch covers registry and path
            // errors and the inner one XML load errors, so callers cannot tell whether a load
            // happened.
            try
            {
                string configXMLFile = IntegrationKitUtilities.GetSafeRegistryStringValue(
                    "HKEY_LOCAL_MACHINE",
                    BaseRegistryKey64,
                    Resources.Registry_XMLConfigurationFile);
                string installDir = IntegrationKitUtilities.GetSafeRegistryStringValue(
                    "HKEY_LOCAL_MACHINE",
                    BaseRegistryKey64,
                    Resources.Registry_InstallationDirectory);

                // Only a missing install directory is logged; the other early returns below end
                // the method without a message.
                if (string.IsNullOrEmpty(installDir))
                {
                    IntegrationKitUtilities.LogLine(
                        IntegrationKitUtilities.LogFile,
                        string.Format("LoadXmlDocument: " + Resources.LoadXmlDocument_InstallDirKeyNotFound, (BaseRegistryKey64 + "\\" + Resources.Registry_InstallationDirectory)),
                        IntegrationKitUtilities.DebugEnabled);
                    return;
                }

                if (string.IsNullOrEmpty(configXMLFile))
                {
                    return;
                }

                if (!Directory.Exists(installDir))
                {
                    return;
                }

                // When the configured value is not an existing file and contains no backslash, it
                // is taken as a bare file name inside the install directory. For example,
                // config.xml with C:\Kit becomes C:\Kit\config.xml. A value that contains a
                // backslash is not rewritten, and if it does not exist the method returns.
                if (!File.Exists(configXMLFile))
                {
                    if (!configXMLFile.Contains("\\"))
                    {
                        if (!installDir.EndsWith("\\"))
                            installDir = installDir + "\\";
                        configXMLFile = installDir + configXMLFile;
                    }

                    if (!File.Exists(configXMLFile))
                        return;
                }
                try
                {
                    // If the XML manifest file exists, load it into the XmlDocument
                    configXml.XmlResolver = null;
                    // XmlResolver was set to null just above, so external DTDs and entities are
                    // not fetched while the file is parsed.
                    configXml.Load(configXMLFile);
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Get the properties and initialize the dialog
        /// </summary>
        /// 
        protected void GetProperties()
        {
            // Two branches. With no StepType the step is new, and the first-load routine decides
            // what the page shows. Otherwise every control is filled from stored properties, with
            // resource defaults for a blank name or description.
            try
            {
                //
                // If we've set groups once, then we do not have to set them again
                // This is because it might potentially reset some customization that the user might have done
                //
                isGroupsSet = IntegrationKitUtilities.GetPropertyManagerBooleanProperty(propMgr, "AlreadySetGroups");

                //
                // Get the modified flag
                //
                isSequenceSaved = IntegrationKitUtilities.GetPropertyManagerBooleanProperty(propMgr, "AlreadyApplied");

                actionType = IntegrationKitUtilities.GetPropertyManagerStringProperty(propMgr, "StepType");
                if (string.IsNullOrEmpty(actionType))
                {
                    // No StepType property defined for this action. Run the initial load routine to see if any
                    // sort of default action should be provided to the user. If this load fails, then set the
                    // blank form text.
                    RunFirstLoadActions();
                }
                else
                {
                    string Name = IntegrationKitUtilities.GetPropertyManagerStringProperty(propMgr, "Name");
                    if (string.IsNullOrEmpty(Name))
                    {
                        textBoxName.Text = Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.Text_RebootActionName;
                    }
                    else
                    {
                        textBoxName.Text = Name;
                    }

                    string desc = IntegrationKitUtilities.GetPropertyManagerStringProperty(propMgr, "Description");
                    if (string.IsNullOrEmpty(desc))
                    {
                        textBoxDescription.Text = Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.CRA_RebootStepDescription;
                    }
                    else
                    {
                        textBoxDescription.Text = desc;
                    }

                    // LoadPackage throws when the property manager or connection is missing, and
                    // otherwise may fall back to the default package named in the registry; its
                    // exceptions reach the catch below and turn the page blank.
                    LoadPackage();
                    // The designer starts this box checked before its handler is attached. Loading
                    // false therefore raises CheckedChanged, whose handler disables the account
                    // fields, while loading true raises no event; that is why the fields are
                    // enabled explicitly below.
                    cbRunFromPxe.Checked = IntegrationKitUtilities.GetPropertyManagerBooleanProperty(propMgr, "WillRunFromPxe");
                    if (cbRunFromPxe.Checked == true)
                    {
                        textBoxAccount.Enabled = true;
                        textBoxPwd1.Enabled = true;
                    }

                    string user = IntegrationKitUtilities.GetPropertyManagerStringProperty(propMgr, "UserAccount");
                    string password = IntegrationKitUtilities.GetPropertyManagerStringProperty(propMgr, "UserPassword");

                    if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
                    {
                        // Neither the username or the password should be null or empty by default so if either one is then let's
                        // try to get it from a previous step
                        FillAccountInfoFromPreviousStep();
                        SetMyDirtyFlag(true);
                    }
                    else
                    {
                        // A stored password fills both boxes, so the match test in ValidatePwd
                        // passes for values loaded unchanged.
                        textBoxAccount.Text = user;
                        textBoxPwd1.Text = password;
                        textBoxPwd2.Text = password;
                    }

                    cbRebootAfterThisStep.Checked = IntegrationKitUtilities.GetPropertyManagerBooleanProperty(propMgr, "WillReboot");

                    checkBoxDisplayNotification.Checked = IntegrationKitUtilities.GetPropertyManagerBooleanProperty(propMgr, "ChkMessage");
                    // Restoring the checked state raises CheckedChanged, which enables the message
                    // controls and sets the timeout to 60. A missing or unparsable stored timeout
                    // therefore leaves 60, and a stored '120' replaces it with 120.
                    if (checkBoxDisplayNotification.Checked == true)
                    {
                        String rebootMessage = IntegrationKitUtilities.GetPropertyManagerStringProperty(propMgr, "Message");
                        String messageTimeout = IntegrationKitUtilities.GetPropertyManagerStringProperty(propMgr, "MessageTimeout");

                        if (!string.IsNullOrEmpty(rebootMessage))
                        {
                            textBoxMessageInput.Text = rebootMessage;
                        }

                        int intMessageTimeout;
                        // TryParse rejects non-numeric text. A number outside the spinner's range
                        // (maximum 9999) makes the Value setter throw, and the outer catch reports
                        // it.
                        if (!string.IsNullOrEmpty(messageTimeout) && int.TryParse(messageTimeout, out intMessageTimeout))
                        {
                            nUpDownMessageDisplay.Value = intMessageTimeout;
                        }
                    }

                    // Runs after the values are loaded, so for reset and set steps it overrides
                    // the loaded reboot checkbox. The validators then run once so that the Apply
                    // flags reflect the loaded account and password.
                    ConfigureFormType();
                    ValidateAccountName();
                    ValidatePwd();
                }

            }
            catch (Exception ex)
            {
                // Any failure while loading hides the inputs and shows the resource error page
                // instead.
                MessageBox.Show("Exception occurred while trying to get properties\n" + ex.Message);
                SetBlankFormText(Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.CRA_BlankPageError_HTML);
            }
        }

        /// <summary>
        /// Run the actions necessary to load for the first time
        /// </summary>
        protected void RunFirstLoadActions()
        {
            try
            {
                //
                // Retrieve the task sequence from the editor window
                //
                taskSequencePackage = null;
                // Finds the sequence open in the editor through the root dialog and this page's
                // node; the package comes back through the out parameter.
                taskSequence = IntegrationKitUtilities.GetTaskSequenceOpenInEditor(
                    (WqlConnectionManager)connection,
                    RootDialog,
                    ParentNode,
                    out taskSequencePackage);

                // Without the package there is no sequence XML to read, so the page shows a
                // not-found notice and stops.
                if (taskSequencePackage == null)
                {
                    SetBlankFormText(Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.Error_TaskSequenceMatchNotFound_HTML);
                    return;
                }

                // Loaded early so that the config XML is available for the reboot package lookup
                // further down.
                LoadConfigXml(BaseRegistryKey64);

                packageID = IntegrationKitUtilities.GetROStringProperty(taskSequencePackage, "PackageID");
                string packageName = IntegrationKitUtilities.GetROStringProperty(taskSequencePackage, "Name");

                //
                // Get the sequence XML
                //
                XmlDocument taskSequenceXml = new XmlDocument();
                // Cleared resolver: parsing the stored sequence fetches no external DTDs or
                // entities.
                taskSequenceXml.XmlResolver = null;

                string taskSequenceExisting = IntegrationKitUtilities.GetROStringProperty(taskSequencePackage, "Sequence");

                // The package's Sequence property holds the sequence as XML text; an empty value
                // ends first load with a message.
                if (string.IsNullOrEmpty(taskSequenceExisting))
                {
                    MessageBox.Show("Current task sequence is empty. Cannot merge");
                    return;
                }
                else
                {
                    taskSequenceXml.LoadXml(taskSequenceExisting);
                }

                //
                // Initialize the validation booleans
                //
                bool applyNewTsDialogOkay;

                //
                // Get the type of the first action
                //
                if (IntegrationKitUtilities.IsFirstActionTypeInSequence((WqlConnectionManager)connection, taskSequencePackage, RebootWmiClassName, "Reboot"))
                {
                    // Merge path: no group is appended. The user may instead build a merged
                    // sequence through CreateTaskSequenceDialog, and the method returns whatever
                    // happens.
                    isMergedTaskSequence = true;

                    // Declining the warning dialog already showed the not-applied notice, and the
                    // merge is skipped.
                    if (ShowNewRebootActionsDialog())
                    {
                        XmlDocument newTaskSequenceXml = new XmlDocument();
                        string taskSequenceTemplateSource = string.Empty;
                        try
                        {
                            // Without a registry key there is no template path to read, and the
                            // method ends without a message.
                            if (string.IsNullOrEmpty(BaseRegistryKey64))
                            {
                                return;
                            }

                            // Resolved like the config file. A value that is not an existing file
                            // is retried as a name under the install directory, and is kept as it
                            // is if that fails too, so the dialog can receive a path that does not
                            // exist.
                            taskSequenceTemplateSource = IntegrationKitUtilities.GetSafeRegistryStringValue(
                                "HKEY_LOCAL_MACHINE",
                                BaseRegistryKey64,
                                Resources.Registry_RebootTaskSequenceMergeTemplate);

                            //
                            // If the template path is invalid
                            //
                            if (!File.Exists(taskSequenceTemplateSource))
                            {
                                // Try to get the installation directory (most common SMS config)
                                string installDir = IntegrationKitUtilities.GetSafeRegistryStringValue(
                                    "HKEY_LOCAL_MACHINE",
                                    BaseRegistryKey64,
                                    Resources.Registry_InstallationDirectory);

                                // The backslash is added only when missing, so C:\Kit and C:\Kit\
                                // both give C:\Kit\ followed by the template name.
                                if (!installDir.EndsWith("\\"))
                                    installDir = installDir + "\\";

                                // If the base filename is valid when appended to the installation directory override the template source
                                if (File.Exists(installDir + taskSequenceTemplateSource))
                                    taskSequenceTemplateSource = installDir + taskSequenceTemplateSource;

                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Exception occurred when trying to access the registry key:\n" + BaseRegistryKey64 +
                            Resources.Registry_RebootTaskSequenceMergeTemplate + "\nPlease check your installation.\n\n" + ex.InnerException);
                            return;
                        }

                        //
                        // Create and display the merge dialog
                        //
                        CreateTaskSequenceDialog rebootMergeWindow = new CreateTaskSequenceDialog(connection, taskSequenceXml, BaseRegistryKey64, taskSequenceTemplateSource);
                        // The dialog receives the current sequence XML, the registry key and the
                        // template path; the package name preselects the open sequence.
                        rebootMergeWindow.SelectedTaskSequenceName = packageName;

                        //
                        // Set the required properties
                        //
                        if (string.IsNullOrEmpty(RebootWmiClassName))
                        {
                            // The class name must be set before ShowDialog; an empty one aborts
                            // before the dialog opens.
                            MessageBox.Show("WMI Class name for this action not found.");
                            return;
                        }
                        else
                        {
                            rebootMergeWindow.RebootWmiClassName = RebootWmiClassName;
                        }

                        rebootMergeWindow.DeploymentWmiClassName = DeploymentWmiClassName;

                        //
                        // Retrieve the folder ID for the selected task sequence to ensure, that new items are put
                        // in the same folder as the old one
                        //
                        if (!string.IsNullOrEmpty(packageID))
                        {
                            // Passing the folder keeps the new package in the same console folder
                            // as the old one; when no folder is found, the dialog's default is
                            // left.
                            int? folderId = null;
                            folderId = IntegrationKitUtilities.GetFolderIdForPackage(
                                (WqlConnectionManager)connection,
                                packageID);
                            if (folderId.HasValue == true)
                            {
                                rebootMergeWindow.ConsoleFolderId = folderId.Value;
                            }
                        }

                        //
                        // Create the merged Task Sequence and allow the user to edit it
                        //
                        DialogResult result = rebootMergeWindow.ShowDialog();
                        // On OK the merged XML is read back from the dialog, and a null result
                        // aborts with a message. Any other result counts as not applied.
                        if (result == DialogResult.OK)
                        {
                            newTaskSequenceXml = rebootMergeWindow.NewTaskSequenceXml;

                            if (newTaskSequenceXml == null)
                            {
                                MessageBox.Show("CreateTaskSequenceTemplate: Unable to get the merged task sequence XML from the mini-wizard.");
                                return;
                            }
                            else
                            {
                                applyNewTsDialogOkay = true;
                            }
                        }
                        else
                        {
                            applyNewTsDialogOkay = false;
                        }
                    }
                    else
                    {
                        applyNewTsDialogOkay = false;
                    }

                    // After a cancel or a declined warning, AlreadySetGroups is written as false
                    // in the property manager.
                    if (applyNewTsDialogOkay == false)
                    {
                        propMgr["AlreadySetGroups"].BooleanValue = false;
                    }

                    // The merge path never continues to the group insertion below.
                    return;

                }

                // Find all groups that are controlled by a variable called 'RebootStep'
                string xPathSearch = "//group[descendant::variable='RebootStep']";

                // The XPath matches groups in document order. Only a null result is rejected here,
                // and the last match is taken as the highest-numbered group.
                XmlNodeList rebootGroups = IntegrationKitUtilities.GetXmlNodeList(taskSequenceXml, xPathSearch);

                if (rebootGroups == null)
                {
                    MessageBox.Show("An error occurred while reading the task sequence. No groups were found with a condition variable of 'RebootStep'");
                    return;
                }

                // Get the last group in X_PATH_GROUPS_WITH_REBOOTSTEP, when ordered by 'Value' variable
                int lastGroup = rebootGroups.Count - 1;

                // Reads the Value variable of the last group. If it holds 3, totalSteps becomes 3;
                // the new group is named with the prefix and 3, runs when RebootStep equals 3, and
                // is inserted after the group named 3 and before the one named 4.
                string subSearch = ".//variable[@name='Value']";
                string stepString = IntegrationKitUtilities.GetXmlNodeValue(rebootGroups[lastGroup], subSearch);

                // The last group should contain the StepNumber variable that points to the next step to execute
                if (string.IsNullOrEmpty(stepString) || !int.TryParse(stepString, out totalSteps))
                {
                    MessageBox.Show("An error occurred while reading the task sequence. Could not find the 'StepNumber' variable in the last group.");
                    return;
                }

                if (configXml == null || configXml.OuterXml == null)
                {
                    LoadConfigXml(BaseRegistryKey64);
                }

                // The node GetXmlNode returns for a step of the reboot class supplies the package
                // ID held in its PackageID variable.
                xPathSearch = "//step[@type='" + RebootWmiClassName + "']";
                XmlNode node = IntegrationKitUtilities.GetXmlNode(taskSequenceXml, xPathSearch);
                if (node != null)
                {
                    rebootPackageID = IntegrationKitUtilities.GetXmlNodeValue(
                                node,
                                ".//variable[@property='PackageID']");
                }
                else
                {
                    // Let's attempt to see if the string that the taskswap method updates is set in the config xml file.
                    // If so, then use that ID as the reboot package id
                    rebootPackageID = CustomRebootUtils.GetPackageIdFromReplacementString(
                        connection,
                        configXml,
                        CustomRebootUtils.DUMMY_REBOOT_PACKAGE_ID);
                }
                // Builds, inserts and saves the new group using the totalSteps and rebootPackageID
                // values set above.
                InsertAdditionalRebootAction();

                // The page then shows only a notice; the new step lives in the saved sequence, not
                // in this form.
                SetBlankFormText(Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.CRA_BlankFormRebootAdded);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred while reading the task sequence:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Inserts a new group holding a reboot action into the task sequence
        /// </summary>
        private void InsertAdditionalRebootAction()
        {
            try
            {
                // Creates the group that will hold the new reboot action, named from the resource
                // prefix, a space and totalSteps.
                IResultObject thisStepGroup = IntegrationKitUtilities.CreateTaskSequenceGroup((WqlConnectionManager)connection,
                    Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.Text_StepGroupNamePrefix + " " + totalSteps,
                    null,
                    true,
                    true);

                if (thisStepGroup != null)
                {
                    // The condition makes the group run only when the variable named by
                    // RebootStepVariable equals totalSteps as text, compared with the equals
                    // operator.
                    thisStepGroup = RebootUtils.AddVariableCondition(
                        connection,
                        thisStepGroup,
                        Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.RebootStepVariable,
                        totalSteps.ToString(),
                        operatorEquals);
                }

                //Error checking
                if (thisStepGroup == null)
                {
                    // Reached when group creation or adding its condition returned null.
                    MessageBox.Show("An error occurred while modifying the task sequence:\n");
                    return;
                }

                if (configXml == null || configXml.OuterXml == null)
                {
                    LoadConfigXml(BaseRegistryKey64);
                }

                // Falls back to the config XML replacement string when no reboot package ID was
                // found, using the same lookup as RunFirstLoadActions.
                if (string.IsNullOrEmpty(rebootPackageID))
                {
                    // Let's attempt to see if the string that the taskswap method updates is set in the config xml file.
                    // If so, then use that ID as the reboot package id
                    rebootPackageID = CustomRebootUtils.GetPackageIdFromReplacementString(
                        connection,
                        configXml,
                        CustomRebootUtils.DUMMY_REBOOT_PACKAGE_ID);
                }

                IResultObject rebootAction = RebootUtils.CreateRebootAction(connection,
                    this.RebootWmiClassName,
                    rebootPackageID);
                // The created object must be of the reboot class, compared without case; anything
                // else aborts before the sequence is changed.
                if ((rebootAction == null) || (string.Compare(rebootAction.ObjectClass, RebootWmiClassName, StringComparison.OrdinalIgnoreCase) != 0))
                {
                    MessageBox.Show("Failed to create Reboot action in Task Sequence\n");
                    return;
                }

                // Copies account details from existing reboot steps into the form. When the stored
                // account or password is missing, this also re-reads taskSequence and
                // taskSequencePackage from the editor, and the insert below works on that copy.
                FillAccountInfoFromPreviousStep();

                // Set up locals for easy use
                List<IResultObject> steps = thisStepGroup.GetArrayItems("Steps");
                // GetArrayItems returns the group's Steps as a list; the action is appended to the
                // list, and the whole array is written back with SetArrayItems.
                steps.Add(rebootAction);
                thisStepGroup.SetArrayItems("Steps", steps);

                string insertAfterGroupName = "";
                string insertBeforeGroupName = "";

                // Insertion anchors are group names given as text, totalSteps and totalSteps + 1.
                insertAfterGroupName = totalSteps.ToString();
                insertBeforeGroupName = (totalSteps + 1).ToString();

                taskSequence = RebootUtils.InsertRebootGroupInTaskSequence(taskSequence,
                    thisStepGroup,
                    insertAfterGroupName,
                    insertBeforeGroupName);

                // Writes the modified sequence into the package; the finish dialog appears only
                // when a package comes back.
                taskSequencePackage = IntegrationKitUtilities.SaveTaskSequenceToPackage(
                    (WqlConnectionManager)connection,
                    taskSequence,
                    taskSequencePackage);

                if (taskSequencePackage != null)
                {
                    ShowApplyFinishDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred while modifying the task sequence:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Configures the form type based on the action type associated with this action
        /// </summary>
        protected void ConfigureFormType()
        {
            // StepType is compared without case, giving three cases. Reset and set steps hide the
            // notification controls, force the set-step box on and force the reboot box off. Any
            // other value, including an empty one, becomes a reboot step with the reboot box
            // forced on. In each case both checkboxes end up disabled, so the user cannot change
            // the choices the type dictates.
            try
            {
                if (!string.IsNullOrEmpty(actionType) &&
                    string.Compare(actionType, Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.CRA_StepTypeReset, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.checkBoxDisplayNotification.Visible = false;
                    this.textBoxMessageInput.Visible = false;
                    this.labelMessageTimeout.Visible = false;
                    this.nUpDownMessageDisplay.Visible = false;

                    this.cbSetRebootStep.Checked = true;
                    this.cbSetRebootStep.Enabled = false;
                    // Only the reset type relabels the set-step box.
                    this.cbSetRebootStep.Text = Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.CRA_Text_ResetStepVarCheckbox;

                    this.cbRebootAfterThisStep.Checked = false;
                    this.cbRebootAfterThisStep.Enabled = false;
                }
                else if (!string.IsNullOrEmpty(actionType) &&
                    string.Compare(actionType, Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.CRA_StepTypeSet, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.checkBoxDisplayNotification.Visible = false;
                    this.textBoxMessageInput.Visible = false;
                    this.labelMessageTimeout.Visible = false;
                    this.nUpDownMessageDisplay.Visible = false;

                    this.cbSetRebootStep.Checked = true;
                    this.cbSetRebootStep.Enabled = false;

                    this.cbRebootAfterThisStep.Enabled = false;
                    this.cbRebootAfterThisStep.Checked = false;
                }
                else
                {
                    // Rewriting actionType here means SetProperties saves the reboot type for a
                    // step that had no recognised type.
                    actionType = Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.CRA_StepTypeReboot;
                    this.cbSetRebootStep.Checked = false;
                    this.cbSetRebootStep.Enabled = false;

                    this.cbRebootAfterThisStep.Enabled = false;
                    this.cbRebootAfterThisStep.Checked = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception occurred while configuring the form\n" + ex.Message);
            }
        }

        /// <summary>
        /// Creates a new task sequence package for the XML.
        /// </summary>
        /// <param name="newTaskSequenceXml">XML contents for the new task sequence</param>
        /// <returns>A new SMS_Package instance or null</returns>
        protected IResultObject CreateNewTaskSequencePackage(XmlDocument newTaskSequenceXml)
        {
            // Builds an SMS_TaskSequence from the XML, then wraps it in a new task sequence
            // package; returns null when either stage fails.
            IResultObject newTaskSequence = IntegrationKitUtilities.CreateTaskSequenceFromXml(
                (WqlConnectionManager)connection,
                newTaskSequenceXml);

            if (newTaskSequence == null)
            {
                MessageBox.Show("CreateNewTaskSequencePackage: Unable to create an instance of SMS_TaskSequence.");
                return null;
            }

            IResultObject newTaskSequencePackage = IntegrationKitUtilities.CreateTaskSequencePackage(
                (WqlConnectionManager)connection);

            // get the name of SMSTaskSequencePackage from XML
            XmlNode tsPackageName = IntegrationKitUtilities.GetXmlNode(newTaskSequenceXml, "//SmsTaskSequencePackage/Name");

            // Precondition: the XML must contain an SmsTaskSequencePackage/Name element, because
            // its inner text becomes the package name.
            newTaskSequencePackage["Name"].StringValue = tsPackageName.InnerText;

            newTaskSequencePackage = IntegrationKitUtilities.AddTaskSequenceToPackage(
             (WqlConnectionManager)connection,
             newTaskSequencePackage,
             newTaskSequence);

            if (newTaskSequencePackage == null)
            {
                return null;
            }

            // Looks for an existing task sequence package with the same name.
            IResultObject duplicatePackageCheck = IntegrationKitUtilities.GetPackageByName((WqlConnectionManager)connection,
                    newTaskSequencePackage["Name"].StringValue,
                    IntegrationKitUtilities.PackageType.TaskSequence,
                    null);

            if (duplicatePackageCheck != null)
            {
                // Oops.. Duplicate package exists..
                string tsPackageUniqueName = tsPackageName.InnerText;
                // On a duplicate, names longer than 39 characters are cut to their first 39. The
                // name is then suffixed with ' - ' and the new package's ID, so a 50-character
                // name becomes 39 characters, ' - ', then the ID.
                if (tsPackageUniqueName.Length > 39)
                {
                    tsPackageUniqueName = tsPackageUniqueName.Remove(39);
                }

                newTaskSequencePackage["Name"].StringValue = tsPackageUniqueName + " - " +
                    IntegrationKitUtilities.GetROStringProperty(newTaskSequencePackage, "PackageID");
            }
             // Put commits the package, including any renamed Name.
             newTaskSequencePackage.Put();
            return newTaskSequencePackage;
        }

        /// <summary>
        /// Set the properties in the propMgr 
        /// </summary>
        /// 
        protected void SetProperties()
        {
            // Writes every form value into the property manager; ApplyChanges calls it once
            // validation has passed.
            try
            {
                propMgr["StepType"].StringValue = this.actionType;
                propMgr["PackageID"].StringValue = this.packageID;

                // With notification off, the message is cleared and the timeout stored as '0'.
                if (this.checkBoxDisplayNotification.Checked == true)
                {
                    propMgr["ChkMessage"].BooleanValue = true;
                    propMgr["Message"].StringValue = this.textBoxMessageInput.Text;
                    // The spinner's decimal value is stored as text, so 60 becomes '60', which
                    // GetProperties parses back with int.TryParse.
                    propMgr["MessageTimeout"].StringValue = this.nUpDownMessageDisplay.Value.ToString();
                }
                else
                {
                    propMgr["ChkMessage"].BooleanValue = false;
                    propMgr["Message"].StringValue = String.Empty;
                    propMgr["MessageTimeout"].StringValue = "0";
                }

                if (this.cbRebootAfterThisStep.Checked == true)
                {
                    propMgr["WillReboot"].BooleanValue = true;
                }
                else
                {
                    propMgr["WillReboot"].BooleanValue = false;
                }

                // StepNumber is reset to 0 on every apply.
                propMgr["StepNumber"].IntegerValue = 0; // Initialized to 0
                propMgr["Name"].StringValue = textBoxName.Text;
                propMgr["Description"].StringValue = textBoxDescription.Text;
                propMgr["Timeout"].IntegerValue = 300; // 300 seconds is the default WMI timeout value
                // Read back into isSequenceSaved on the next load.
                propMgr["AlreadyApplied"].BooleanValue = true;

                // The account text, not the checkbox, decides the PXE flag. With no name, the
                // account and password are cleared and WillRunFromPxe is false; any name stores
                // both fields and sets the flag to true.
                if (string.IsNullOrEmpty(this.textBoxAccount.Text))
                {
                    propMgr["UserPassword"].StringValue = String.Empty;
                    propMgr["UserAccount"].StringValue = String.Empty;
                    propMgr["WillRunFromPxe"].BooleanValue = false;
                }
                else
                {
                    propMgr["UserPassword"].StringValue = textBoxPwd1.Text;
                    propMgr["UserAccount"].StringValue = textBoxAccount.Text;
                    propMgr["WillRunFromPxe"].BooleanValue = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception occurred while trying to set properties\n" + ex.Message);
            }
        }

        /// <summary>
        /// Override the default SmsOsdEditorPageControl's overriden ApplyChanges.
        /// Add code to validate textBoxName and call the default overridden ApplyChanges
        /// </summary>
        /// <returns></returns>
        protected override bool ApplyChanges(out Control errorControl, out bool showError)
        {
            // Apply goes ahead only if the name has no error text and both validation flags are
            // true. Otherwise a message is shown and false is returned, with errorControl null and
            // showError false.
            if (tsnameErrorProvider.GetError(textBoxName) == "" && isValidAccount && isValidPwd)
            {
                // Set properties in the propMgr
                SetProperties();
                return base.ApplyChanges(out errorControl, out showError);
            }
            else
            {
                string errorMsg = string.Empty;

                // Which message appears depends on whether the merge path ran during first load.
                if (isMergedTaskSequence == false)
                {
                    errorMsg = Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.CRA_Error_ApplyNotValid;
                }
                else
                {
                    errorMsg = Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.CRA_Error_ApplyBlank;
                }

                MessageBox.Show(errorMsg);
                errorControl = null;
                showError = false;
                return false;
            }
        }

        /// <summary>
        /// Load the sms package if we have one already
        /// </summary>
        protected void LoadPackage()
        {
            // Missing prerequisites throw; GetProperties catches these exceptions and shows the
            // error page.
            if (propMgr == null)
            {
                throw new ArgumentNullException("propMgr");
            }
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            // A stored PackageID that resolves to a package of any type is kept, and the method
            // ends there.
            packageID = IntegrationKitUtilities.GetPropertyManagerStringProperty(propMgr, "PackageID");

            IResultObject package = null;
            if (!string.IsNullOrEmpty(packageID))
            {
                package = IntegrationKitUtilities.GetPackageById((WqlConnectionManager)connection, packageID,
                    IntegrationKitUtilities.PackageType.Any);
            }

            //
            // If a referenced package is OK, then we can return
            //
            if (package != null)
            {
                return;
            }

            //
            // Else, we need to get a new package
            //

            //
            // Get the install dir
            //
            if (string.IsNullOrEmpty(installDir))
            {
                // Read once and cached in the field; here it only appears in the error messages
                // below.
                installDir = IntegrationKitUtilities.GetSafeRegistryStringValue(
                    "HKEY_LOCAL_MACHINE",
                     BaseRegistryKey64,
                    Resources.Registry_InstallationDirectory);
            }

            //
            // Get the default package name
            //
            string defaultPackageName = IntegrationKitUtilities.GetSafeRegistryStringValue(
                "HKEY_LOCAL_MACHINE",
                 BaseRegistryKey64,
                Resources.Registry_DefaultPackageName);

            // GetModifiedPackageName transforms the registry name before the lookup; an empty
            // result counts as an invalid package.
            defaultPackageName = IntegrationKitUtilities.GetModifiedPackageName(connection, defaultPackageName);

            if (string.IsNullOrEmpty(defaultPackageName))
            {
                // Each failure path clears taskSequence and shows the same message, filled with
                // the package name and the install directory.
                taskSequence = null;
                MessageBox.Show(string.Format(
                    Resources.Error_InvalidPackage,
                    defaultPackageName, installDir));
                return;
            }

            //
            // Let's get this package from the SCCM console
            //
            IResultObject packages = IntegrationKitUtilities.GetPackageByName(
                (WqlConnectionManager)connection,
                defaultPackageName,
                IntegrationKitUtilities.PackageType.Any,
                null);

            if (packages == null)
            {
                taskSequence = null;
                MessageBox.Show(string.Format(
                    Resources.Error_InvalidPackage,
                    defaultPackageName, installDir));
                return;
            }

            // Only the first package returned by the name lookup is used.
            foreach (IResultObject pkg in packages)
            {
                package = pkg;
                break;
            }

            if (package == null)
            {
                taskSequence = null;
                MessageBox.Show(string.Format(
                    Resources.Error_InvalidPackage,
                    defaultPackageName, installDir));
                return;
            }


            //
            // Let's get the package ID
            //
            packageID = IntegrationKitUtilities.GetROStringProperty(package, "PackageID");
            if (!string.IsNullOrEmpty(packageID))
            {
                // Once an ID is stored, this page's node is removed from the root dialog's list of
                // invalid reference nodes.
                propMgr["PackageID"].StringValue = packageID;
                if ((RootDialog != null) && (ParentNode != null))
                {
                    RootDialog.AllInvalidReferenceNodes.Remove(ParentNode.NodeId);
                }
            }
            else
            {
                taskSequence = null;
                MessageBox.Show(string.Format(
                     Resources.Error_InvalidPackage,
                     defaultPackageName, installDir));
                return;
            }
        }

        /// <summary>
        /// Hides every input control and label, and shows the given HTML in the browser control in
        /// their place.
        /// </summary>
        protected void SetBlankFormText(string formText)
        {
            try
            {
                textBoxName.Visible = false;
                textBoxDescription.Visible = false;
                groupBoxAccount.Visible = false;
                cbRebootAfterThisStep.Visible = false;
                cbRunFromPxe.Visible = false;
                cbSetRebootStep.Visible = false;
                checkBoxDisplayNotification.Visible = false;
                nUpDownMessageDisplay.Visible = false;
                textBoxMessageInput.Visible = false;
                labelMessageTimeout.Visible = false;
                labelDescription.Visible = false;
                labelName.Visible = false;

                htmBlankFormText.Visible = true;
                htmBlankFormText.DocumentText = formText;
            }
            catch (Exception ex)
            {
                MessageBox.Show("An exception occurred while setting the form.\n\n" + ex.Message);
                // After the message, the exception is rethrown to the caller.
                throw;
            }
        }

        /// <summary>
        /// Helper function to invoke SetDirtyFlag only after form is initialized
        /// </summary>
        /// <param name="flag"></param>
        protected void SetMyDirtyFlag(bool flag)
        {
            try
            {
                // Events raised while the constructor fills the controls reach this point with
                // isFormInitialized false and are ignored.
                if (!isFormInitialized)
                    return;

                SetDirtyFlag(flag);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Asks the user to confirm. HTML text is used when that resource is not null, and plain
        /// text otherwise. Any result other than OK shows the not-applied notice and returns false.
        /// </summary>
        protected bool ShowNewRebootActionsDialog()
        {
            ApplyDialog creationDialog = new ApplyDialog();
            if (Resources.CRA_ApplyWarningDialogText_HTML != null)
            {
                creationDialog.PageHtml = Resources.CRA_ApplyWarningDialogText_HTML;
            }
            else
            {
                creationDialog.PageText = Resources.CRA_ApplyWarningDialogText;
            }
            creationDialog.PageTitle = Resources.CRA_ApplyWarningDialogTitle;

            DialogResult result = creationDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                return true;
            }
            else
            {
                ShowWarningNotAppliedDialog();
                return false;
            }
        }

        /// <summary>
        /// Information-only dialog with the cancel button hidden; it uses the same HTML-or-text
        /// choice as the confirmation dialog.
        /// </summary>
        protected void ShowWarningNotAppliedDialog()
        {
            ApplyDialog warningWindow = new ApplyDialog();
            warningWindow.IsCancelButtonVisible = false;
            if (Resources.CRA_WarningNotAppliedDialogText_HTML != null)
            {
                warningWindow.PageHtml = Resources.CRA_WarningNotAppliedDialogText_HTML;
            }
            else
            {
                warningWindow.PageText = Resources.CRA_WarningNotAppliedDialogText;
            }
            warningWindow.PageTitle = Resources.CRA_WarningNotAppliedDialogTitle;

            warningWindow.ShowDialog();
        }

        protected void ShowApplyFinishDialog()
        {
            ApplyDialog applyFinishWindow = new ApplyDialog();
            applyFinishWindow.IsCancelButtonVisible = false;
            if (Resources.CRA_ApplyFinishDialogText_HTML != null)
            {
                applyFinishWindow.PageHtml = Resources.CRA_ApplyFinishDialogText_HTML;
            }
            else
            {
                applyFinishWindow.PageText = Resources.CRA_ApplyFinishDialogText;
            }
            applyFinishWindow.PageTitle = Resources.CRA_ApplyFinishDialogTitle;

            applyFinishWindow.ShowDialog();
        }

        protected void ShowClickApplyNowDialog()
        {
            ApplyDialog clickApplyWindow = new ApplyDialog();
            clickApplyWindow.IsCancelButtonVisible = false;
            if (Resources.CRA_ClickApplyNowText_HTML != null)
            {
                clickApplyWindow.PageHtml = Resources.CRA_ClickApplyNowText_HTML;
            }
            else
            {
                clickApplyWindow.PageText = Resources.CRA_ClickApplyNowText;
            }
            clickApplyWindow.PageTitle = Resources.CRA_ClickApplyNowTitle;

            clickApplyWindow.ShowDialog();
        }

        /// <summary>
        /// A type of 'text', in any case, shows the content as plain text; any other value is
        /// treated as HTML. type must not be null because ToLower is called on it.
        /// </summary>
        protected void ShowFileViewerDialog(string type, string content)
        {
            FileViewer viewerDialog = new FileViewer();

            viewerDialog.Text = "Help";
            if (type.ToLower() == "text")
            {
                viewerDialog.EditText = content;
            }
            else
            {
                viewerDialog.EditHTML = content;
            }

            viewerDialog.ShowDialog();
        }

        protected void ShowExistingRebootActionsDialog()
        {
        }
        /// <summary>
        /// Merges the reboot template into the task sequence open in the editor
        /// </summary>
        /// <returns>a newly created xml after merging the template and the current task sequence</returns>
        protected XmlDocument MergeRebootTaskSequence()
        {
            // Builds a merged sequence XML from the open sequence and templateXml. Every failure,
            // including an exception, returns null, so callers only need to check for null.
            try
            {
                // These locals shadow the fields, so this method leaves the page's stored sequence
                // and package untouched.
                IResultObject taskSequencePackage = null;

                IResultObject taskSequence = IntegrationKitUtilities.GetTaskSequenceOpenInEditor(
                    (WqlConnectionManager)connection,
                    RootDialog,
                    ParentNode,
                    out taskSequencePackage);

                if (taskSequencePackage == null || taskSequence == null)
                {
                    SetBlankFormText(Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.Error_TaskSequenceMatchNotFound_HTML);
                    return null;
                }

                // The merge works on an exported XML copy of the open package's sequence.
                XmlDocument newTaskSequenceXml = IntegrationKitUtilities.ExportTaskSequenceXml(
                    (WqlConnectionManager)connection,
                    taskSequencePackage);

                if (newTaskSequenceXml == null)
                {
                    return null;
                }

                //Load the current task sequence author(template) as the first tier of the xml
                if (templateXml == null)
                {
                    return null;
                }

                if (configXml == null || configXml.OuterXml == null)
                {
                    LoadConfigXml(BaseRegistryKey64);
                }

                // Fix the packageIDs in the task sequence
                templateXml = CustomRebootUtils.FixPackageReferencesInTaskSequence(connection, templateXml, configXml);
                // Package IDs in the template were fixed against the config XML just above; a null
                // result stops the merge.
                if (templateXml == null)
                {
                    return null;
                }

                // Merge the task sequences
                newTaskSequenceXml = CustomRebootUtils.MergeTaskSequencesForCustomReboot(
                    newTaskSequenceXml,
                    templateXml);

                if (newTaskSequenceXml == null)
                {
                    return null;
                }
                return newTaskSequenceXml;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region Private Functions

        /// <summary>
        /// Fill the account information with the info from the previous step
        /// </summary>
        private void FillAccountInfoFromPreviousStep()
        {
            // Stored values are read first, and the open sequence's reboot steps are searched only
            // when one of them is missing.
            string password = IntegrationKitUtilities.GetPropertyManagerStringProperty(propMgr, "UserPassword");
            string account = IntegrationKitUtilities.GetPropertyManagerStringProperty(propMgr, "UserAccount");

            // Look in the other reboot steps only if the username or the password is missing
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
            {
                List<IResultObject> steps = new List<IResultObject>();
                taskSequencePackage = null;
                // Re-reads the open sequence and its package into the shared fields.
                taskSequence = IntegrationKitUtilities.GetTaskSequenceOpenInEditor(
                    (WqlConnectionManager)connection,
                    RootDialog,
                    ParentNode,
                    out taskSequencePackage);

                // A null result from GetTaskStepsOfType skips the search.
                steps = IntegrationKitUtilities.GetTaskStepsOfType(connection, taskSequence, RebootWmiClassName, "Reboot");
                if (steps != null)
                {
                    foreach (IResultObject step in steps)
                    {
                        // Try to get the username and password, keeping what an earlier step gave
                        string stepAccount = IntegrationKitUtilities.GetROStringProperty(step, "UserAccount");
                        string stepPassword = IntegrationKitUtilities.GetROStringProperty(step, "UserPassword");
                        // A step's non-empty value replaces the current one, and an empty value
                        // keeps it. For example, stored account A with no password, then step 1
                        // with account B and no password, then step 2 with password p gives
                        // account B and password p, and the loop stops.
                        account = string.IsNullOrEmpty(stepAccount) ? account : stepAccount;
                        password = string.IsNullOrEmpty(stepPassword) ? password : stepPassword;

                        // Stop looking if we have both pieces of info
                        if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(password))
                        {
                            break;
                        }
                    }
                }
            }

            // An account is enough to fill the account box and check the PXE box; the password
            // boxes are filled only when a password was found as well.
            if (!string.IsNullOrEmpty(account))
            {
                // we found username alone.
                textBoxAccount.Text = account;
                cbRunFromPxe.Checked = true;

                if (!string.IsNullOrEmpty(password))
                {
                    textBoxPwd1.Text = password;
                    textBoxPwd2.Text = password;
                }
            }
        }

        /// <summary>
        /// Validates the account name by first checking for the default text at
        /// and then calling the utilities assembly to check the account name
        /// </summary>
        private void ValidateAccountName()
        {
            // Validity check for account name
            try
            {
                // Validation applies only when PXE is checked and the account box is enabled;
                // otherwise the account counts as valid and any error is cleared.
                if (cbRunFromPxe.Checked == true && textBoxAccount.Enabled)
                {
                    // The resource placeholder text, compared without case, counts as no account.
                    if (string.Compare(textBoxAccount.Text, Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.Text_UserAccountDefault, StringComparison.CurrentCultureIgnoreCase) != 0)
                    {
                        // The format check is left to IsValidDomainUserName; the error asks for
                        // the Domain\Username form.
                        if (IntegrationKitUtilities.IsValidDomainUserName(textBoxAccount.Text) == true)
                        {
                            isValidAccount = true;
                            epAccountName.SetError(textBoxAccount, "");
                        }
                        else
                        {
                            isValidAccount = false;
                            epAccountName.SetError(textBoxAccount, "Please specify a user account in the form of 'Domain\\Username'.");
                        }
                    }
                    else
                    {
                        isValidAccount = false;
                        epAccountName.SetError(textBoxAccount, "Please specify a user account.");
                    }
                }
                else
                {
                    isValidAccount = true;
                    epAccountName.SetError(textBoxAccount, "");
                }
            }
            catch
            {
                // Any exception marks the account invalid and shows a generic error.
                isValidAccount = false;
                epAccountName.SetError(textBoxAccount, "Exception occurred when trying to validate.");
            }
        }

        /// <summary>
        /// Validates the password fields by ensuring that password1 is not empty and
        /// that both password fields contain the same password
        /// </summary>
        private void ValidatePwd()
        {
            try
            {
                // Same gating as the account check: when PXE is off or the box is disabled, both
                // password errors are cleared and the password counts as valid.
                if (cbRunFromPxe.Checked == true && textBoxPwd1.Enabled)
                {
                    // First check for invalid password
                    if (textBoxPwd2.Text == Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.Text_PwdVerifyDefault)
                    {
                        isValidPwd = false;
                        epPwd2.SetError(textBoxPwd2, "Passwords must match");
                    }

                    // Second check for everything else
                    if (this.textBoxPwd1.Text.Trim().Length == 0)
                    {
                        // Reached for an empty first box or one holding only spaces, because of
                        // the Trim above.
                        isValidPwd = false;
                        epPwd1.SetError(textBoxPwd1, "Invalid password - cannot be blank");
                    }
                    else
                    {
                        epPwd1.SetError(textBoxPwd1, "");
                        // The comparison is culture-sensitive and case-sensitive, so 'Abc' against
                        // 'abc' fails.
                        if (string.Compare(this.textBoxPwd2.Text, this.textBoxPwd1.Text, StringComparison.CurrentCulture) == 0)
                        {
                            isValidPwd = true;
                            epPwd2.SetError(textBoxPwd2, "");
                        }
                        else
                        {
                            isValidPwd = false;
                            epPwd2.SetError(textBoxPwd2, "Passwords must match");
                        }
                    }
                }
                else
                {
                    epPwd1.SetError(textBoxPwd1, "");
                    epPwd2.SetError(textBoxPwd2, "");
                    isValidPwd = true;
                }
            }
            catch
            {
                // On an exception only the flag is cleared; the error icons keep their previous
                // state.
                isValidPwd = false;
            }
        }
        #endregion

        #region Control Events
        /// <summary>
        /// Empty here; subclasses can override it to handle the support link.
        /// </summary>
        protected virtual void linkSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        { 
        }
        protected void linkLabelHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Assembly assem = Assembly.GetAssembly(typeof(CustomRebootAction));

            // Check that the assembly reference is not null
            if (assem != null)
            {
                FileInfo thisFile = new FileInfo(assem.Location);
                string path = string.Empty;

                path = Path.Combine(thisFile.DirectoryName, "help.htm");

                // Check if help file exists
                if (File.Exists(path) == true)
                {
                    // Open and read the html file
                    StreamReader sr = new StreamReader(path);
                    string content = sr.ReadToEnd();
                    // Replace the local html file settings with ones that the .net browser could open
                    string originalPath = "<img src=\"images/";
                    // Backslashes become forward slashes, because the URL form needs them.
                    string newpath = "<img src=\"file:///" + thisFile.DirectoryName.Replace("\\", "/") + "/images/";
                    content = content.Replace(originalPath, newpath);
                    ShowFileViewerDialog("html", content);
                    // The reader is closed after the modal viewer returns.
                    sr.Close();
                }
                else
                {
                    MessageBox.Show("Help file not found: " + path);
                }
            }
        }

        /// <summary>
        /// Leaving the box with a valid name checks the PXE box, whose handler then enables the
        /// account controls.
        /// </summary>
        private void textBoxAccount_Leave(object sender, EventArgs e)
        {
            ValidateAccountName();
            //
            // If there is a valid username make sure that the CheckBox is checked
            //

            if (isValidAccount && !cbRunFromPxe.Checked)
            {
                cbRunFromPxe.Checked = true;
            }
        }

        /// <summary>
        /// Every keystroke revalidates the name, and only valid input marks the page dirty.
        /// </summary>
        private void textBoxAccount_TextChanged(object sender, EventArgs e)
        {
            ValidateAccountName();

            if (isValidAccount)
            {
                // Typed in correct username. Let the user take control over the checkbox
                if (!cbRunFromPxe.Checked)
                {
                    cbRunFromPxe.Checked = true;
                }
                SetMyDirtyFlag(true);
            }
        }

        /// <summary>
        /// Clears the placeholder on focus so the user types into an empty box; the comparison
        /// ignores case.
        /// </summary>
        private void textBoxAccount_Enter(object sender, EventArgs e)
        {
            if (string.Compare(textBoxAccount.Text, Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.Text_UserAccountDefault, true) == 0)
            {
                textBoxAccount.Text = string.Empty;
            }
        }

        /// <summary>
        /// Typing a first password reveals and enables the confirmation box, including after
        /// textBoxPassword2_Leave disabled it.
        /// </summary>
        private void textBoxPassword1_TextChanged(object sender, EventArgs e)
        {
            textBoxPwd2.Visible = true;
            textBoxPwd2.Enabled = true;
            ValidatePwd();
            if (isValidPwd)
            {
                SetMyDirtyFlag(true);
            }
        }

        /// <summary>
        /// The confirmation box may hold the placeholder as unmasked text; focus entering or
        /// leaving either password box clears it and masks the box again.
        /// </summary>
        private void textBoxPassword1_Enter(object sender, EventArgs e)
        {
            if (textBoxPwd2.Text == Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.Text_PwdVerifyDefault)
            {
                textBoxPwd2.Text = "";
                textBoxPwd2.UseSystemPasswordChar = true;
            }
        }

        private void textBoxPassword1_Leave(object sender, EventArgs e)
        {
            if (textBoxPwd2.Text == Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.Text_PwdVerifyDefault)
            {
                textBoxPwd2.Text = "";
                textBoxPwd2.UseSystemPasswordChar = true;
            }
        }

        private void textBoxPassword2_Enter(object sender, EventArgs e)
        {
            if (textBoxPwd2.Text == Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.Text_PwdVerifyDefault)
            {
                textBoxPwd2.Text = "";
                textBoxPwd2.UseSystemPasswordChar = true;
            }
        }

        private void textBoxPassword2_TextChanged(object sender, EventArgs e)
        {
            ValidatePwd();
            if (isValidPwd)
            {
                SetMyDirtyFlag(true);
            }
        }

        /// <summary>
        /// Leaving an empty confirmation box restores the placeholder unmasked. If the account and
        /// password are then valid, the confirmation box is disabled until the first password
        /// changes again.
        /// </summary>
        private void textBoxPassword2_Leave(object sender, EventArgs e)
        {
            if (textBoxPwd2.Text.Trim().Length == 0)
            {
                textBoxPwd2.Text = Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.Text_PwdVerifyDefault;
                textBoxPwd2.UseSystemPasswordChar = false;
            }

            ValidatePwd();
            if (isValidAccount && isValidPwd)
            {
                textBoxPwd2.Enabled = false;
                SetMyDirtyFlag(true);
            }
        }

        /// <summary>
        /// An empty name sets the error text that ApplyChanges checks, and does not mark the page
        /// dirty.
        /// </summary>
        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxName.Text))
            {
                tsnameErrorProvider.SetError(textBoxName, "");
                SetMyDirtyFlag(true);
            }
            else
            {
                tsnameErrorProvider.SetError(textBoxName, "Task Name must not be null");
            }
        }

        private void textBoxDescription_TextChanged(object sender, EventArgs e)
        {
            SetMyDirtyFlag(true);
        }

        /// <summary>
        /// Checking resets the timeout to 60 and unchecking resets it to 0, overwriting any earlier
        /// value; GetProperties loads a stored timeout only after this handler has run.
        /// </summary>
        private void checkBoxDisplayNotification_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxDisplayNotification.Checked == true)
            {
                textBoxMessageInput.Enabled = true;
                nUpDownMessageDisplay.Enabled = true;
                nUpDownMessageDisplay.Value = 60;
                labelMessageTimeout.Enabled = true;
            }
            else
            {
                textBoxMessageInput.Enabled = false;
                nUpDownMessageDisplay.Enabled = false;
                nUpDownMessageDisplay.Value = 0;
                labelMessageTimeout.Enabled = false;
            }
            SetMyDirtyFlag(true);
        }

        private void textBoxMessageInput_TextChanged(object sender, EventArgs e)
        {
            SetMyDirtyFlag(true);
        }

        private void nUpDownMessageDisplay_ValueChanged(object sender, EventArgs e)
        {
            SetMyDirtyFlag(true);
        }

        /// <summary>
        /// Unchecking disables the fields but keeps their text, so the validators then count
        /// account and password as valid. The group box is enabled when the box is checked but is
        /// not disabled here.
        /// </summary>
        private void cbRunFromPxe_CheckedChanged(object sender, EventArgs e)
        {
            if (cbRunFromPxe.Checked == true)
            {
                groupBoxAccount.Enabled = true;
                textBoxAccount.Enabled = true;
                textBoxPwd1.Enabled = true;
                textBoxPwd2.Enabled = true;

                lbPwd.Enabled = true;
                lbUserName.Enabled = true;
            }
            else
            {
                textBoxAccount.Enabled = false;
                textBoxPwd1.Enabled = false;
                textBoxPwd2.Enabled = false;

                lbPwd.Enabled = false;
                lbUserName.Enabled = false;
            }

            ValidateAccountName();
            ValidatePwd();
            SetMyDirtyFlag(true);
        }

        private void cbRebootAfterThisStep_CheckedChanged(object sender, EventArgs e)
        {
            SetMyDirtyFlag(true);
        }

        private void cbSetRebootStep_CheckedChanged(object sender, EventArgs e)
        {
            SetMyDirtyFlag(true);
        }

        /// <summary>
        /// Shows the account requirements from the resource file in an information box.
        /// </summary>
        private void linkUserAccountHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show(Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties.Resources.CRA_UserAccountRequirementText,
                            "Information",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);

        }
        #endregion

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxMessageInput;
        private System.Windows.Forms.Label labelMessageTimeout;
        private System.Windows.Forms.NumericUpDown nUpDownMessageDisplay;
        private System.Windows.Forms.CheckBox checkBoxDisplayNotification;
        private System.Windows.Forms.ErrorProvider tsnameErrorProvider;
        private System.Windows.Forms.Label lbPwd;
        private System.Windows.Forms.TextBox textBoxPwd2;
        private System.Windows.Forms.TextBox textBoxPwd1;
        private System.Windows.Forms.Label lbUserName;
        private System.Windows.Forms.TextBox textBoxAccount;
        private System.Windows.Forms.GroupBox groupBoxAccount;
        private System.Windows.Forms.ErrorProvider epPwd2;
        private System.Windows.Forms.ErrorProvider epPwd1;
        private System.Windows.Forms.ErrorProvider epAccountName;
        private System.Windows.Forms.LinkLabel linkHelp;
        private System.Windows.Forms.CheckBox cbRunFromPxe;
        private System.Windows.Forms.CheckBox cbRebootAfterThisStep;
        private System.Windows.Forms.CheckBox cbSetRebootStep;
        private System.Windows.Forms.WebBrowser htmBlankFormText;
        private System.Windows.Forms.LinkLabel linkUserAccountHelp;
        /// <summary>
        /// Protected so that subclasses overriding linkSupport_LinkClicked can also reach the link
        /// control.
        /// </summary>
        protected System.Windows.Forms.LinkLabel linkSupport;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when it exists, then lets the base control dispose
            // the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: control properties come from the resource file, and events are wired to
        /// the handlers above. cbRunFromPxe is set to checked before its CheckedChanged handler is
        /// attached, so that initial state raises no event.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomRebootAction));
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxMessageInput = new System.Windows.Forms.TextBox();
            this.labelMessageTimeout = new System.Windows.Forms.Label();
            this.nUpDownMessageDisplay = new System.Windows.Forms.NumericUpDown();
            this.checkBoxDisplayNotification = new System.Windows.Forms.CheckBox();
            this.lbPwd = new System.Windows.Forms.Label();
            this.textBoxPwd2 = new System.Windows.Forms.TextBox();
            this.textBoxPwd1 = new System.Windows.Forms.TextBox();
            this.lbUserName = new System.Windows.Forms.Label();
            this.textBoxAccount = new System.Windows.Forms.TextBox();
            this.groupBoxAccount = new System.Windows.Forms.GroupBox();
            this.linkUserAccountHelp = new System.Windows.Forms.LinkLabel();
            this.linkHelp = new System.Windows.Forms.LinkLabel();
            this.cbRunFromPxe = new System.Windows.Forms.CheckBox();
            this.cbRebootAfterThisStep = new System.Windows.Forms.CheckBox();
            this.cbSetRebootStep = new System.Windows.Forms.CheckBox();
            this.linkSupport = new System.Windows.Forms.LinkLabel();
            this.htmBlankFormText = new System.Windows.Forms.WebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.nUpDownMessageDisplay)).BeginInit();
            this.groupBoxAccount.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxDescription
            // 
            resources.ApplyResources(this.textBoxDescription, "textBoxDescription");
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.TextChanged += new System.EventHandler(this.textBoxDescription_TextChanged);
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // textBoxMessageInput
            // 
            resources.ApplyResources(this.textBoxMessageInput, "textBoxMessageInput");
            this.textBoxMessageInput.Name = "textBoxMessageInput";
            this.textBoxMessageInput.TextChanged += new System.EventHandler(this.textBoxMessageInput_TextChanged);
            // 
            // labelMessageTimeout
            // 
            resources.ApplyResources(this.labelMessageTimeout, "labelMessageTimeout");
            this.labelMessageTimeout.Name = "labelMessageTimeout";
            // 
            // nUpDownMessageDisplay
            // 
            resources.ApplyResources(this.nUpDownMessageDisplay, "nUpDownMessageDisplay");
            this.nUpDownMessageDisplay.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.nUpDownMessageDisplay.Name = "nUpDownMessageDisplay";
            this.nUpDownMessageDisplay.ValueChanged += new System.EventHandler(this.nUpDownMessageDisplay_ValueChanged);
            // 
            // checkBoxDisplayNotification
            // 
            resources.ApplyResources(this.checkBoxDisplayNotification, "checkBoxDisplayNotification");
            this.checkBoxDisplayNotification.Name = "checkBoxDisplayNotification";
            this.checkBoxDisplayNotification.UseVisualStyleBackColor = true;
            this.checkBoxDisplayNotification.CheckedChanged += new System.EventHandler(this.checkBoxDisplayNotification_CheckedChanged);
            // 
            // lbPwd
            // 
            resources.ApplyResources(this.lbPwd, "lbPassword");
            this.lbPwd.Name = "lbPassword";
            // 
            // textBoxPwd2
            // 
            resources.ApplyResources(this.textBoxPwd2, "textBoxPassword2");
            this.textBoxPwd2.Name = "textBoxPassword2";
            this.textBoxPwd2.UseSystemPasswordChar = true;
            this.textBoxPwd2.TextChanged += new System.EventHandler(this.textBoxPassword2_TextChanged);
            this.textBoxPwd2.Leave += new System.EventHandler(this.textBoxPassword2_Leave);
            this.textBoxPwd2.Enter += new System.EventHandler(this.textBoxPassword2_Enter);
            // 
            // textBoxPwd1
            // 
            resources.ApplyResources(this.textBoxPwd1, "textBoxPassword1");
            this.textBoxPwd1.Name = "textBoxPassword1";
            this.textBoxPwd1.UseSystemPasswordChar = true;
            this.textBoxPwd1.TextChanged += new System.EventHandler(this.textBoxPassword1_TextChanged);
            this.textBoxPwd1.Leave += new System.EventHandler(this.textBoxPassword1_Leave);
            this.textBoxPwd1.Enter += new System.EventHandler(this.textBoxPassword1_Enter);
            // 
            // lbUserName
            // 
            resources.ApplyResources(this.lbUserName, "lbUserName");
            this.lbUserName.Name = "lbUserName";
            // 
            // textBoxAccount
            // 
            resources.ApplyResources(this.textBoxAccount, "textBoxAccount");
            this.textBoxAccount.Name = "textBoxAccount";
            this.textBoxAccount.TextChanged += new System.EventHandler(this.textBoxAccount_TextChanged);
            this.textBoxAccount.Leave += new System.EventHandler(this.textBoxAccount_Leave);
            this.textBoxAccount.Enter += new System.EventHandler(this.textBoxAccount_Enter);
            // 
            // groupBoxAccount
            // 
            resources.ApplyResources(this.groupBoxAccount, "groupBoxAccount");
            this.groupBoxAccount.Controls.Add(this.linkUserAccountHelp);
            this.groupBoxAccount.Controls.Add(this.textBoxAccount);
            this.groupBoxAccount.Controls.Add(this.lbPwd);
            this.groupBoxAccount.Controls.Add(this.lbUserName);
            this.groupBoxAccount.Controls.Add(this.textBoxPwd1);
            this.groupBoxAccount.Controls.Add(this.textBoxPwd2);
            this.groupBoxAccount.Name = "groupBoxAccount";
            this.groupBoxAccount.TabStop = false;
            // 
            // linkUserAccountHelp
            // 
            resources.ApplyResources(this.linkUserAccountHelp, "linkUserAccountHelp");
            this.linkUserAccountHelp.Name = "linkUserAccountHelp";
            this.linkUserAccountHelp.TabStop = true;
            this.linkUserAccountHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkUserAccountHelp_LinkClicked);
            // 
            // linkHelp
            // 
            resources.ApplyResources(this.linkHelp, "linkHelp");
            this.linkHelp.Name = "linkHelp";
            this.linkHelp.TabStop = true;
            this.linkHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelHelp_LinkClicked);
            // 
            // cbRunFromPxe
            // 
            resources.ApplyResources(this.cbRunFromPxe, "cbRunFromPxe");
            this.cbRunFromPxe.Checked = true;
            this.cbRunFromPxe.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRunFromPxe.Name = "cbRunFromPxe";
            this.cbRunFromPxe.UseVisualStyleBackColor = true;
            this.cbRunFromPxe.CheckedChanged += new System.EventHandler(this.cbRunFromPxe_CheckedChanged);
            // 
            // cbRebootAfterThisStep
            // 
            resources.ApplyResources(this.cbRebootAfterThisStep, "cbRebootAfterThisStep");
            this.cbRebootAfterThisStep.Name = "cbRebootAfterThisStep";
            this.cbRebootAfterThisStep.UseVisualStyleBackColor = true;
            this.cbRebootAfterThisStep.CheckedChanged += new System.EventHandler(this.cbRebootAfterThisStep_CheckedChanged);
            // 
            // cbSetRebootStep
            // 
            resources.ApplyResources(this.cbSetRebootStep, "cbSetRebootStep");
            this.cbSetRebootStep.Name = "cbSetRebootStep";
            this.cbSetRebootStep.UseVisualStyleBackColor = true;
            this.cbSetRebootStep.CheckedChanged += new System.EventHandler(this.cbSetRebootStep_CheckedChanged);
            // 
            // linkSupport
            // 
            this.linkSupport.ActiveLinkColor = System.Drawing.SystemColors.HotTrack;
            resources.ApplyResources(this.linkSupport, "linkSupport");
            this.linkSupport.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.linkSupport.LinkColor = System.Drawing.SystemColors.HotTrack;
            this.linkSupport.Name = "linkSupport";
            this.linkSupport.TabStop = true;
            this.linkSupport.UseMnemonic = false;
            this.linkSupport.VisitedLinkColor = System.Drawing.SystemColors.HotTrack;
            this.linkSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSupport_LinkClicked);
            // 
            // htmBlankFormText
            // 
            this.htmBlankFormText.AllowNavigation = false;
            this.htmBlankFormText.AllowWebBrowserDrop = false;
            resources.ApplyResources(this.htmBlankFormText, "htmBlankFormText");
            this.htmBlankFormText.CausesValidation = false;
            this.htmBlankFormText.IsWebBrowserContextMenuEnabled = false;
            this.htmBlankFormText.MinimumSize = new System.Drawing.Size(20, 20);
            this.htmBlankFormText.Name = "htmBlankFormText";
            this.htmBlankFormText.ScrollBarsEnabled = false;
            this.htmBlankFormText.TabStop = false;
            this.htmBlankFormText.WebBrowserShortcutsEnabled = false;
            // 
            // CustomRebootAction
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.linkSupport);
            this.Controls.Add(this.cbSetRebootStep);
            this.Controls.Add(this.cbRebootAfterThisStep);
            this.Controls.Add(this.cbRunFromPxe);
            this.Controls.Add(this.linkHelp);
            this.Controls.Add(this.groupBoxAccount);
            this.Controls.Add(this.checkBoxDisplayNotification);
            this.Controls.Add(this.nUpDownMessageDisplay);
            this.Controls.Add(this.labelMessageTimeout);
            this.Controls.Add(this.textBoxMessageInput);
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.htmBlankFormText);
            this.Name = "CustomRebootAction";
            ((System.ComponentModel.ISupportInitialize)(this.nUpDownMessageDisplay)).EndInit();
            this.groupBoxAccount.ResumeLayout(false);
            this.groupBoxAccount.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
