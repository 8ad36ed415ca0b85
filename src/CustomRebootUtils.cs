//*********************************************************************
//Module Name:  CustomRebootUtils.cs
//Description:  Contains the code that is used by the Custom Reboot Extension
//          It has supporting methods that are used to merge a custom task sequence template, 
//          to get the package id from the id in the template and to create a Reboot action

//*********************************************************************
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot.Properties;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot
{
    // this attribute prevents the control utility from being used in designers for other projects
    [ToolboxItem(false)]
    public class CustomRebootUtils
    {
        #region DefaultRegistrySearching Constants
        /// <summary>
        /// Registry root written with its trailing backslash, so a subkey path can be appended to
        /// it directly; REG_SZ on the next line is the value type paired with it.
        /// </summary>
        private const string defaultRootKey = "HKEY_LOCAL_MACHINE\\";
        private const string defaultValueType = "REG_SZ";
        #endregion
        #region Task Sequence Variable Constants
        /// <summary>
        /// Registry value-type names spelled as the Windows registry spells them; regString holds
        /// the same text as defaultValueType.
        /// </summary>
        private const string regBinary = "REG_BINARY";
        private const string regDWord = "REG_DWORD";
        private const string regExpandString = "REG_EXPAND_SZ";
        private const string regMultiString = "REG_MULTI_SZ";
        private const string regNone = "REG_NONE";
        private const string regQword = "REG_QWORD";
        private const string regString = "REG_SZ";
        #endregion
        #region Task Sequence Conditional Features
        /// <summary>
        /// Lower-case keywords for joining conditions with and, or and not.
        /// </summary>
        private const string ifStatementAndOperator = "and";
        private const string ifStatementOrOperator = "or";
        private const string ifStatementNotOperator = "not";
        #endregion
        #region Task Sequence Conditional Operators
        /// <summary>
        /// Condition operator names in the form that AddVariableCondition copies, unchanged, into
        /// the Operator property of a new variable condition expression.
        /// </summary>
        private const string operatorExists = "exists";
        private const string operatorNotExists = "notExists";
        private const string operatorEquals = "equals";
        private const string operatorNotEquals = "notEquals";
        private const string operatorGreaterThan = "greater";
        private const string operatorGreaterEqual = "greaterEqual";
        private const string operatorLessThan = "less";
        private const string operatorLessEqual = "lessEqual";
        #endregion

        /// <summary>
        /// Public string constants that share one eight-character form and differ only in the final
        /// digit.
        /// </summary>
        public const string DUMMY_X86_BOOT_IMAGE_ID = "XXX00000";
        public const string DUMMY_REBOOT_PACKAGE_ID = "XXX00001";
        public const string DUMMY_OEM_TOOLKIT_PACKAGE_ID = "XXX00002";
        public const string DUMMY_OS_INSTALL_PACKAGE_ID = "XXX00003";
        public const string DUMMY_SMSCLIENT_PACKAGE_ID = "XXX00004";
        public const string DUMMY_UNATTEND_PACKAGE_ID = "XXX00005";
        public const string DUMMY_OS_IMAGE_PACKAGE_ID = "XXX00006";
        public const string DUMMY_SYSPREP_PACKAGE_ID = "XXX00007";
        public const string DUMMY_DATA_IMAGE_PACKAGE_ID = "XXX00008";
        public const string DUMMY_DRIVER_PACKAGE_ID = "XXX00009";


        #region Public Properties

        private int stepNumber, totalSteps;
        private string totalRebootSteps;
        /// <summary>
        /// Holds -1 until a caller assigns RebootStepId; no method in this class writes it.
        /// </summary>
        private int rebootStepId = -1;

        public int StepNumber
        {
            get { return stepNumber; }
            set { stepNumber = value; }
        }

        public int RebootStepId
        {
            get { return rebootStepId; }
            set { rebootStepId = value; }
        }

        public int TotalSteps
        {
            get { return totalSteps; }
            set { totalSteps = value; }
        }

        public string TotalRebootSteps
        {
            get { return totalRebootSteps; }
            set { totalRebootSteps = value; }
        }
        #endregion



        #region Public Static Methods

        /// <summary>
        /// Copy the custom reboot script steps from the template task sequence 
        ///  xml to the end of the user supplied task sequence.
        /// </summary>
        /// <param name="currentTaskSequenceXml">Xml document containing "sequence" node, containing all of the existing steps in the task sequence</param>
        /// <param name="templateXml">Template Xml document, containing "customRebootTemplate", containing the steps to be added for the custom reboot actions</param>
        /// <returns>Merged task sequence</returns>
        public static XmlDocument MergeTaskSequencesForCustomReboot(XmlDocument currentTaskSequenceXml, XmlDocument templateXml)
        {
            // Null arguments are rejected before the try block, so these ArgumentNullExceptions
            // reach the caller instead of becoming a message box and a null result.
            if (null == currentTaskSequenceXml)
            {
                throw new ArgumentNullException("currentTaskSequenceXml");
            }

			if (null == templateXml)
            {
                throw new ArgumentNullException("templateXml");
            }

            // From here on, a failure is reported either through a message box or silently, and
            // the method returns null in both cases, so callers must treat null as a failed merge.
            try
            {
                // Get the first node near the top of the xml doc in this case "//sequence"
                XmlNode rootSequenceNode = IntegrationKitUtilities.GetXmlNode(currentTaskSequenceXml, "//sequence");
                if (null == rootSequenceNode)
                {
                    MessageBox.Show("Error getting the 'sequence' node from the current task sequence XML");
                    return null;
                }

                // Get the restart step in winPE that was added in RestartInWinPE.cs
                XmlNode restartInWinPENode = IntegrationKitUtilities.GetXmlNode(rootSequenceNode, ".//step[@name='" + Properties.Resources.Text_RestartInWinPeName + "']");
                // Only the single node returned by the lookup is removed. The step name comes from
                // the resources, so a restart step the user has renamed is not matched and stays
                // in place.
                XmlNode parentNode;

                // If restart step doesn't exist it will return null and should skip this part otherwise delete the old restart step to avoid duplicate steps
                if (null != restartInWinPENode && null != restartInWinPENode.ParentNode)
                {
                    parentNode = restartInWinPENode.ParentNode;
                    parentNode.RemoveChild(restartInWinPENode);
                }

                // See if there are any non-default groups and/or groupless steps already in the task sequence
                bool bHasSiblingCustomNodes = true;
                // Taken after the restart step is removed and before any template node is
                // appended. Only a null list clears the flag; an empty but non-null list leaves it
                // true, so the block further down still runs and still needs the Deploy Operating
                // System group.
                XmlNodeList siblingCustomNodes = IntegrationKitUtilities.GetXmlNodeList(currentTaskSequenceXml, "//sequence/step | //sequence/group");
                if (null == siblingCustomNodes)
                {
                    bHasSiblingCustomNodes = false;
                }

                // Get the modified custom task sequence.
                XmlNodeList customRebootTsSteps = IntegrationKitUtilities.GetXmlNodeList(templateXml, "//sequence/step | //sequence/group");
                // A template with no step or group directly under a sequence element is reported
                // as an error, and nothing has been appended yet at this point.
                if (null == customRebootTsSteps)
                {
                    MessageBox.Show("Error: No steps found in the task sequence template XML");
                    return null;
                }

                // groupStep ends up as the last imported node whose name equals the Deploy
                // Operating System group name, compared case-insensitively in the current culture;
                // importedNode is reused on each pass.
                XmlNode groupStep = null;
                XmlNode importedNode = null;

                foreach (XmlNode defaultStepOrGroup in customRebootTsSteps)
                {
                    // ImportNode makes a deep copy owned by the current document, because nodes
                    // that belong to the template document cannot be appended to it directly. The
                    // template document itself is not changed.
                    importedNode = currentTaskSequenceXml.ImportNode(defaultStepOrGroup, true);
                    if (null == importedNode)
                    {
                        // A failed import stops the merge with no message; template nodes appended
                        // on earlier passes stay in the current document.
                        return null;
                    }

                    string stepName = IntegrationKitUtilities.GetXmlAttribute(importedNode, "name");

                    if (!string.IsNullOrEmpty(stepName) && (0 == string.Compare(stepName, Properties.Resources.Text_DeployOperatingSystemGroup, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        groupStep = importedNode;
                    }

                    // Append to the end of the current xml document.
                    rootSequenceNode.AppendChild(importedNode);
                }

                // if steps are any non-default groups in the preselected task sequence, then re-place them
                if (true == bHasSiblingCustomNodes)
                {
                    // The user's existing nodes are moved into this group below, so without it the
                    // merge returns null with no message, after the template has already been
                    // appended.
                    if (null == groupStep)
                    {
                        return null;
                    }

                    // copy those nodes into the Deploy Operating System group (groupStep) of the customRebootTsSteps
                    foreach (XmlNode node in siblingCustomNodes)
                    {
                        // InsertBefore first takes a node that is already in the document out of
                        // its old parent. Placing each one before the group's last child keeps
                        // that child last, and the moved nodes keep their order. Example: group
                        // children A, B, Z and user nodes U1, U2 give A, B, U1, Z and then A, B,
                        // U1, U2, Z. If the group has no children, LastChild is null and the node
                        // is appended.
                        groupStep.InsertBefore(node, groupStep.LastChild);
                    }

                    // The path starts with //, so it searches the whole document rather than only
                    // below rootSequenceNode. It can find a partition disk step anywhere inside
                    // the Deploy Operating System group, including one just moved there from the
                    // user's sequence.
                    XmlNode partitionActions = IntegrationKitUtilities.GetXmlNode(rootSequenceNode, "//group[@name='" + Properties.Resources.Text_DeployOperatingSystemGroup + "']//step[@type='SMS_TaskSequence_PartitionDiskAction']");
                    if (null != partitionActions)
                    {
                        // Remove modeled partitioning from 'Step 3' and replace it with the partitioning from 'Deploy Operating System'
                        XmlNode modeledPartitionAction = IntegrationKitUtilities.GetXmlNode(rootSequenceNode, "//group[@name='Step 3']//step[@type='SMS_TaskSequence_PartitionDiskAction']");
                        if (null != modeledPartitionAction)
                        {
                            // ReplaceChild moves partitionActions out of the Deploy Operating
                            // System group into the place of the modeled step in the group named
                            // Step 3, so after this the Deploy Operating System group no longer
                            // holds it.
                            modeledPartitionAction.ParentNode.ReplaceChild(partitionActions, modeledPartitionAction);
                        }
                    }
                }

                if (currentTaskSequenceXml != null)
                {
                    // The caller's document is changed in place and returned as the same instance;
                    // it was checked for null at the start.
                    return currentTaskSequenceXml;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including XPath or DOM errors, is shown with its message and
                // turned into a null result.
                MessageBox.Show("Exception encountered during MergeTaskSequencesForCustomReboot.\n\n" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Walks the Steps array of a task sequence or group recursively. For each group it first
        /// renumbers reboot-step conditions from currentStepNumber to newStepNumber, then recurses
        /// into the group. If the group carries the step prefix with currentStepNumber, it is
        /// renamed with newStepNumber and newStepGroup is inserted just before it. Plain steps are
        /// left alone.
        /// </summary>
        public IResultObject InsertRebootGroupInTaskSequence(IResultObject taskSequence, IResultObject newStepGroup, string currentStepNumber, string newStepNumber)
        {
            // These checks also run on every recursive call, where taskSequence is a group and the
            // other arguments are passed through unchanged.
            if (taskSequence == null)
            {
                throw new ArgumentNullException("taskSequence");
            }

            if (newStepGroup == null)
            {
                throw new ArgumentNullException("newStepGroup");
            }

            if (string.IsNullOrEmpty(currentStepNumber))
            {
                throw new ArgumentNullException("currentStepNumber");
            }

            if (string.IsNullOrEmpty(newStepNumber))
            {
                throw new ArgumentNullException("newStepNumber");
            }

            try
            {
                // get the name of the group
                string groupToFind = Properties.Resources.Text_StepGroupNamePrefix + " " + currentStepNumber;
                // Both names are the resource prefix, one space and the number. For example,
                // currentStepNumber 3 and newStepNumber 4 give the prefix plus 3 as the name to
                // find and the prefix plus 4 as the name to assign.
                string groupName = Properties.Resources.Text_StepGroupNamePrefix + " " + newStepNumber;

                // Get the groups from the task sequence.
                List<IResultObject> taskSequenceGroups = taskSequence.GetArrayItems("Steps");

                for (int j = 0; j < taskSequenceGroups.Count; j++)
                {
                    // __CLASS is the WMI system property holding the object's class name; only
                    // objects whose class is exactly SMS_TaskSequence_Group are treated as groups.
                    string currentStepClass = taskSequenceGroups[j]["__CLASS"].StringValue;
                    if (string.Compare(currentStepClass, "SMS_TaskSequence_Group", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Take care of any variable conditions in the group
                        taskSequenceGroups[j] = ChangeGroupVariableConditionValue(taskSequenceGroups[j], currentStepNumber, newStepNumber);

                        // Also check the sub groups for variable conditions
                        taskSequenceGroups[j] = InsertRebootGroupInTaskSequence (taskSequenceGroups[j], newStepGroup, currentStepNumber, newStepNumber );

                        string stepName = taskSequenceGroups[j]["Name"].StringValue;
                        if (string.Compare(stepName, groupToFind, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            taskSequenceGroups[j]["Name"].StringValue = groupName;
                            // After Insert, the new group sits at j and the renamed group at j +
                            // 1. Incrementing j here and again in the loop header skips both, so
                            // neither is visited again. The same newStepGroup object is inserted
                            // at every level where a matching name is found.
                            taskSequenceGroups.Insert(j, newStepGroup);
                            j++;
                        }
                    }
                }
                // SetArrayItems stores the list, with any inserted groups and updated children,
                // back on taskSequence, which is then returned as the same object.
                taskSequence.SetArrayItems("Steps", taskSequenceGroups);
                
                return taskSequence; 
            }
            catch (Exception)
            {
                // Exceptions pass to the caller unchanged; unlike the static merge method, nothing
                // is shown to the user here.
                throw;
            }
        }

        /// <summary>
        /// Fix the package references in the task sequence.
        /// </summary>
        /// <param name="connection">Connection to ConfigMgr server.</param>
        /// <param name="taskSequenceXml">New task sequence XML.</param>
        /// <param name="configXml">CRA configuration XML</param>
        /// <returns>XML Data Document with the fixed task sequence XML.</returns>
        public static XmlDataDocument FixPackageReferencesInTaskSequence(ConnectionManagerBase connection, XmlDocument taskSequenceXml, XmlDocument configXml)
        {
            // Created up front and filled by LoadXml near the end; the early exits and the catch
            // return null rather than this object.
            XmlDataDocument fixedTaskSequenceXml = new XmlDataDocument();
            try
            {
                // These checks sit inside the try, so a null argument is shown in a message box
                // and the method returns null rather than throwing.
                if (connection == null)
                {
                    throw new ArgumentNullException("connection");
                }
                if (taskSequenceXml == null)
                {
                    throw new ArgumentNullException("taskSequenceXml");
                }
                if (configXml == null)
                {
                    throw new ArgumentNullException("configXml");
                }
                // All replacement is done on the serialized text of the whole document, so an ID
                // is replaced wherever its exact text occurs, whether in an attribute, in element
                // text or elsewhere.
                string stringedTS = taskSequenceXml.OuterXml;
                if (string.IsNullOrEmpty(stringedTS))
                {
                    return null;
                }
                IEnumerator enumerator;
                System.Xml.XmlNodeList xmlNodeList = IntegrationKitUtilities.GetXmlNodeList(configXml, "//CustomRebootOptions/PackageIdReplacement/Package");
                // A null node list leads to a null result rather than to the unchanged task
                // sequence.
                if (xmlNodeList == null)
                {
                    return null;
                }
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    string packageID = string.Empty;
                    string id = IntegrationKitUtilities.GetXmlAttribute(xmlNode, "ID");
                    string packageName = IntegrationKitUtilities.GetXmlAttribute(xmlNode, "Title");
                    packageName = IntegrationKitUtilities.GetModifiedPackageName(connection, packageName);
                    string packageTypeAttribute = IntegrationKitUtilities.GetXmlAttribute(xmlNode, "PackageType");
                    // Enum.Parse throws for a missing or unknown PackageType name. The outer
                    // handler catches that exception and ends the whole method with null, not just
                    // this entry.
                    IntegrationKitUtilities.PackageType packageType = (IntegrationKitUtilities.PackageType)Enum.Parse(typeof(IntegrationKitUtilities.PackageType), packageTypeAttribute);
                    string version = IntegrationKitUtilities.GetXmlAttribute(xmlNode, "VersionNumber");
                    // An entry is applied only when its ID and resolved name are non-empty, the
                    // type's numeric value is not negative and the ID text occurs in the current
                    // string. Entries are applied in document order on the running string, so a
                    // later ID is searched in text that earlier entries have already rewritten.
                    if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(packageName) && (int)packageType >= 0 && stringedTS.Contains(id))
                    {
                        // The cast throws InvalidCastException for any other connection type, and
                        // the outer handler turns that into null as well.
                        IResultObject pkg = IntegrationKitUtilities.GetPackageByName((WqlConnectionManager)connection, packageName, packageType, version);
                        // A lookup with more than one child object is skipped, and so is one with
                        // none; only exactly one row leads to a replacement. Example: an entry
                        // with ID X whose lookup yields a single row with PackageID Y turns every
                        // X in the text into Y.
                        if (pkg != null && IntegrationKitUtilities.GetNumberOfChildObjects(pkg) <= 1)
                        {
                            if (IntegrationKitUtilities.GetNumberOfChildObjects(pkg) == 1)
                            {
                                // The enumerator is walked by hand and disposed in finally, as
                                // foreach would do.
                                enumerator = pkg.GetEnumerator();
                                try
                                {
                                    while (enumerator.MoveNext())
                                    {
                                        IResultObject row = (IResultObject)enumerator.Current;
                                        packageID = IntegrationKitUtilities.GetROStringProperty(row, "PackageID");
                                        stringedTS = stringedTS.Replace(id, packageID);
                                    }
                                }
                                finally
                                {
                                    IDisposable d = enumerator as IDisposable;
                                    if (d != null)
                                    {
                                        d.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(stringedTS))
                {
                    // RemoveAll empties the caller's taskSequenceXml; the result lives only in the
                    // new document returned below.
                    taskSequenceXml.RemoveAll();
                    // With no resolver, LoadXml does not fetch external DTDs or entities that the
                    // text refers to.
                    fixedTaskSequenceXml.XmlResolver = null;
                    fixedTaskSequenceXml.LoadXml(stringedTS);
                }
                return fixedTaskSequenceXml;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception occurred in FixPackageReferencesInTaskSequence():\n" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Find the package ID from the package name.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="configXml"></param>
        /// <param name="packageID"></param>
        /// <returns></returns>
        public static string GetPackageIdFromReplacementString(ConnectionManagerBase connection, XmlDocument configXml, string packageID)
        {
            // Resolves the Package entry whose ID attribute equals packageID to a live package ID.
            // Null comes back when the entry is not found, its type does not parse, its title is
            // empty or there is not exactly one matching package.
            XmlNode xmlNode = IntegrationKitUtilities.GetXmlNode(configXml, "//CustomRebootOptions/PackageIdReplacement/Package[@ID='" + packageID + "']");
            if (xmlNode != null)
            {
                string packageName = IntegrationKitUtilities.GetXmlAttribute(xmlNode, "Title");
                IntegrationKitUtilities.PackageType packageType = IntegrationKitUtilities.PackageType.Regular;
                try
                {
                    // Enum.Parse throws ArgumentException for an unknown name and
                    // ArgumentNullException, a subclass of it, for null; both are caught here and
                    // give a null result. Other exceptions in this method are not caught and reach
                    // the caller.
                    packageType = (IntegrationKitUtilities.PackageType)Enum.Parse(typeof(IntegrationKitUtilities.PackageType), IntegrationKitUtilities.GetXmlAttribute(xmlNode, "PackageType"));
                }
                catch (ArgumentException)
                {
                    return null;
                }
                string version = IntegrationKitUtilities.GetXmlAttribute(xmlNode, "VersionNumber");
                if (!string.IsNullOrEmpty(packageName))
                {
                    IResultObject package = IntegrationKitUtilities.GetPackageByName((WqlConnectionManager)connection, packageName, packageType, version);
                    if (package != null)
                    {
                        IEnumerator enumerator;
                        if (IntegrationKitUtilities.GetNumberOfChildObjects(package) == 1)
                        {
                            // Only a package with exactly one child object is read; zero or
                            // several give null.
                            enumerator = package.GetEnumerator();
                            try
                            {
                                while (enumerator.MoveNext())
                                {
                                    IResultObject row = (IResultObject)enumerator.Current;
                                    string id = IntegrationKitUtilities.GetROStringProperty(row, "PackageID");
                                    // Returning from inside the loop still runs the finally block,
                                    // so the enumerator is disposed before the ID reaches the
                                    // caller.
                                    return id;
                                }
                            }
                            finally
                            {
                                IDisposable disposable = enumerator as IDisposable;
                                if (disposable != null)
                                {
                                    disposable.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Update the value in the StepVariable Condition from '1' to 'X'.  
        /// This is done to for the step to work with the new custom reboot group.
        /// </summary>
        /// <param name="group">The old group with the "Reboot Step" variable in the condition</param>
        /// <param name="currentValue">The current value in the Value field from the "Reboot Step" variable conditional statement</param>
        /// <param name="newValue">The new value to use in the Value field from the "Reboot Step" variable conditional statement  </param>
        /// <returns>The new ResultObject (ro) with the updated Reboot Step values</returns>
        public IResultObject ChangeGroupVariableConditionValue(IResultObject group, string currentValue, string newValue)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            try
            {
                // A group with no condition is returned unchanged. Otherwise the operands of its
                // condition are scanned one level deep only; expressions held inside an operand
                // are not searched.
                if (null != group["Condition"].ObjectValue)
                {
                    IResultObject condition = group.GetSingleItem("Condition");
                    List<IResultObject> operands = condition.GetArrayItems("Operands");
                    for (int i = 0; i < operands.Count; i++)
                    {
                        if (operands[i].ContainsObjectClass("SMS_TaskSequence_VariableConditionExpression"))
                        {
                            // The variable name and the value are both compared ordinal and
                            // case-insensitively. Example: an operand with the reboot-step
                            // variable and Value 3, called with currentValue 3 and newValue 4,
                            // gets Value 4.
                            if ((0 == string.Compare(operands[i]["Variable"].StringValue, Properties.Resources.RebootStepVariable, StringComparison.OrdinalIgnoreCase)) &&
                                (0 == string.Compare(operands[i]["Value"].StringValue, currentValue, StringComparison.OrdinalIgnoreCase)))
                            {
                                operands[i]["Value"].StringValue = newValue;
                                // The changed operand list is stored back into the condition, and
                                // the condition back into the group; break leaves any later
                                // matching operand untouched.
                                condition.SetArrayItems("Operands", operands);
                                group.SetSingleItem("Condition", condition);
                                break;
                            }
                        }
                    }
                }
                return group;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds a condition to a task sequence object.
        /// </summary>
        /// <param name="conn">Connection</param>
        /// <param name="ro">Object to be updated.</param>
        /// <param name="variableName">Case-insensitive variable name</param>
        /// <param name="variableValue"> Case-insensitive variable value</param>
        /// <param name="conditionOperator"></param>
        /// <returns>A task sequence step object with the condition.</returns>
        public IResultObject AddVariableCondition(ConnectionManagerBase conn, IResultObject ro, string variableName, string variableValue, string conditionOperator)
        {
            // Only a null ro or a null name, value or operator fails; empty strings are accepted
            // and stored as they are. Each failure shows a message box and returns null.
            if (ro != null)
            {
                if ((variableName != null) && (variableValue != null) && (conditionOperator != null))
                {
                    IResultObject condition = null;
                    // An existing condition is reused, so its operands are kept and the new
                    // expression goes after them. conn creates a condition only when ro has none,
                    // but it is always used to create the new expression.
                    if (null == ro["Condition"].ObjectValue)
                    {
                        condition = conn.CreateEmbeddedObjectInstance("SMS_TaskSequence_Condition");
                    }
                    else
                    {
                        condition = ro.GetSingleItem("Condition");
                    }

                    IResultObject embeddedObjectInstance = conn.CreateEmbeddedObjectInstance("SMS_TaskSequence_VariableConditionExpression");
                    embeddedObjectInstance["Variable"].StringValue = variableName;
                    embeddedObjectInstance["Value"].StringValue = variableValue;
                    embeddedObjectInstance["Operator"].StringValue = conditionOperator;
                    // Example: a step whose condition already holds one expression ends up with
                    // two operands, the new one last.
                    List<IResultObject> operands = condition.GetArrayItems("Operands");
                    operands.Add(embeddedObjectInstance);
                    condition.SetArrayItems("Operands", operands);
                    ro.SetSingleItem("Condition", condition);
                    return ro;
                }
                MessageBox.Show("Error! Condition information passed in to AddVariableCondition was null!");
                return null;
            }
            MessageBox.Show("Error! Object passed in to AddVariableCondition was null!");
            return null;
        }

        /// <summary>
        /// Creates the restart action based on the user defined class name and package. 
        ///     Uses the default settings, which should be able to be modified later.
        /// </summary>
        /// <param name="conn">Connection to the ConfigMrg server (for creating embedded object)</param>
        /// <param name="wmiClassName">Class name of the EO to be created</param>
        /// <param name="packageId">Package ID selected in control</param>
        /// <returns></returns>
        public IResultObject CreateRebootAction(ConnectionManagerBase conn, string wmiClassName, string packageId)
        {
            // Argument checks throw before the try, while failures inside it show a message box
            // and return null.
            if (conn == null)
            {
                throw new ArgumentNullException("conn");
            }

            if (string.IsNullOrEmpty(wmiClassName))
            {
                throw new ArgumentNullException("wmiClassName");
            }

            if (string.IsNullOrEmpty(packageId))
            {
                throw new ArgumentNullException("packageId");
            }

            try
            {
                IResultObject rebootAction = conn.CreateEmbeddedObjectInstance(wmiClassName);
                // The returned object must report the requested class, compared ordinal and
                // case-insensitively; otherwise the action is treated as not created.
                if ((rebootAction == null) || (string.Compare(rebootAction.ObjectClass, wmiClassName, StringComparison.OrdinalIgnoreCase) != 0))
                {
                    MessageBox.Show("Failed to create Reboot action in Task Sequence\n");
                    return null;
                }

                // Any exception raised while these defaults are set is caught below, so the caller
                // gets null rather than a partly filled action.
                rebootAction["PackageID"].StringValue = packageId;
                rebootAction["Name"].StringValue = Properties.Resources.DefaultDisplay_CustomRebootAction;
                rebootAction["Description"].StringValue = Properties.Resources.CRA_RebootStepDescription;
                rebootAction["Enabled"].BooleanValue = true;
                rebootAction["ContinueOnError"].BooleanValue = false;
                rebootAction["SupportedEnvironment"].StringValue = "WinPEandFullOS";
                rebootAction["Timeout"].IntegerValue = 300;
                rebootAction["AlreadyApplied"].BooleanValue = true;
                rebootAction["AlreadySetGroups"].BooleanValue = true;
                rebootAction["ChkMessage"].BooleanValue = false;
                rebootAction["Message"].StringValue = "";
                rebootAction["MessageTimeout"].StringValue = "0";
                rebootAction["StepType"].StringValue = Properties.Resources.CRA_StepTypeReboot;
                rebootAction["WillReboot"].BooleanValue = true;
                rebootAction["StepNumber"].IntegerValue = 0;
                rebootAction["WillRunFromPxe"].BooleanValue = true;
                // Account and password start empty; UpdateUserNameAndPwdInRebootTask sets both on
                // steps whose class matches the name it is given.
                rebootAction["UserAccount"].StringValue = "";
                rebootAction["UserPassword"].StringValue = "";

                return rebootAction;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to create Reboot action in task sequence\n" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Set the credentials on the reboot steps of the task sequence
        /// </summary>
        /// <param name="taskSequence"></param>
        /// <returns></returns>
        public static IResultObject UpdateUserNameAndPwdInRebootTask(IResultObject taskSequence,string className, string username, string pwd)
        {
            // These checks also run on every recursive call. All three strings must be non-empty,
            // so this method cannot set empty credentials.
            if (taskSequence == null)
            {
                throw new ArgumentNullException("taskSequence");
            }

            if (string.IsNullOrEmpty(className))
            {
                throw new ArgumentNullException("className");
            }
            if (string.IsNullOrEmpty(username))
            {
                throw new ArgumentNullException("username");
            }
            if (string.IsNullOrEmpty(pwd))
            {
                throw new ArgumentNullException("pwd");
            }
            try
            {
                // An object without a Steps property is returned unchanged.
                if (taskSequence.PropertyList.ContainsKey("Steps"))
                {
                    // Get the steps from the task sequence.
                    List<IResultObject> taskSequenceSteps = taskSequence.GetArrayItems("Steps");
                    for (int j = 0; j < taskSequenceSteps.Count; j++)
                    {
                        string currentStepClass = taskSequenceSteps[j]["__CLASS"].StringValue;
                        // Groups are searched recursively. Any other step is changed only when its
                        // __CLASS equals className, compared ordinal and case-insensitively; steps
                        // of other classes are skipped.
                        if (string.Compare(currentStepClass, "SMS_TaskSequence_Group", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            taskSequenceSteps[j] = UpdateUserNameAndPwdInRebootTask(taskSequenceSteps[j],className,  username,pwd);

                        }

                        else if (string.Compare(currentStepClass, className, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Each credential property is set only if the step defines it, so a
                            // matching step that lacks one of them keeps its other properties
                            // unchanged.
                            if (taskSequenceSteps[j].PropertyList.ContainsKey("UserAccount"))
                            {
                                taskSequenceSteps[j]["UserAccount"].StringValue = username;
                            }

                            if (taskSequenceSteps[j].PropertyList.ContainsKey("UserPassword"))
                            {
                                taskSequenceSteps[j]["UserPassword"].StringValue = pwd;
                            }
                        }
                    }
                    // The updated list is stored back on taskSequence, which is returned as the
                    // same object; exceptions are rethrown to the caller.
                    taskSequence.SetArrayItems("Steps", taskSequenceSteps);
                }

                return taskSequence;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion


    }
}
