using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Xml;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System.Windows.Forms;
using Utilities;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot
{
    /// <summary>
    /// The Create Task Sequence dialog is used to gather the user data necessary to retrieve or create and the apply the Reboot Task Sequence template to a
    /// current Task Sequence.
    /// </summary>
    /// <remarks>
    /// The dialog is also used when creating a new Reboot Task Sequence from the template that will be applied to a "bare bones" Task Sequence. The major
    /// difference being that the information gathering portion of the dialog is used for most of the work. 
    /// </remarks>
    public class CreateTaskSequenceDialog : SmsCustomDialog
    {

        #region private variables

        /// <summary>
        ///  Name of the Deployment WMI class.
        /// </summary>
        private string deploymentWmiClassName;

        /// <summary>
        /// Name of the Reboot WMI class
        /// </summary>
        private string rebootWmiClassName;

        /// <summary>
        /// string version of the registry key where we will find our OEM settings
        /// </summary>
        private string baseRegistryKey;

        /// <summary>
        /// A string version of the registry key where we will find our OEM settings
        /// in the Wow6432Node
        /// </summary>
        private string baseRegistryKey64;

        /// <summary>
        /// The name of the OEM.
        /// </summary>
        private string oemName;

        /// <summary>
        /// The short Name of the OEM.
        /// </summary>
        private string oemShortName;

        /// <summary>
        /// Marker package IDs carried by the template XML. ReplaceSelectionPackageIds swaps the
        /// boot image, OS install, OS image, unattend and sysprep markers for the IDs chosen in the
        /// combos. A marker without a selection stays as it is.
        /// </summary>
        private const string DUMMY_X86_BOOT_IMAGE_ID = "XXX00000";
        private const string DUMMY_REBOOT_PACKAGE_ID = "XXX00001";
        private const string DUMMY_OEM_TOOLKIT_PACKAGE_ID = "XXX00002";
        private const string DUMMY_OS_INSTALL_PACKAGE_ID = "XXX00003";
        private const string DUMMY_SMSCLIENT_PACKAGE_ID = "XXX00004";
        private const string DUMMY_UNATTEND_PACKAGE_ID = "XXX00005";
        private const string DUMMY_OS_IMAGE_PACKAGE_ID = "XXX00006";
        private const string DUMMY_SYSPREP_PACKAGE_ID = "XXX00007";
        private const string DUMMY_DATA_IMAGE_PACKAGE_ID = "XXX00008";
        private const string DUMMY_DRIVER_PACKAGE_ID = "XXX00009";


        // private variables for storing all packages of a certain type
        List<IResultObject> osList = new List<IResultObject>();
        /// <summary>
        /// Each list lines up with its combo's items after the fixed leading entries; the
        /// SelectedIndexChanged handlers apply the offsets.
        /// </summary>
        List<IResultObject> sysprepList = new List<IResultObject>();
        List<IResultObject> bootImageList = new List<IResultObject>();


        /// <summary>
        /// True while a Fill method rebuilds a combo. Clear and the SelectedIndex assignments raise
        /// SelectedIndexChanged, and while this is set the validators clear the 'select an item'
        /// error rather than set it, so a list being rebuilt is never flagged. Each Fill method
        /// resets it to false when done, and callers validate afterwards.
        /// </summary>
        private bool cboBusy;

        // connection and console data
        private Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine.WqlConnectionManager conn;
        private SmsPageData pageData;
        private SmsFormData formData;

        // current settings for use when reading a Task Sequence to modify
        private string selectedBootImage;
        /// <summary>
        /// Package IDs, where empty means none. The index handlers keep the OS and config IDs in
        /// step with their combos, so a refill can reselect them.
        /// </summary>
        private string selectedOsPackage;
        private string selectedOsConfigPackage;
        private string selectedSmsClientPackage;

        // customized XML documents and property method for storing and retrieving
        XmlDocument taskSequenceXml = new XmlDocument();
        /// <summary>
        /// configXml and templateXml are replaced in FillForm and may be null after a failed load.
        /// </summary>
        private XmlDocument templateXml = new XmlDocument();
        private XmlDocument configXml = new XmlDocument();
        /// <summary>
        /// Holds the merged document in merge mode, or the processed template otherwise, once
        /// btnCreate gets that far.
        /// </summary>
        public XmlDocument NewTaskSequenceXml = new XmlDocument();

        // if we are modifying an existing Task Sequence from the console, don't create a new package, just modify
        // the Task Sequence in place
        private bool isMergeAction;

        private ToolTip toolTip1 = new ToolTip();
        /// <summary>
        /// Non-zero only when the dialog is opened on a console folder node; btnCreate places the
        /// package in that folder when the ID is above 0.
        /// </summary>
        private int consoleFolderId;

        // string variables for storing information about the Task Sequence dialog
        public string SelectedTaskSequenceName;
        /// <summary>
        /// When null or empty, LoadTemplateXml takes the template path from the registry value
        /// under BaseRegistryKey64.
        /// </summary>
        public string TemplateFileName;
        public string SelectedUserAccount;
        public string SelectedUserPwd;

        #endregion

        #region public properties

        /// <summary>
        /// Public property - Gets and sets the name of the Deployment WMI class.
        /// Used as the step type when looking for the hardware configuration steps in the template.
        /// </summary>
        public string DeploymentWmiClassName
        {
            get { return deploymentWmiClassName; }
            set { deploymentWmiClassName = value; }
        }

        /// <summary>
        /// Public property - Gets and sets the name of the reboot WMI class.
        /// Used to update the Username and Password in the Run Command Line steps.
        /// </summary>
        public string RebootWmiClassName
        {
            get { return rebootWmiClassName; }
            set { rebootWmiClassName = value; }
        }

        /// <summary>
        /// Public property - Gets and sets the base registry key to find the OEM settings.
        /// </summary>
        public string BaseRegistryKey
        {
            get { return baseRegistryKey; }
            set { baseRegistryKey = value; }
        }

        /// <summary>
        /// Gets and sets the base registry key to find the OEM settings in the Wow6432Node.
        /// </summary>
        public string BaseRegistryKey64
        {
            // Every registry lookup in this class reads this key.
            get { return baseRegistryKey64; }
            set { baseRegistryKey64 = value; }
        }

        /// <summary>
        /// Public property - Gets and sets the OEM name.
        /// </summary>
        public string OemName
        {
            get { return oemName; }
            set { oemName = value; }
        }

        /// <summary>
        /// Public property - Gets and sets the OEM short name.
        /// </summary>
        public string OemShortName
        {
            get { return oemShortName; }
            set { oemShortName = value; }
        }

        /// <summary>
        /// Public property - gets and sets the WQL connection manager if one already exists.
        /// This allows us to retrieve objects from the ConfigMgr database.
        /// </summary>
        public Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine.WqlConnectionManager Connection
        {
            get { return this.conn; }
            set { this.conn = value; }
        }

        /// <summary>
        /// Protected property - Sets the flags that determine whether the network admin
        /// group box, containing controls for the Username and Password to use after
        /// reboot, is visible or not.
        /// </summary>
        protected bool HideNetworkAdminControl
        {
            // Hiding clears the three credential errors, and IsPageValid ignores them while the
            // group is hidden, so hidden credentials never block Create. Showing the group again
            // does not revalidate; the errors come back on the next edit.
            set
            {
                if (value)
                {
                    grpNetworkAdmin.Visible = false;
                    epUserAccount.SetError(txtUserName, string.Empty);
                    epPwd1.SetError(txtPwd1, string.Empty);
                    epPwd2.SetError(txtPwd2, string.Empty);
                }
                else
                {
                    grpNetworkAdmin.Visible = true;
                }
            }
        }

        /// <summary>
        /// Public Property to maintain and retrieve provider connection (WMI object)
        /// </summary>
        public SmsPageData MyPageData
        {
            get { return pageData; }
            set { pageData = value; }
        }

        /// <summary>
        /// Public Property to maintain and retrieve form data
        /// </summary>
        /// <see cref="SmsFormData">Microsoft.ConfigurationManagement.AdminConsole.SmsFormData</see>
        public SmsFormData MyFormData
        {
            get { return formData; }
            set { formData = value; }
        }

        /// <summary>
        /// Public Property to maintain and retrieve Console Folder ID information
        /// </summary>
        public int ConsoleFolderId
        {
            get { return consoleFolderId; }
            set { consoleFolderId = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default Custructor
        /// </summary>
        public CreateTaskSequenceDialog()
        {
            // The error providers attach to controls that InitializeComponent creates, so it must
            // run first. This constructor does not call FillForm; Initialize does that once the
            // console supplies a connection.
            InitializeComponent();

            SetupErrorProvider();
            SetupCustomProperties();
        }

        /// <summary>
        /// EX Constructor 
        /// </summary>
        /// <param name="connectionManager"></param>
        public CreateTaskSequenceDialog(ConnectionManagerBase connectionManager)
        { }

        /// <summary>
        /// EX Constructor
        /// </summary>
        /// <param name="connectionManager"></param>
        /// <param name="currentTaskSequenceXml"></param>
        /// <param name="baseRegKey"></param>
        /// <param name="templateFile"></param>
        public CreateTaskSequenceDialog(ConnectionManagerBase connectionManager, XmlDocument currentTaskSequenceXml, string baseRegKey, string templateFile)
        {
            if (connectionManager == null)
            {
                throw new ArgumentNullException("connectionManager");
            }
            if (currentTaskSequenceXml == null)
            {
                throw new ArgumentNullException("currentTaskSequenceXml");
            }

            // Stays null until btnCreate completes a merge, so a caller can tell whether a merged
            // document was produced.
            this.NewTaskSequenceXml = null;

            // The caller's document is kept by reference, not copied, and it is what btnCreate
            // hands to the merge.
            this.taskSequenceXml = currentTaskSequenceXml;
            this.isMergeAction = true;
            // Assigned before SetupCustomProperties, whose ?? keeps a key that is already set
            // instead of the resource default.
            this.BaseRegistryKey64 = baseRegKey;
            this.TemplateFileName = templateFile;

            // required by the designer
            InitializeComponent();

            SetupErrorProvider();
            SetupCustomProperties();
            // The explicit cast throws InvalidCastException for any other connection manager type.
            // It has to precede FillForm, whose list fills query through Connection.
            this.Connection = (WqlConnectionManager)connectionManager;
            // Must run before FillForm. It sets the package IDs that FillOSList and
            // FillSysprepList reselect, and it disables the OS controls when the sequence has no
            // apply-OS step, which makes FillForm skip the OS lists.
            ReadCurrentTaskSequenceSettings(currentTaskSequenceXml);
            
            FillForm();
        }
        #endregion 

        #region overridden methods

        /// <summary>
        /// Override the default initialize method in SMSCustomDialog to put Custom Reboot specfic code here.
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="formData"></param>
        /// <param name="pageData"></param>
        /// <returns></returns>
        public override bool Initialize(System.Reflection.Assembly assembly, SmsFormData formData, SmsPageData pageData)
        {
            base.Initialize(assembly, formData, pageData);

            // The cast throws InvalidCastException unless the console passes a
            // WqlConnectionManager. Connection must be set before FillForm queries through it.
            this.Connection = (WqlConnectionManager)pageData.ConnectionManager;
            this.MyPageData = pageData;
            this.MyFormData = formData;

            FillForm();

            // Only a console folder node yields a folder ID; otherwise ConsoleFolderId keeps 0 and
            // btnCreate leaves the new package at the root.
            if (pageData.PropertyManager != null
                && pageData.PropertyManager.ObjectClass == "SMS_ObjectContainerNode")
            {
                this.ConsoleFolderId = pageData.PropertyManager["ContainerNodeID"].IntegerValue;
            }

            return true;
        }

        /// <summary>
        /// Runs after InitializeComponent in both constructors. The base key keeps any value
        /// already assigned, while the two WMI class names are always reset from resources.
        /// Virtual, so a derived dialog can supply its own values.
        /// </summary>
        protected virtual void SetupCustomProperties()
        {
            // a base key that the caller gave stays
            BaseRegistryKey64 = BaseRegistryKey64 ?? Properties.Resources.Registry_BaseRegKey;
            RebootWmiClassName = Properties.Resources.IDK_CustomReboot;
            DeploymentWmiClassName = Properties.Resources.OemDeployment_WmiClassName;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Parses the Task Sequence XML from ConfigMgr and determines what Operating
        /// System Package, Hardware Configuration Package, and SMS Client Package are 
        /// currently configured for the task sequence.
        /// </summary>
        /// <param name="currentTaskSequenceXml"></param>
        private void ReadCurrentTaskSequenceSettings(XmlDocument currentTaskSequenceXml)
        {
            if (currentTaskSequenceXml == null)
            {
                throw new ArgumentNullException("currentTaskSequenceXml");
            }

            // All three start empty on each read, so IDs from an earlier read never carry over,
            // and an absent step leaves its ID empty.
            selectedOsPackage = string.Empty;
            selectedOsConfigPackage = string.Empty;
            selectedSmsClientPackage = string.Empty;

            // look for the apply operating system step - if it doesn't exist, disable UI items
            // until it does exist
            XmlNode applyOsNode = null;
            applyOsNode = IntegrationKitUtilities.GetXmlNode(currentTaskSequenceXml, "//step[@type='SMS_TaskSequence_ApplyOperatingSystemAction']");

            if (applyOsNode != null)
            {
                // WIM image
                XmlNode imagePackageId = IntegrationKitUtilities.GetXmlNode(applyOsNode, "//variable[@name='ImagePackageID']");

                // Scripted install
                XmlNode installPackageId = IntegrationKitUtilities.GetXmlNode(applyOsNode, "//variable[@name='InstallPackageID']");

                // When both variables exist, the WIM image wins. Either way the config package is
                // read from ConfigFilePackage.
                if (imagePackageId != null)
                {
                    // WIM Image selected - selectedOsPackage = ImagePackageID value
                    selectedOsPackage = IntegrationKitUtilities.GetXmlNodeValue(applyOsNode, "//variable[@name='ImagePackageID']");

                    // selectedOsConfig = hardware config package id
                    selectedOsConfigPackage = IntegrationKitUtilities.GetXmlNodeValue(applyOsNode, "//variable[@name='ConfigFilePackage']");
                }
                else if (installPackageId != null)
                {
                    // WIM Image not selected, scripted install package = InstallPackageID value
                    selectedOsPackage = IntegrationKitUtilities.GetXmlNodeValue(applyOsNode, "//variable[@name='InstallPackageID']");
                    selectedOsConfigPackage = IntegrationKitUtilities.GetXmlNodeValue(applyOsNode, "//variable[@name='ConfigFilePackage']");
                }
            }
            else
            {
                // Without an apply-OS step the OS controls stay disabled. FillForm skips the OS
                // lists and their validation, FillSysprepList returns at once, and the OS and
                // config errors stay clear, so IsPageValid does not block on them.
                grpOperatingSystem.Enabled = false;
                cmbOSPackage.Enabled = false;
                cmbSysprepPackage.Enabled = false;
                radScriptedInstall.Enabled = false;
                radWimImage.Enabled = false;
                lblInstallationType.Enabled = false;
            }

            // read the client package selection
            XmlNode clientNode = null;
            clientNode = IntegrationKitUtilities.GetXmlNode(currentTaskSequenceXml, "//step[@type='SMS_TaskSequence_SetupWindowsAndSMSAction']");
            // selectedSmsClientPackage stays empty when the sequence has no setup Windows and
            // client step.
            if (clientNode != null)
            {
                // ConfigMgr Client Package = _SMSClientPackageID value
                selectedSmsClientPackage = IntegrationKitUtilities.GetXmlNodeValue(clientNode, "//variable[@name='_SMSClientPackageID']");
            }
        }

        /// <summary>
        /// Fill the Create Task Sequence Dialog with the information the user will need to make correct selections. 
        /// </summary>
        private void FillForm()
        {
            //load the Boot Image list briefly
            FillBootImageList();
            //then validate
            ValidateBootImageList();

            // load the xml data
            configXml = this.LoadOemConfigXml(BaseRegistryKey64);
            // Loaded after the boot images and before FillConfigList, which reads configXml.
            // Either document may be null after a failed load; a null templateXml is reported only
            // when Create is clicked.
            templateXml = this.LoadTemplateXml(BaseRegistryKey64, TemplateFileName);

            //Base image lists added to the combo box first
            FillConfigList();

            //The lists are dependent on the Package Type being enumerated
            if (grpOperatingSystem.Enabled)
            {
                // Both radio buttons start unchecked, so this raises radWimImage_CheckedChanged,
                // which fills and validates the OS and config lists. FillOSList runs only through
                // that handler, so the OS list is filled only when this call changes the check
                // state.
                radWimImage.Checked = true;
                // Fills the config list again and reselects selectedOsConfigPackage by ID.
                FillSysprepList();
            }

            // apply the default text to the form items
            if (string.IsNullOrEmpty(this.SelectedTaskSequenceName))
            {
                txtTaskSequenceName.Text = Properties.Resources.Text_DefaultTaskSequenceName;
            }
            else
            {
                txtTaskSequenceName.Text = SelectedTaskSequenceName;
            }

            // default text for credentials
            txtPwd1.Text = Properties.Resources.Text_PwdDefault;
            // Prompt text that the Enter handlers remove and the validators treat as nothing
            // entered.
            txtPwd2.Text = Properties.Resources.Text_PwdVerifyDefault;
            txtUserName.Text = Properties.Resources.Text_UserAccountDefault;

            // call each list validate method - resets the errorproviders 
            // if data is pre-populated or there is a list to select from
            // if no data is present the error provider will be updated
            if (grpOperatingSystem.Enabled)
            {
                // Runs after the fills, once cboBusy is false again, so a combo still on
                // Text_Select now gets its error.
                ValidateOsList();
                ValidateSysprepList();
            }
            // With the prompt text still in place both checks set errors, so Create stays blocked
            // until real credentials are typed while the credentials group is visible.
            ValidateUserName();
            ValidatePwd();

            // set focus on task sequence name
            txtTaskSequenceName.Focus();
        }

        private void ValidateBootImageList()
        {
            if (!cboBusy && string.Compare(IntegrationKitUtilities.GetComboBoxControlValue(comboBoxBootImage), Properties.Resources.Text_Select, StringComparison.OrdinalIgnoreCase) == 0)
            {
                epBootImageList.SetError(comboBoxBootImage, "Please select an item from the list");
            }
            else
            {
                epBootImageList.SetError(comboBoxBootImage, "");
            }

        }

        /// <summary>
        /// Enumerate the boot images in ConfigMgr
        /// </summary>
        private void FillBootImageList()
        {
            // Keeps the SelectedIndexChanged events raised below from flagging the combo while it
            // is rebuilt.
            cboBusy = true;
            comboBoxBootImage.Items.Clear();
            // Index 0 is Text_Select, and comboBoxBootImage_SelectedIndexChanged relies on this
            // one-item offset.
            comboBoxBootImage.Items.Insert(0, Properties.Resources.Text_Select);

            // A null or empty result leaves only Text_Select, whose error IsPageValid then
            // reports, so Create cannot proceed without a boot image.
            bootImageList = IntegrationKitUtilities.GetAllPackagesByType(Connection, IntegrationKitUtilities.PackageType.BootImage);

            if (bootImageList != null && bootImageList.Count > 0)
            {
                foreach (IResultObject package in bootImageList)
                {
                    string pkgName = IntegrationKitUtilities.GetROStringProperty(package, "Name");
                    if (!string.IsNullOrEmpty(pkgName))
                    {
                        comboBoxBootImage.Items.Add(pkgName);
                    }
                }
            }

            comboBoxBootImage.SelectedText = "";
            // Raises SelectedIndexChanged while cboBusy is still true, so no error is set yet;
            // FillForm validates right after.
            comboBoxBootImage.SelectedIndex = 0;

            cboBusy = false;
        }

        /// <summary>
        /// Enumerate the OS Images and Scripted Installs defined in ConfigMgr
        /// </summary>
        private void FillOSList()
        {
            // Without a connection the combo is left untouched and only a message shows.
            if (this.Connection == null)
            {
                MessageBox.Show("FillOSList: Connection not set yet.");
                return;
            }

            cboBusy = true;
            cmbOSPackage.Items.Clear();

            // A WIM install lists operating system image packages; a scripted install lists
            // operating system install packages.
            if (radWimImage.Checked)
            {
                osList = IntegrationKitUtilities.GetAllPackagesByType(Connection, IntegrationKitUtilities.PackageType.OperatingSystemImage);
            }
            else
            {
                osList = IntegrationKitUtilities.GetAllPackagesByType(Connection, IntegrationKitUtilities.PackageType.OperatingSystemInstall);
            }

            // pre-pend the lists with the default items
            cmbOSPackage.Items.Insert(0, Properties.Resources.Text_Select);
            // Text_Select is inserted at 0 and Text_SelectLater appended after it, before any
            // package, which gives the two-item offset that cmbOSPackage_SelectedIndexChanged
            // subtracts. Text_SelectLater passes validation and leaves the OS markers unreplaced.
            cmbOSPackage.Items.Add(Properties.Resources.Text_SelectLater);

            // add the other items to the combo box
            if (osList != null && osList.Count > 0)
            {
                foreach (IResultObject package in osList)
                {
                    string pkgName = IntegrationKitUtilities.GetROStringProperty(package, "Name");
                    if (!string.IsNullOrEmpty(pkgName))
                    {
                        cmbOSPackage.Items.Add(pkgName);
                    }
                }
            }

            // the package id of the current selection: selecting the first item clears it
            string currentOsPackageId = selectedOsPackage;
            cmbOSPackage.SelectedText = "";
            cmbOSPackage.SelectedIndex = 0;

            // Reselects by Name through SelectedItem, which runs the index handler and restores
            // Tag and selectedOsPackage. IDs are compared with ==, so case must match, and with
            // duplicate names the first item of that name is chosen. If the ID is not in the list,
            // Text_Select stays selected.
            SelectPackageById(cmbOSPackage, osList, currentOsPackageId);

            cboBusy = false;
        }

        /// <summary>
        /// Enumerate the list of hardware configuration packages defined in ConfigMgr
        /// </summary>
        private void FillSysprepList()
        {
            // Does nothing while the combo is disabled, as after ReadCurrentTaskSequenceSettings
            // found no apply-OS step.
            if (cmbSysprepPackage.Enabled)
            {
                if (this.Connection == null)
                {
                    MessageBox.Show("FillSysprepList: Connection not set yet.");
                    return;
                }

                cboBusy = true;
                cmbSysprepPackage.Items.Clear();

                // Config packages are every package of type Regular for both installation types;
                // only lblSysprepPackage changes with the choice.
                sysprepList = IntegrationKitUtilities.GetAllPackagesByType(Connection, IntegrationKitUtilities.PackageType.Regular);

                // pre-pend the lists with the default items
                cmbSysprepPackage.Items.Insert(0, Properties.Resources.Text_Select);
                cmbSysprepPackage.Items.Add(Properties.Resources.Text_SelectLater);

                // add the other items to the combo box
                if (sysprepList != null && sysprepList.Count > 0)
                {
                    foreach (IResultObject package in sysprepList)
                    {
                        string pkgName = IntegrationKitUtilities.GetROStringProperty(package, "Name");
                        if (!string.IsNullOrEmpty(pkgName))
                        {
                            cmbSysprepPackage.Items.Add(pkgName);
                        }
                    }
                }

                // Held before SelectedIndex = 0, whose handler empties selectedOsConfigPackage.
                string currentConfigPackageId = selectedOsConfigPackage;
                cmbSysprepPackage.SelectedIndex = 0;

                // try to compare the selected config package id to the config packages we know about
                SelectPackageById(cmbSysprepPackage, sysprepList, currentConfigPackageId);

                cboBusy = false;
            }
        }

        /// <summary>
        /// Reads the hardware configuration items stored in the OEM Configuration .XML file
        /// </summary>
        private void FillConfigList()
        {
            XmlNodeList items = IntegrationKitUtilities.GetXmlNodeList(configXml, "//HardwareConfigItems/HardwareConfigItem");
            if (items != null)
            {
                ValidateConfigList();
            }
            else
            {
                MessageBox.Show("Error loading hardware config items from the configuration XML file");
                return;
            }
        }

        /// <summary>
        /// Load the selected Reboot Task Sequence Template 
        /// </summary>
        /// <param name="baseRegKey">If not null, will use the laoded task sequence template and the values of baseRegKey to load the task sequence template file.</param>
        /// <param name="templateFileName">If not null, will attempt to load this file to use as the template</param>
        /// <returns></returns>
        private XmlDocument LoadTemplateXml(string baseRegKey, string templateFileName)
        {
            string installDir = string.Empty;

            // An explicit file name is loaded as given, with no registry lookup.
            if (string.IsNullOrEmpty(templateFileName))
            {
                // With no key and no file name the result is null, which btnCreate reports.
                if (string.IsNullOrEmpty(BaseRegistryKey64))
                {
                    return null;
                }

                templateFileName = IntegrationKitUtilities.GetSafeRegistryStringValue("HKEY_LOCAL_MACHINE", BaseRegistryKey64,
                                                                                      Properties.Resources.
                                                                                          Registry_RebootTaskSequenceFullTemplate);

                // A registry value that is not an existing file is tried relative to the
                // installation directory; if that does not exist either, the value is used
                // unchanged.
                if (!File.Exists(templateFileName))
                {
                    // attempt to load it relative to our installation directory

                    installDir = IntegrationKitUtilities.GetSafeRegistryStringValue("HKEY_LOCAL_MACHINE", BaseRegistryKey64,
                                                                                   Properties.Resources.
                                                                                       Registry_InstallationDirectory);

                    // Example: 'C:\Kit' and 'ts.xml' join to 'C:\Kit\ts.xml'. A directory that
                    // already ends in a backslash is left alone.
                    if (!installDir.EndsWith(@"\"))
                    {
                        installDir = installDir + @"\";
                    }

                    if (File.Exists(installDir + templateFileName))
                    {
                        templateFileName = installDir + templateFileName;
                    }
                }
            }

            // open the template xml
            XmlDocument templateXml = new XmlDocument();

            // no resolver, so external resources referenced by the document are not loaded
            templateXml.XmlResolver = null;

            // Only malformed XML becomes a null result with a message. Any other exception, such
            // as a missing file, propagates to the caller.
            try
            {
                templateXml.Load(templateFileName);
            }
            catch (XmlException xmlException)
            {
                MessageBox.Show("Exception occurred trying to load the task sequence template XML File" + xmlException.InnerException);

                return null;
            }

            return templateXml;
        }

        /// <summary>
        /// Load the XML that is the Configuration File for the CustomReboot KIT. 
        /// </summary>
        /// <param name="baseRegKey">if not null, will open the configuration file based on the stored registry key in baseRegkey.</param>
        /// <returns></returns>
        private XmlDocument LoadOemConfigXml(string baseRegKey)
        {
            // Every failure shows a message and returns null. The outer catch does the same for
            // any exception the checks do not handle, so callers only ever get a document or null.
            try
            {
                // Both values are read first. The installation directory is required even when the
                // configuration value is a full path, because it is checked before the file.
                string configXmlFileName = IntegrationKitUtilities.GetSafeRegistryStringValue("HKEY_LOCAL_MACHINE", baseRegKey,
                    Properties.Resources.Registry_XMLConfigurationFile);

                // load the installation directory value
                string installationDirectory = IntegrationKitUtilities.GetSafeRegistryStringValue("HKEY_LOCAL_MACHINE", baseRegKey,
                    Properties.Resources.Registry_InstallationDirectory);

                // check the directory value
                if (string.IsNullOrEmpty(installationDirectory))
                {
                    // doesn't exist, show an error 
                    MessageBox.Show(string.Format("LoadOemConfigXml: " + Properties.Resources.LoadXmlDocument_InstallDirKeyNotFound,
                        baseRegKey + @"\" + Properties.Resources.Registry_InstallationDirectory, installationDirectory));

                    return null;
                }

                // make sure the key directory key value was properly read
                if (string.IsNullOrEmpty(configXmlFileName))
                {
                    // get the XML config file name from the registry
                    MessageBox.Show(string.Format("LoadOemConfigXml: " + Properties.Resources.LoadXmlDocument_ConfigXmlKeyNotFound,
                        baseRegKey + @"\" + Properties.Resources.Registry_XMLConfigurationFile));

                    return null;
                }

                // does the install directory value key exist on disk?
                if (!Directory.Exists(installationDirectory))
                {
                    // doesn't exist, show an error
                    MessageBox.Show(string.Format("LoadOemConfigXml: " + Properties.Resources.LoadXmlDocument_InstallDirNotFound,
                        baseRegKey + @"\" + Properties.Resources.Registry_InstallationDirectory, installationDirectory));

                    return null;
                }

                // does the XML config file exist on disk?
                if (!File.Exists(configXmlFileName))
                {
                    // Only a bare file name is joined to the installation directory; a value
                    // containing a backslash is treated as a path and must exist as given.
                    // Example: 'oem.xml' with 'C:\Kit' becomes 'C:\Kit\oem.xml'.
                    if (!configXmlFileName.Contains(@"\"))
                    {
                        if (!installationDirectory.EndsWith(@"\"))
                        {
                            installationDirectory += @"\";
                        }
                        configXmlFileName = installationDirectory + configXmlFileName;
                    }

                    if (!File.Exists(configXmlFileName))
                    {
                        // doesn't exist, show an error
                        MessageBox.Show(string.Format("LoadOemConfigXml: " + Properties.Resources.LoadXmlDocument_ConfigXmlNotFound,
                                                      baseRegKey + @"\" + Properties.Resources.Registry_XMLConfigurationFile,
                                                      baseRegKey + @"\" + Properties.Resources.Registry_InstallationDirectory,
                                                      installationDirectory));

                        return null;
                    }
                }

                // at this point we know that the installation files exist on disk so let's carry-on!

                XmlDocument oemXml = new XmlDocument();

                // no resolver, so external resources referenced by the document are not loaded
                oemXml.XmlResolver = null;

                // Malformed XML returns null here without reaching the outer catch.
                try
                {
                    oemXml.Load(configXmlFileName);
                }
                catch (XmlException xmlException)
                {
                    MessageBox.Show(string.Format("XML Exception occurred loading configuration XML file",
                        xmlException.TargetSite,
                        xmlException.LineNumber,
                        xmlException.LinePosition,
                        xmlException.SourceUri,
                        xmlException.Data,
                        xmlException.InnerException,
                        xmlException.GetType().Name,
                        xmlException.GetType().FullName,
                        xmlException.GetType().Attributes,
                        xmlException.GetType().DeclaringMethod));
                    return null;

                }


                // return the object back
                return oemXml;
            }
            catch (Exception ex)
            {
                MessageBox.Show("LoadOemConfigXml: Exception occurred: " + ex.Message + "\n" + ex.StackTrace);
                return null;
            }

        }

        /// <summary>
        /// Setup the custom design of the ErrorProviders for NetworkAccount and BootImage
        /// </summary>
        protected virtual void SetupErrorProvider()
        {
            // Must run after InitializeComponent and before any validator, since the validators
            // call SetError on these providers. One provider per control lets IsPageValid read
            // each error separately. Virtual, so a derived dialog can change the setup.
            try
            {
                epOsList = new ErrorProvider();
                epOsList.SetIconAlignment(cmbOSPackage, ErrorIconAlignment.MiddleRight);
                epOsList.SetIconPadding(cmbOSPackage, 2);
                epOsList.BlinkStyle = ErrorBlinkStyle.NeverBlink;

                epPwd1 = new ErrorProvider();
                epPwd1.SetIconAlignment(txtPwd1, ErrorIconAlignment.MiddleRight);
                epPwd1.SetIconPadding(txtPwd1, 2);
                epPwd1.BlinkStyle = ErrorBlinkStyle.NeverBlink;

                epPwd2 = new ErrorProvider();
                epPwd2.SetIconAlignment(txtPwd2, ErrorIconAlignment.MiddleRight);
                epPwd2.SetIconPadding(txtPwd2, 2);
                epPwd2.BlinkStyle = ErrorBlinkStyle.NeverBlink;

                epSysprep = new ErrorProvider();
                epSysprep.SetIconAlignment(cmbSysprepPackage, ErrorIconAlignment.MiddleRight);
                epSysprep.SetIconPadding(cmbSysprepPackage, 2);
                epSysprep.BlinkStyle = ErrorBlinkStyle.NeverBlink;

                epUserAccount = new ErrorProvider();
                epUserAccount.SetIconAlignment(txtUserName, ErrorIconAlignment.MiddleRight);
                epUserAccount.SetIconPadding(txtUserName, 2);
                epUserAccount.BlinkStyle = ErrorBlinkStyle.NeverBlink;

                // The config and boot image providers keep the default icon placement.
                epConfigList = new ErrorProvider();
                epConfigList.BlinkStyle = ErrorBlinkStyle.NeverBlink;

                epBootImageList = new ErrorProvider();
                epBootImageList.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception occurred while setting up error providers.\n" + ex.InnerException);
            }
        }

        /// <summary>
        /// Update the Set Site Server Address step of the template with the name of the site server we are connected to.
        /// </summary>
        /// <param name="template">The template XML document to update</param>
        /// <param name="oemConfigXml">The configuration file document that contains the other parameters</param>
        /// <returns>The updated TaskSequence</returns>
        XmlDocument ModifyStepForRemoteMP(XmlDocument template, XmlDocument oemConfigXml)
        {
            try
            {
                // build the fully qualified name of the host we are logged on to
                IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
                string domainName = properties.DomainName;

                string hostName = Dns.GetHostName();

                if (ProcessRunner.VerifyHostName(hostName) && !hostName.Contains(domainName))
                {
                    hostName += "." + domainName;
                }

                object siteServerName;
                // The site server name is taken from the connection's ServerName value.
                Connection.NamedValueDictionary.TryGetValue("ServerName", out siteServerName);
                string siteServer = siteServerName.ToString();

                if (template == null)
                {
                    throw new ArgumentNullException("templateXml");
                }

                // write in the site server name for where our ConfigMgr client will be installed
                XmlNode step = IntegrationKitUtilities.GetXmlNode(template, "//step[@name='Set Site Server Address']");

                // Only a step with exactly two child nodes is changed: the last child of its last
                // child gets the server name, and each 'VAR0001' in the action text is replaced.
                // Example: action text 'x=VAR0001' with server 'SITE01' becomes 'x=SITE01'.
                if (step != null && step.ChildNodes.Count == 2)
                {
                    string jscript = IntegrationKitUtilities.GetXmlNodeValue(step, "action");
                    step.LastChild.LastChild.InnerText = siteServer;
                    jscript = jscript.Replace("VAR0001", siteServer);

                    XmlNode actionNode = step.SelectSingleNode("action");
                    actionNode.InnerText = jscript;
                }

            }
            catch (XmlException)
            {
                // On an XML or socket failure the template is returned as it stands, so creation
                // continues.
                return template;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return template;
            }

            // return template xml
            return template;
        }

        /// <summary>
        /// If the OEM does not have all the HW Config steps set in this template, remove them here.
        /// Also, keep the same installation type as the original Task Sequence.
        /// </summary>
        /// <param name="template">The reboot task sequence we've loaded from the registry.</param>
        /// <param name="oemConfigXml">The OEM Configuration XML file we've loaded from disk.</param>
        /// <param name="checkedOemItems">Item check state is based on selection as to whether or not to remove the steps</param>
        /// <param name="scriptedInstall"></param>
        /// <returns>Updated template xml.</returns>
        private XmlDocument RemoveUnusedStepsFromTemplate(XmlDocument template, XmlDocument oemConfigXml, CheckedListBox.CheckedItemCollection checkedOemItems, bool scriptedInstall)
        {

            // btnCreate passes null for checkedOemItems, so on that path only the apply-OS removal
            // below changes the template.
            if (template == null)
            {
                throw new ArgumentNullException("templateXml");
            }
            if (oemConfigXml == null)
            {
                throw new ArgumentNullException("oemConfigXml");
            }

            XmlNodeList configItems = IntegrationKitUtilities.GetXmlNodeList(template, "//step[@type='" + DeploymentWmiClassName + "']");

            if (configItems != null)
            {
                XmlNode item = null;
                for (int i = 0; i < configItems.Count; i++)
                {
                    bool found = false;
                    item = configItems[i];
                    string itemAttribute = IntegrationKitUtilities.GetXmlAttribute(item, "name");

                    // read through the items XML in the OEM configuration file
                    XmlNodeList checklistItems = IntegrationKitUtilities.GetXmlNodeList(oemConfigXml, "//HardwareConfigItem");

                    // Without HardwareConfigItem nodes in the configuration, no step is removed.
                    if (checklistItems == null)
                    {
                        break;
                    }

                    string displayName = string.Empty;
                    string itemName;
                    foreach (XmlNode config in checklistItems)
                    {
                        itemName = IntegrationKitUtilities.GetXmlNodeValue(config, ".//ActionName");

                        // A step matches the first OEM item whose ActionName occurs anywhere in
                        // its name, ignoring case; for example 'RAID' matches 'Configure RAID
                        // Controller'. An empty ActionName matches every step, since IndexOf of an
                        // empty string returns 0.
                        if (itemAttribute.IndexOf(itemName, 0, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            displayName = IntegrationKitUtilities.GetXmlNodeValue(config, ".//DisplayName");
                            break;
                        }
                    }

                    // without a selection of items (null) every step stays
                    if (!string.IsNullOrEmpty(displayName) && checkedOemItems != null)
                    {
                        // A step is kept when its DisplayName equals the text of a checked item,
                        // ignoring case. A step with no matching OEM item, or with an empty
                        // DisplayName, always stays.
                        foreach (object checkedItem in checkedOemItems)
                        {
                            if (string.Compare(checkedItem.ToString(), displayName, StringComparison.OrdinalIgnoreCase) == 0)
                            {

                                found = true;
                            }
                        }
                        if (!found)
                        {
                            XmlNode parent = item.ParentNode;
                            if (parent != null)
                            {
                                parent.RemoveChild(item);
                            }
                        }
                    }
                }
            }

            // remove the apply operating system step that does not belong to the chosen installation type
            XmlNode applyOsImageStep = null;

            // based on the install type, search for the apply OS node
            if (scriptedInstall)
            {
                // A scripted install removes the step named 'Apply Operating System Image' and a
                // WIM install removes 'Apply Operating System', leaving the one that suits the
                // chosen type.
                applyOsImageStep = IntegrationKitUtilities.GetXmlNode(template,
                        "//step[@type='SMS_TaskSequence_ApplyOperatingSystemAction'][@name='Apply Operating System Image']");
            }
            else
            {
                applyOsImageStep = IntegrationKitUtilities.GetXmlNode(template,
                        "//step[@type='SMS_TaskSequence_ApplyOperatingSystemAction'][@name='Apply Operating System']");
            }
            // remove it if we found it
            if (applyOsImageStep != null)
            {
                applyOsImageStep.ParentNode.RemoveChild(applyOsImageStep);
            }

            return template;
        }

        /// <summary>
        /// We selected certain packages from lists, but there are packages in the template as dummy values. Correct them here. 
        /// </summary>
        /// <param name="template"></param>
        /// <returns></returns>
        private XmlDocument ReplaceSelectionPackageIds(XmlDocument template)
        {
            if (template == null)
            {
                throw new ArgumentNullException("templateXml");
            }

            // Each ID is empty when its combo holds no package in Tag, as after Text_SelectLater;
            // the matching markers then remain in the template.
            string selOsPackageId = GetSelectedPackageId(cmbOSPackage);
            string selOsConfigPackageId = GetSelectedPackageId(cmbSysprepPackage);
            string selBootImageId = GetSelectedPackageId(comboBoxBootImage);
            // The markers are replaced in the serialized text, so every occurrence is swapped,
            // whether in an attribute, a variable value or script text. A marker must therefore
            // not appear anywhere it should stay. Example: with OS package 'ABC00012' chosen, both
            // OS markers become 'ABC00012'.
            string tempTemplateString = template.OuterXml;
            // check and replace OS package package
            if (!string.IsNullOrEmpty(selOsPackageId))
            {
                tempTemplateString = tempTemplateString.Replace(DUMMY_OS_INSTALL_PACKAGE_ID, selOsPackageId);
                tempTemplateString = tempTemplateString.Replace(DUMMY_OS_IMAGE_PACKAGE_ID, selOsPackageId);
            }

            // check and replace OS Config Package
            if (!string.IsNullOrEmpty(selOsConfigPackageId))
            {
                tempTemplateString = tempTemplateString.Replace(DUMMY_UNATTEND_PACKAGE_ID, selOsConfigPackageId);
                tempTemplateString = tempTemplateString.Replace(DUMMY_SYSPREP_PACKAGE_ID, selOsConfigPackageId);
            }

            //Check and replace boot image
            if (!string.IsNullOrEmpty(selBootImageId))
            {
                tempTemplateString = tempTemplateString.Replace(DUMMY_X86_BOOT_IMAGE_ID, selBootImageId);
            }

            if (!string.IsNullOrEmpty(tempTemplateString))
            {
                // Reloading into the same XmlDocument, rather than returning a new one, means
                // every holder of this object sees the replaced content.
                template.RemoveAll();
                template.LoadXml(tempTemplateString);
            }

            return template;
        }

        /// <summary>
        /// From the passed template - use WQL to create a new Task Sequence using it's XML document content
        /// </summary>
        /// <param name="template">The template that will be used to create the new task sequence</param>
        /// <returns>The Task Sequence object that results</returns>
        IResultObject CreateTaskSequenceFromUpdatedTemplate(XmlDocument template)
        {
            // Read when the package is built, so the boot image chosen last is used.
            selectedBootImage = GetSelectedPackageId(comboBoxBootImage);

            // use the new template to create the new Task Sequence resource
            IResultObject taskSequence = IntegrationKitUtilities.CreateTaskSequenceFromXml(
                Connection,
                template);

            // Each failure shows its own message and returns null. btnCreate then adds a general
            // message and keeps the dialog open.
            if (taskSequence == null)
            {
                MessageBox.Show("CreateTaskSequenceTemplate: Unable to create an instance of SMS_TaskSequence.");
                return null;
            }

            // set the username and password in the run command lines - don't change the package reference info
            taskSequence = CustomRebootUtils.UpdateUserNameAndPwdInRebootTask(
                taskSequence,
                this.RebootWmiClassName,
                txtUserName.Text,
                txtPwd1.Text);

            if (taskSequence == null)
            {
                MessageBox.Show("CreateTaskSequenceTemplate: Unable to update the username and password in the task sequence actions");
                return null;
            }

            // create the task sequence package
            IResultObject taskSequencePackage = IntegrationKitUtilities.CreateTaskSequencePackage(Connection);

            if (taskSequencePackage == null)
            {
                MessageBox.Show("CreateTaskSequenceTemplate: Unable to create an instance of SMS_TaskSequencePackage.");
                return null;
            }


            if (string.IsNullOrEmpty(txtTaskSequenceName.Text))
            {
                // we aren't appending the PackageId, thus no need to adjust for 
                // truncated name + PackageId = 50 character limit.

                taskSequencePackage["Name"].StringValue = Properties.Resources.Text_DefaultTaskSequenceName;
                // set the text box back to the property in case they want to try again
                txtTaskSequenceName.Text = Properties.Resources.Text_DefaultTaskSequenceName;
            }
            else
            {
                taskSequencePackage["Name"].StringValue = txtTaskSequenceName.Text;
            }

            // add the resource object pointer to the task sequence package
            taskSequencePackage = IntegrationKitUtilities.AddTaskSequenceToPackage(Connection, taskSequencePackage, taskSequence);

            if (taskSequencePackage == null)
            {
                MessageBox.Show("CreateTaskSequenceTemplate: Unable to add the task sequence to the Task Sequence Package.");
                return null;
            }

            // check the task sequence name for uniqueness - if it is not unique, append the package ID 
            // to the end of the task sequence
            IResultObject existingPackage = IntegrationKitUtilities.GetPackageByName(Connection, taskSequencePackage["Name"].StringValue, IntegrationKitUtilities.PackageType.TaskSequence, null);

            // A name already in use gets ' - ' and the new package ID appended. Example: a
            // 45-character name is cut to 39 characters, and 39 + 3 + 8 characters of ID gives 50.
            if (existingPackage != null)
            {
                // The suffix is built from the text box, which holds the default name if it was
                // left empty.
                string baseName = txtTaskSequenceName.Text;

                // truncate the name before concat'ing the unique package identifier so name will
                // not exceed max length of the Task Sequence name

                if (baseName.Length > 39)
                {
                    baseName = baseName.Remove(39);
                }
                taskSequencePackage["Name"].StringValue = baseName + " - " + IntegrationKitUtilities.GetROStringProperty(taskSequencePackage, "PackageID");
            }

            // set the task sequence package boot image id
            taskSequencePackage["BootImageID"].StringValue = selectedBootImage;

            // set the task sequence package duration to (360) minutes for a six-hour deployment - this can be changed later if necessary - defaults to (0) for "infinite"
            taskSequencePackage["Duration"].IntegerValue = 360;

            // clear the Description and Category properties
            taskSequencePackage["Description"].StringValue = "";
            taskSequencePackage["Category"].StringValue = "";

            // make changes persist, refresh the package
            taskSequencePackage.Put();

            if (taskSequencePackage == null)
            {
                return null;
            }
            return taskSequencePackage;
        }

        /// <summary>
        /// Read the Package unique ID from the package object stored in the combo box's Tag
        /// </summary>
        /// <param name="combo"></param>
        /// <returns></returns>
        private string GetSelectedPackageId(ComboBox combo)
        {
            // Empty, never null, when the combo has no Tag. The cast throws InvalidCastException
            // if Tag holds anything but an IResultObject; only the SelectedIndexChanged handlers
            // set it here.
            string packageId = string.Empty;

            if (combo.Tag != null)
            {
                IResultObject packageObject = (IResultObject)combo.Tag;

                if (packageObject != null)
                {
                    packageId = IntegrationKitUtilities.GetROStringProperty(packageObject, "PackageID");
                }
            }

            return packageId;
        }

        /// <summary>
        /// Select the name of the package with the given unique ID in the combo box, if the list holds it
        /// </summary>
        private static void SelectPackageById(ComboBox combo, List<IResultObject> packages, string packageId)
        {
            // packages must not be null, because calling Find on a null list throws
            // NullReferenceException. An empty packageId selects only a package whose PackageID
            // also reads as empty.
            IResultObject package = packages.Find(item => IntegrationKitUtilities.GetROStringProperty(item, "PackageID") == packageId);
            if (package != null)
            {
                combo.SelectedItem = IntegrationKitUtilities.GetROStringProperty(package, "Name");
            }
        }

        /// <summary>
        /// This method spawns a FileVierewerDialog to display a selected type of input - text or HTML - with a title
        /// and input text to display to the user.
        /// </summary>
        /// <param name="type">The type of FileViewer to open - "html" or "text"</param>
        /// <param name="title">The dialog caption title</param>
        /// <param name="content">The text to display</param>
        protected void ShowFileViewerDialog(string type, string title, string content)
        {
            FileViewer fv = new FileViewer();

            fv.Height = 200;
            fv.Width = 200;

            fv.Text = title;

            // type must not be null. Any value other than 'text', in any case, is shown as HTML.
            if (type.ToLower() == "text")
            {
                fv.EditText = content;
            }
            else
            {
                fv.EditHTML = content;
            }

            fv.ShowDialog();
        }

        #region textbox and combobox validation methods

        //Network Access Account

        private void txtUserName_Enter(object sender, EventArgs e)
        {
            // The prompt is cleared on entry. This comparison ignores case in the current culture,
            // as ValidateUserName does, while the password prompts compare ordinally.
            if (string.Compare(txtUserName.Text, Properties.Resources.Text_UserAccountDefault,StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                txtUserName.Text = string.Empty;
            }
        }

        private void txtUserName_TextChanged(object sender, EventArgs e)
        {
            ValidateUserName();
        }

        private void txtUserName_Leave(object sender, EventArgs e)
        {
            // An empty box gets the prompt back, which ValidateUserName reports as missing, and
            // the confirm box is disabled.
            if (string.IsNullOrEmpty(txtUserName.Text))
            {
                txtUserName.Text = Properties.Resources.Text_UserAccountDefault;
                txtPwd2.Enabled = false;
            }

            ValidateUserName();
        }

        private void txtPwd1_TextChanged(object sender, EventArgs e)
        {
            // Any change re-enables the confirm box, including the prompt being restored on Leave.
            txtPwd2.Enabled = true;
            ValidatePwd();
        }

        private void txtPwd2_TextChanged(object sender, EventArgs e)
        {
            ValidatePwd();
        }

        private void txtPwd1_Enter(object sender, EventArgs e)
        {
            if (string.Compare(txtPwd1.Text, Properties.Resources.Text_PwdDefault,StringComparison.OrdinalIgnoreCase) == 0)
            {
                txtPwd1.Text = string.Empty;
                // Masking starts only once the prompt is gone, so the prompt itself stays
                // readable.
                txtPwd1.UseSystemPasswordChar = true;
            }
        }

        private void txtPwd1_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtPwd1.Text))
            {
                // An empty first password resets both boxes to their prompts, unmasked.
                txtPwd1.Text = Properties.Resources.Text_PwdDefault;
                txtPwd2.Text = Properties.Resources.Text_PwdVerifyDefault;

                txtPwd1.UseSystemPasswordChar = false;
                txtPwd2.UseSystemPasswordChar = false;
                txtPwd2.Enabled = true;
            }

            ValidateUserName();
        }

        private void txtPwd2_Enter(object sender, EventArgs e)
        {
            if (string.Compare(txtPwd2.Text, Properties.Resources.Text_PwdVerifyDefault,StringComparison.OrdinalIgnoreCase) == 0)
            {
                txtPwd2.Text = string.Empty;
                txtPwd2.UseSystemPasswordChar = true;
            }

            ValidatePwd();
        }

        private void txtPwd2_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtPwd2.Text))
            {
                txtPwd2.Text = Properties.Resources.Text_PwdVerifyDefault;
                txtPwd2.UseSystemPasswordChar = false;
            }

            // The confirm box stays disabled while the first password still shows its prompt.
            if (string.Compare(txtPwd1.Text, Properties.Resources.Text_PwdDefault,StringComparison.OrdinalIgnoreCase) == 0)
            {
                txtPwd2.Enabled = false;
            }

            ValidatePwd();
        }

        // Select Configuration Items

        private void clbServerConfigItems_Leave(object sender, EventArgs e)
        {
            ValidateConfigList();
        }

        /// <summary>
        /// Runs on both checking and unchecking, so it also runs when the scripted option is
        /// chosen. FillOSList reads radWimImage.Checked, so the OS list follows the current choice
        /// either way.
        /// </summary>
        private void radWimImage_CheckedChanged(object sender, EventArgs e)
        {
            //empty and populate the check boxes
            FillOSList();
            FillSysprepList();

            //validate both boxes
            ValidateOsList();
            ValidateSysprepList();

            //change up the UI
            lblSysprepPackage.Text = Properties.Resources.CTSD_SysprepInfText;
        }

        private void radScriptedInstall_CheckedChanged(object sender, EventArgs e)
        {
            //empty and populate the check boxes
            FillOSList();
            FillSysprepList();

            //validate both boxes
            ValidateOsList();
            ValidateSysprepList();

            //change up the UI
            lblSysprepPackage.Text = Properties.Resources.CTSD_UnattendXmlText;
        }

        /// <summary>
        /// Only Text_Select comes before the packages here, so index i maps to bootImageList[i -
        /// 1], and index 0 stores nothing in Tag. The same non-empty Name condition as the other
        /// combos applies to this mapping.
        /// </summary>
        private void comboBoxBootImage_SelectedIndexChanged(object sender, EventArgs e)
        {

            // adjust the selecteditemindex to parse the correct array element
            int selectedItemIndex = comboBoxBootImage.SelectedIndex - 1;

            // make sure we didn't select something without a package id
            if (selectedItemIndex > -1 && selectedItemIndex < bootImageList.Count)
            {

                // store the result object in the combo box's tag field
                comboBoxBootImage.Tag = bootImageList[selectedItemIndex];
            }

            ValidateBootImageList();
        }

        /// <summary>
        /// The combo starts with Text_Select and Text_SelectLater, so combo index i maps to
        /// osList[i - 2]; for example index 3 is osList[1]. The mapping holds only while every
        /// package has a non-empty Name, because nameless packages get no item. Either fixed item
        /// clears Tag and selectedOsPackage. This handler also runs during a fill, which keeps
        /// selectedOsPackage in step with the combo.
        /// </summary>
        private void cmbOSPackage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // adjust the selecteditemindex to parse the correct array element
            int selectedItemIndex = cmbOSPackage.SelectedIndex - 2;

            // make sure we didn't select something without a package id
            if (selectedItemIndex > -1 && selectedItemIndex < osList.Count)
            {

                // store the result object in the combo box's tag field
                cmbOSPackage.Tag = osList[selectedItemIndex];
                selectedOsPackage = GetSelectedPackageId(cmbOSPackage);
            }
            else
            {
                cmbOSPackage.Tag = null;
                selectedOsPackage = string.Empty;
            }


            ValidateOsList();
        }

        /// <summary>
        /// Same layout as the OS combo: index i maps to sysprepList[i - 2], and Text_Select or
        /// Text_SelectLater clears Tag and selectedOsConfigPackage. The two-item offset must match
        /// the items FillSysprepList inserts.
        /// </summary>
        private void cmbSysprepPackage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // adjust the selecteditemindex to parse the correct array element
            int selectedItemIndex = cmbSysprepPackage.SelectedIndex - 2;

            // make sure we didn't select something without a package id
            if (selectedItemIndex > -1 && selectedItemIndex < sysprepList.Count)
            {

                // store the result object in the combo box's tag field
                cmbSysprepPackage.Tag = sysprepList[selectedItemIndex];
                selectedOsConfigPackage = GetSelectedPackageId(cmbSysprepPackage);
            }
            else
            {
                cmbSysprepPackage.Tag = null;
                selectedOsConfigPackage = string.Empty;
            }

            ValidateSysprepList();
        }

        #endregion

        /// <summary>
        ///  Create the new TaskSequence and save it to the database; open the XMLViewer to prompt the user to open the File Explorer to view the newly created Reboot TaskSequence.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCreate_Click(object sender, EventArgs e)
        {
            // Reads only the errors currently set, so a field that was never validated counts as
            // valid.
            if (IsPageValid())
            {
                IResultObject rebootTaskSequence = null;

                if (this.Connection == null)
                {
                    MessageBox.Show("CreateTaskSequenceTemplate: Connection to SCCM server not set yet.");
                    return;
                }

                // torritixLCChkBox starts checked, so by default the template FillForm loaded is
                // replaced by the one from AddTorritixLCTemplate. Each later step works on the
                // document the previous one returned.
                try
                {

                    // check to see if we are attempting to create a Torritix Local Config Task Sequence
                    if (torritixLCChkBox.Checked == true)
                    {
                        // yes, go ahead and load the full template with the LC steps
                        templateXml = AddTorritixLCTemplate();
                    }

                    // Nothing has been created yet, so returning here keeps the dialog open.
                    if (templateXml == null)
                    {
                        MessageBox.Show("An error occurred in CreateTaskSequenceTemplate(): TemplateXml was null.");
                        return;
                    }

                    // write the site server name into the template
                    templateXml = ModifyStepForRemoteMP(templateXml, configXml);

                    // remove the steps that are not checked from the template
                    templateXml = RemoveUnusedStepsFromTemplate(templateXml, configXml, null, radScriptedInstall.Checked);
                    // replace the operating system and hardware config package ids if we selected them
                    templateXml = ReplaceSelectionPackageIds(templateXml);

                    // A null result stops creation before the task sequence is built.
                    templateXml = CustomRebootUtils.FixPackageReferencesInTaskSequence(Connection, templateXml, configXml);

                    if (templateXml == null)
                    {
                        MessageBox.Show("An error occurred in CreateTaskSequenceTemplate(): TemplateXml was null after fixing package references.");
                        return;
                    }

                    if (taskSequenceXml == null)
                    {
                        MessageBox.Show("An error occurred in CreateTaskSequenceTemplate(): Property TaskSequenceXml was null.");
                        return;
                    }

                    // if we are not merging with an existing sequence, replace the value of template with what we stored in
                    // our class member variable
                    // otherwise
                    // slam the task sequence and template (Reboot) together
                    if (this.isMergeAction)
                    {
                        // In merge mode the template is merged into the sequence the dialog was
                        // opened with; otherwise the processed template alone becomes the new
                        // sequence.
                        NewTaskSequenceXml = CustomRebootUtils.MergeTaskSequencesForCustomReboot(taskSequenceXml, templateXml);

                        if (NewTaskSequenceXml == null)
                        {
                            MessageBox.Show("An error occurred in CreateTaskSequenceTemplate(): NewTaskSequenceXml was null after MergeTaskSequencesForCustomReboot().");
                            return;
                        }
                    }
                    else
                    {
                        NewTaskSequenceXml = templateXml;
                    }

                    // create the task sequence package
                    rebootTaskSequence = this.CreateTaskSequenceFromUpdatedTemplate(NewTaskSequenceXml);

                    if (rebootTaskSequence == null)
                    {
                        MessageBox.Show("CreateTaskSequenceTemplate: Could not create task sequence package!");
                        return;
                    }
                }
                catch (SmsException smsex)
                {
                    // Only SmsException is caught here. The dialog stays open, so the user can
                    // correct the input and retry.
                    MessageBox.Show(Properties.Resources.CTS_Exception_CreatingTaskSequence + "\n" + smsex.Message + smsex.InnerException + smsex.Details);
                    return;
                }

                string taskSequenceName = string.Empty;
                // Exceptions after the package exists are caught and ignored, so the dialog still
                // closes with OK.
                try
                {

                    if (rebootTaskSequence != null)
                    {
                        // pop up a dialog showing the name of the new task sequence
                        taskSequenceName = IntegrationKitUtilities.GetROStringProperty(rebootTaskSequence, "Name");
                        string resultText = Properties.Resources.CTSD_FinishDialogHtmlTop + taskSequenceName + Properties.Resources.CTSD_FinishDialogHtmlBottom;

                        FileViewer fv = new FileViewer();
                        fv.Height = 100;
                        fv.Width = 200;

                        fv.Text = Properties.Resources.CTSD_FinishDialogTitle;
                        fv.EditHTML = resultText;

                        fv.ShowDialog();

                        // see if we need to and can create a Console Folder Item
                        if (consoleFolderId > 0)
                        {
                            // get the package id for the console folder item
                            string packageId = IntegrationKitUtilities.GetROStringProperty(rebootTaskSequence, "PackageID");

                            // wipe out rebootTaskSequence
                            rebootTaskSequence = IntegrationKitUtilities.CreateConsoleFolderItem(this.Connection, packageId, IntegrationKitUtilities.ContainerItemType.TaskSequence, consoleFolderId);

                            // rebootTaskSequence now holds the folder item. Null means it could
                            // not be created, and the package stays at the root.
                            if (rebootTaskSequence != null)
                            {
                                IResultObject refreshSequenceFolder = IntegrationKitUtilities.GetFolderById(this.Connection, ConsoleFolderId);
                                AddRefreshResultObject(refreshSequenceFolder, PropertyDataUpdateAction.Save);
                            }
                            else
                            {
                                MessageBox.Show("Unable to place the task sequence package in the current sub-folder. It will be created in the root Task Sequences node.");
                                AddRefreshResultObject(null, PropertyDataUpdateAction.Save);
                            }
                        }
                        else
                        {
                            AddRefreshResultObject(null, PropertyDataUpdateAction.Save);
                        }

                    }

                    // update the admin console if we created a new TS
                    InvokeUpdateDelegate();

                }
                catch (Exception)
                {
                }

                this.DialogResult = DialogResult.OK;
                this.Close();

            }
            else
            {
                MessageBox.Show(Properties.Resources.Error_FixPageErrors, Properties.Resources.Text_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
        }

        /// <summary>
        /// Update the templateXml with the Torritix LC based steps
        /// </summary>
        /// <returns></returns>
        XmlDocument AddTorritixLCTemplate()
        {

            // Resolves the file as LoadTemplateXml does: the registry value as a full path, else
            // relative to the installation directory, else unchanged. An empty or missing value
            // reaches LoadTemplateXml as an empty name, which then falls back to the default
            // template under BaseRegistryKey64.
            string templateFileName = string.Empty;
            string installDir = string.Empty;

            XmlDocument templateXml = new XmlDocument();

            // load the template file name from the registry value "RebootTaskSequenceFullTemplateWithLCSteps"
            templateFileName = IntegrationKitUtilities.GetSafeRegistryStringValue("HKEY_LOCAL_MACHINE", BaseRegistryKey64,
                                                                          Properties.Resources.Registry_RebootTaskSequenceFullTemplateWithLCSteps);

            // check the value we loaded from the OEM registry - should contain a full file path
            if (!File.Exists(templateFileName))
            {
                // attempt to load it relative to our installation directory

                installDir = IntegrationKitUtilities.GetSafeRegistryStringValue("HKEY_LOCAL_MACHINE", BaseRegistryKey64,
                                                                               Properties.Resources.
                                                                                   Registry_InstallationDirectory);

                // fix it if installDir doesn't end with the correct path character
                if (!installDir.EndsWith(@"\"))
                {
                    installDir = installDir + @"\";
                }

                // use the file relative to the installation directory if it exists there
                if (File.Exists(installDir + templateFileName))
                {
                    templateFileName = installDir + templateFileName;
                }
            }

            // load the template xml

            templateXml = LoadTemplateXml("HKEY_LOCAL_MACHINE", templateFileName);

            // pass out the xml
            return templateXml;
        }

        /// <summary>
        /// Quit out of the dialog than cancel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // close the dialog and don't save anything
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Open the helpfile for this dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnHelp_Click(object sender, EventArgs e)
        {

            string helpTitle = Properties.Resources.CTSD_HelpTitle;
            string helpText = Properties.Resources.CTSD_HelpText;

            ShowFileViewerDialog("html", helpTitle, helpText);
        }

        /// <summary>
        /// Validate the check state of the various text boxes and check boxes to determine whether or not the page is valid for output.
        /// </summary>
        /// <returns></returns>
        private bool IsPageValid()
        {
            // While the credentials group is visible, all six errors must be empty; while it is
            // hidden, only the OS, config and boot image errors count.
            if (grpNetworkAdmin.Visible)
            {
                #region All pages

                if ((epUserAccount.GetError(txtUserName) == "") &&
                          (epPwd1.GetError(txtPwd1) == "") &&
                          (epPwd2.GetError(txtPwd2) == "") &&
                          (epOsList.GetError(cmbOSPackage) == "") &&
                          (epSysprep.GetError(cmbSysprepPackage) == "") &&
                          (epBootImageList.GetError(comboBoxBootImage) == ""))
                {
                    return true;
                }
                #endregion
            }
            else if (
                        (epOsList.GetError(cmbOSPackage) == "") &&
                         (epSysprep.GetError(cmbSysprepPackage) == "") &&
                       (epBootImageList.GetError(comboBoxBootImage) == ""))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region validation methods

        private void ValidateUserName()
        {
            try
            {
                if (string.Compare(txtUserName.Text, Properties.Resources.Text_UserAccountDefault, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    // user is not allowed to leave username field as the default text
                    epUserAccount.SetError(txtUserName, "Please specify a user account.");
                }
                else
                {
                    // Anything other than the prompt must pass IsValidDomainUserName, in the form
                    // 'Domain\Username'.
                    if (IntegrationKitUtilities.IsValidDomainUserName(txtUserName.Text))
                    {
                        // no problems
                        epUserAccount.SetError(txtUserName, "");
                    }
                    else
                    {
                        // not in the form of Domain\Username
                        epUserAccount.SetError(txtUserName, "Please specify a user account in the form of 'Domain\\Username'.");
                    }
                }
            }
            catch (Exception e)
            {
                // An exception while checking leaves an error set, which blocks Create.
                epUserAccount.SetError(txtUserName, "Exception occurred when trying to validate.\n" + e.InnerException);
            }
        }

        private void ValidatePwd()
        {
            // The confirm prompt sets an error here. Once the first password is real, the match
            // check below decides the confirm error instead.
            if (string.Compare(txtPwd2.Text, Properties.Resources.Text_PwdVerifyDefault, StringComparison.OrdinalIgnoreCase) == 0)
            {
                epPwd2.SetError(txtPwd2, "Password must be entered.");
            }

            // clear the error for pwrField when it has text
            if (string.Compare(txtPwd1.Text, Properties.Resources.Text_PwdDefault, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // user has not entered a password yet, don't bother comparing
                epPwd1.SetError(txtPwd1, "Password must be entered.");
                // Returns with the confirm error unchanged, since there is nothing to compare
                // against yet.
                return;
            }

            // A password of only whitespace, such as three spaces, trims to length 0 and is
            // rejected.
            if (txtPwd1.Text.Trim().Length == 0)
            {
                epPwd1.SetError(txtPwd1, "Invalid password - cannot be blank");
                return;
            }

            epPwd1.SetError(txtPwd1, "");

            // Exact, case-sensitive comparison.
            if (txtPwd2.Text == txtPwd1.Text)
            {
                epPwd2.SetError(txtPwd2, "");
            }
            else
            {
                epPwd2.SetError(txtPwd2, "Passwords must match");
            }
        }

        /// <summary>
        /// Only Text_Select counts as missing. Text_SelectLater passes and leaves the OS markers in
        /// the template.
        /// </summary>
        private void ValidateOsList()
        {
            // was a selection made on the dropdown?
            if (!cboBusy && string.Compare(IntegrationKitUtilities.GetComboBoxControlValue(cmbOSPackage), Properties.Resources.Text_Select, StringComparison.OrdinalIgnoreCase) == 0)
            {
                epOsList.SetError(cmbOSPackage, "Please select an item from the list");
            }
            else
            {
                epOsList.SetError(cmbOSPackage, "");
            }
        }

        /// <summary>
        /// Clear,then validate if the lists are not busy (cboBusy)
        /// </summary>
        private void ValidateSysprepList()
        {
            // Cleared first, so a disabled combo or a fill in progress always ends with no error.
            epSysprep.SetError(cmbSysprepPackage, "");
            if (cmbSysprepPackage.Enabled)
            {
                if (!cboBusy)
                {
                    if (string.Compare(IntegrationKitUtilities.GetComboBoxControlValue(cmbSysprepPackage), Properties.Resources.Text_Select, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        epSysprep.SetError(cmbSysprepPackage, "Please select an item from the list");
                    }
                    else
                    {
                        epSysprep.SetError(cmbSysprepPackage, "");
                    }
                }
            }
        }

        private void ValidateConfigList()
        {
        }
        #endregion

        #region Form Display code
        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes toolTip2, which was created with it as its
            // container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both radio buttons start unchecked here, so FillForm's check of radWimImage raises its
        /// CheckedChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateTaskSequenceDialog));
            this.grpOperatingSystem = new System.Windows.Forms.GroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.radScriptedInstall = new System.Windows.Forms.RadioButton();
            this.radWimImage = new System.Windows.Forms.RadioButton();
            this.torritixLCChkBox = new System.Windows.Forms.CheckBox();
            this.cmbSysprepPackage = new System.Windows.Forms.ComboBox();
            this.lblSysprepPackage = new System.Windows.Forms.Label();
            this.lblInstallationType = new System.Windows.Forms.Label();
            this.lblSelectThe = new System.Windows.Forms.Label();
            this.cmbOSPackage = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnCreate = new System.Windows.Forms.Button();
            this.lblTaskSequence = new System.Windows.Forms.Label();
            this.txtTaskSequenceName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelBootImage = new System.Windows.Forms.Label();
            this.comboBoxBootImage = new System.Windows.Forms.ComboBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.grpNetworkAdmin = new System.Windows.Forms.GroupBox();
            this.rtbAdminAccountDesc = new System.Windows.Forms.RichTextBox();
            this.lblPwd = new System.Windows.Forms.Label();
            this.lblAccountName = new System.Windows.Forms.Label();
            this.txtPwd2 = new System.Windows.Forms.TextBox();
            this.txtPwd1 = new System.Windows.Forms.TextBox();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.grpOperatingSystem.SuspendLayout();
            this.panel3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.grpNetworkAdmin.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpOperatingSystem
            // 
            resources.ApplyResources(this.grpOperatingSystem, "grpOperatingSystem");
            this.grpOperatingSystem.Controls.Add(this.panel3);
            this.grpOperatingSystem.Controls.Add(this.torritixLCChkBox);
            this.grpOperatingSystem.Controls.Add(this.cmbSysprepPackage);
            this.grpOperatingSystem.Controls.Add(this.lblSysprepPackage);
            this.grpOperatingSystem.Controls.Add(this.lblInstallationType);
            this.grpOperatingSystem.Controls.Add(this.lblSelectThe);
            this.grpOperatingSystem.Controls.Add(this.cmbOSPackage);
            this.grpOperatingSystem.Name = "grpOperatingSystem";
            this.grpOperatingSystem.TabStop = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.radScriptedInstall);
            this.panel3.Controls.Add(this.radWimImage);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            this.panel3.TabStop = true;
            // 
            // radScriptedInstall
            // 
            resources.ApplyResources(this.radScriptedInstall, "radScriptedInstall");
            this.radScriptedInstall.Name = "radScriptedInstall";
            this.radScriptedInstall.TabStop = true;
            this.radScriptedInstall.UseVisualStyleBackColor = true;
            this.radScriptedInstall.CheckedChanged += new System.EventHandler(this.radScriptedInstall_CheckedChanged);
            // 
            // radWimImage
            // 
            resources.ApplyResources(this.radWimImage, "radWimImage");
            this.radWimImage.Name = "radWimImage";
            this.radWimImage.TabStop = true;
            this.radWimImage.UseVisualStyleBackColor = true;
            this.radWimImage.CheckedChanged += new System.EventHandler(this.radWimImage_CheckedChanged);
            // 
            // torritixLCChkBox
            // 
            resources.ApplyResources(this.torritixLCChkBox, "torritixLCChkBox");
            this.torritixLCChkBox.Checked = true;
            this.torritixLCChkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.torritixLCChkBox.Name = "torritixLCChkBox";
            this.toolTip2.SetToolTip(this.torritixLCChkBox, resources.GetString("torritixLCChkBox.ToolTip"));
            this.torritixLCChkBox.UseVisualStyleBackColor = true;
            // 
            // cmbSysprepPackage
            // 
            resources.ApplyResources(this.cmbSysprepPackage, "cmbSysprepPackage");
            this.cmbSysprepPackage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSysprepPackage.FormattingEnabled = true;
            this.cmbSysprepPackage.Name = "cmbSysprepPackage";
            this.cmbSysprepPackage.SelectedIndexChanged += new System.EventHandler(this.cmbSysprepPackage_SelectedIndexChanged);
            // 
            // lblSysprepPackage
            // 
            resources.ApplyResources(this.lblSysprepPackage, "lblSysprepPackage");
            this.lblSysprepPackage.Name = "lblSysprepPackage";
            // 
            // lblInstallationType
            // 
            resources.ApplyResources(this.lblInstallationType, "lblInstallationType");
            this.lblInstallationType.Name = "lblInstallationType";
            // 
            // lblSelectThe
            // 
            resources.ApplyResources(this.lblSelectThe, "lblSelectThe");
            this.lblSelectThe.Name = "lblSelectThe";
            // 
            // cmbOSPackage
            // 
            resources.ApplyResources(this.cmbOSPackage, "cmbOSPackage");
            this.cmbOSPackage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOSPackage.FormattingEnabled = true;
            this.cmbOSPackage.Name = "cmbOSPackage";
            this.cmbOSPackage.SelectedIndexChanged += new System.EventHandler(this.cmbOSPackage_SelectedIndexChanged);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnCreate
            // 
            resources.ApplyResources(this.btnCreate, "btnCreate");
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // lblTaskSequence
            // 
            resources.ApplyResources(this.lblTaskSequence, "lblTaskSequence");
            this.lblTaskSequence.Name = "lblTaskSequence";
            // 
            // txtTaskSequenceName
            // 
            resources.ApplyResources(this.txtTaskSequenceName, "txtTaskSequenceName");
            this.txtTaskSequenceName.Name = "txtTaskSequenceName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelBootImage);
            this.groupBox1.Controls.Add(this.comboBoxBootImage);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // labelBootImage
            // 
            resources.ApplyResources(this.labelBootImage, "labelBootImage");
            this.labelBootImage.Name = "labelBootImage";
            // 
            // comboBoxBootImage
            // 
            resources.ApplyResources(this.comboBoxBootImage, "comboBoxBootImage");
            this.comboBoxBootImage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBootImage.FormattingEnabled = true;
            this.comboBoxBootImage.Name = "comboBoxBootImage";
            this.comboBoxBootImage.SelectedIndexChanged += new System.EventHandler(this.comboBoxBootImage_SelectedIndexChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(125)))), ((int)(((byte)(184)))));
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // grpNetworkAdmin
            // 
            resources.ApplyResources(this.grpNetworkAdmin, "grpNetworkAdmin");
            this.grpNetworkAdmin.Controls.Add(this.rtbAdminAccountDesc);
            this.grpNetworkAdmin.Controls.Add(this.lblPwd);
            this.grpNetworkAdmin.Controls.Add(this.lblAccountName);
            this.grpNetworkAdmin.Controls.Add(this.txtPwd2);
            this.grpNetworkAdmin.Controls.Add(this.txtPwd1);
            this.grpNetworkAdmin.Controls.Add(this.txtUserName);
            this.grpNetworkAdmin.Name = "grpNetworkAdmin";
            this.grpNetworkAdmin.TabStop = false;
            // 
            // rtbAdminAccountDesc
            // 
            this.rtbAdminAccountDesc.BackColor = System.Drawing.SystemColors.Control;
            this.rtbAdminAccountDesc.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbAdminAccountDesc.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.rtbAdminAccountDesc, "rtbAdminAccountDesc");
            this.rtbAdminAccountDesc.Name = "rtbAdminAccountDesc";
            this.rtbAdminAccountDesc.ReadOnly = true;
            this.rtbAdminAccountDesc.TabStop = false;
            // 
            // lblPwd
            // 
            resources.ApplyResources(this.lblPwd, "lblPwd");
            this.lblPwd.Name = "lblPwd";
            // 
            // lblAccountName
            // 
            resources.ApplyResources(this.lblAccountName, "lblAccountName");
            this.lblAccountName.Name = "lblAccountName";
            // 
            // txtPwd2
            // 
            resources.ApplyResources(this.txtPwd2, "txtPwd2");
            this.txtPwd2.Name = "txtPwd2";
            this.txtPwd2.TextChanged += new System.EventHandler(this.txtPwd2_TextChanged);
            this.txtPwd2.Enter += new System.EventHandler(this.txtPwd2_Enter);
            this.txtPwd2.Leave += new System.EventHandler(this.txtPwd2_Leave);
            // 
            // txtPwd1
            // 
            resources.ApplyResources(this.txtPwd1, "txtPwd1");
            this.txtPwd1.Name = "txtPwd1";
            this.txtPwd1.TextChanged += new System.EventHandler(this.txtPwd1_TextChanged);
            this.txtPwd1.Enter += new System.EventHandler(this.txtPwd1_Enter);
            this.txtPwd1.Leave += new System.EventHandler(this.txtPwd1_Leave);
            // 
            // txtUserName
            // 
            resources.ApplyResources(this.txtUserName, "txtUserName");
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.TextChanged += new System.EventHandler(this.txtUserName_TextChanged);
            this.txtUserName.Enter += new System.EventHandler(this.txtUserName_Enter);
            this.txtUserName.Leave += new System.EventHandler(this.txtUserName_Leave);
            // 
            // CreateTaskSequenceDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpNetworkAdmin);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtTaskSequenceName);
            this.Controls.Add(this.lblTaskSequence);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpOperatingSystem);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "CreateTaskSequenceDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.grpOperatingSystem.ResumeLayout(false);
            this.grpOperatingSystem.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.grpNetworkAdmin.ResumeLayout(false);
            this.grpNetworkAdmin.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Form Controls
        // container for all items
        private System.ComponentModel.IContainer components;

        // grpOperatingSystem

        // group box that contains the information for what OS image to apply
        private System.Windows.Forms.GroupBox grpOperatingSystem;

        // dropdown box for selecting the OS Package
        private System.Windows.Forms.ComboBox cmbOSPackage;

        // static text 
        private System.Windows.Forms.Label lblSelectThe;

        // static text 
        private System.Windows.Forms.Label lblInstallationType;

        // cancel button
        private System.Windows.Forms.Button btnCancel;

        // create button
        private System.Windows.Forms.Button btnCreate;

        // static text
        private System.Windows.Forms.Label lblTaskSequence;

        // textbox for entering the task sequence name
        private System.Windows.Forms.TextBox txtTaskSequenceName;

        // combo box for selecting the sysprep or unattend package
        private System.Windows.Forms.ComboBox cmbSysprepPackage;

        // static text
        private System.Windows.Forms.Label lblSysprepPackage;

        // error providers 
        private System.Windows.Forms.ErrorProvider epUserAccount;
        private System.Windows.Forms.ErrorProvider epPwd1;
        private System.Windows.Forms.ErrorProvider epPwd2;
        private System.Windows.Forms.ErrorProvider epOsList;
        private System.Windows.Forms.ErrorProvider epSysprep;
        private System.Windows.Forms.ErrorProvider epConfigList;
        private System.Windows.Forms.ErrorProvider epBootImageList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnHelp;
        protected System.Windows.Forms.CheckBox torritixLCChkBox;
        private System.Windows.Forms.ToolTip toolTip2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox comboBoxBootImage;
        private System.Windows.Forms.Label labelBootImage;
        protected System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox grpNetworkAdmin;
        private System.Windows.Forms.RichTextBox rtbAdminAccountDesc;
        private System.Windows.Forms.Label lblPwd;
        private System.Windows.Forms.Label lblAccountName;
        private System.Windows.Forms.TextBox txtPwd2;
        private System.Windows.Forms.TextBox txtPwd1;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.RadioButton radScriptedInstall;
        private System.Windows.Forms.RadioButton radWimImage;

        #endregion

    }
}
