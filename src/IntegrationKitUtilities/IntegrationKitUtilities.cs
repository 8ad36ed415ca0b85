//*********************************************************************
//Module Name:  IntegrationKitUtilities.cs
//Description:  Shared helpers of the integration kit: XML, registry, logging, controls,
//          packages, task sequences and console folders on the ConfigMgr site
//*********************************************************************
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.Win32;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit
{
    /// <summary>
    /// Holds no state of its own beyond the read-only fields below. Every site call goes through
    /// the WqlConnectionManager that the caller passes in. Most lookups return null rather than
    /// throwing when nothing matches.
    /// </summary>
    public static class IntegrationKitUtilities
    {
        /// <summary>
        /// ConfigMgr package types (SMS_PackageBaseclass.PackageType)
        /// </summary>
        public enum PackageType
        {
            /// <summary>
            /// Any has no case in GetPackageClass, so it falls to the base class there and a query
            /// covers packages of every type.
            /// </summary>
            Any = -1,
            Regular = 0,
            TaskSequence = 4,
            OperatingSystemImage = 257,
            BootImage = 258,
            OperatingSystemInstall = 259
        }

        /// <summary>
        /// ConfigMgr object types of console folder items (SMS_ObjectContainerItem.ObjectType)
        /// </summary>
        public enum ContainerItemType
        {
            TaskSequence = 20
        }

        /// <summary>
        /// The limit that GetModifiedPackageName cuts names to.
        /// </summary>
        private const int MaxPackageNameLength = 50;

        /// <summary>
        /// Built once, when the type loads, from the current user's temp folder. LogLine takes the
        /// file as an argument, so this is only the path callers pass.
        /// </summary>
        public static readonly string LogFile = Path.Combine(Path.GetTempPath(), "CustomReboot.log");

        /// <summary>
        /// Read once, when the type loads, so a debugger attached later does not turn this on.
        /// </summary>
        public static readonly bool DebugEnabled = Debugger.IsAttached;

        #region XML

        public static XmlNode GetXmlNode(XmlNode node, string xpath)
        {
            // Gives null when nothing matches, unlike GetXmlNodeValue, which gives an empty
            // string.
            return node.SelectSingleNode(xpath);
        }

        /// <summary>
        /// The nodes matching the xpath, or null when none does
        /// </summary>
        public static XmlNodeList GetXmlNodeList(XmlNode node, string xpath)
        {
            XmlNodeList nodes = node.SelectNodes(xpath);
            // An empty match becomes null, so callers must check for null before a foreach.
            return nodes.Count == 0 ? null : nodes;
        }

        public static string GetXmlAttribute(XmlNode node, string name)
        {
            // XmlNode.Attributes is null for nodes that are not elements, such as text nodes. A
            // missing attribute and an empty one both give an empty string.
            XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
            return attribute == null ? string.Empty : attribute.Value;
        }

        public static string GetXmlNodeValue(XmlNode node, string xpath)
        {
            XmlNode found = node.SelectSingleNode(xpath);
            // InnerText joins the text of all descendants, so a node with child elements yields
            // their text run together.
            return found == null ? string.Empty : found.InnerText;
        }

        #endregion

        #region Registry, log and controls

        /// <summary>
        /// Reads a string value from the registry: empty when the key or value is missing
        /// </summary>
        public static string GetSafeRegistryStringValue(string hive, string key, string valueName)
        {
            try
            {
                // Registry.GetValue wants the full key name beginning with the root name: hive
                // "HKEY_LOCAL_MACHINE" and key "SOFTWARE\X" give "HKEY_LOCAL_MACHINE\SOFTWARE\X".
                // It returns null when the key or value does not exist. A multi-string value would
                // give the array type's name through ToString.
                object value = Registry.GetValue(hive + "\\" + key, valueName, null);
                return value == null ? string.Empty : value.ToString();
            }
            catch (Exception)
            {
                // Any exception, such as an unknown root name or a denied read, also ends here, so
                // callers cannot tell a failure from a missing value.
                return string.Empty;
            }
        }

        /// <summary>
        /// Appends a line to the log file, and to the debug output when debug is on
        /// </summary>
        public static void LogLine(string logFile, string text, bool debug)
        {
            // The "s" format is the sortable yyyy-MM-ddTHH:mm:ss pattern in local time, with no
            // time zone.
            string line = DateTime.Now.ToString("s") + " " + text;
            if (debug)
            {
                // Debug.WriteLine is conditional on the DEBUG symbol, so release builds drop this
                // call even when debug is true.
                Debug.WriteLine(line);
            }
            try
            {
                // AppendAllText creates the file if needed. An IOException, for example a file
                // held open by another writer, is swallowed so that logging cannot stop the
                // caller. Other exceptions, such as UnauthorizedAccessException, reach the caller.
                File.AppendAllText(logFile, line + Environment.NewLine);
            }
            catch (IOException)
            {
            }
        }

        public static string GetComboBoxControlValue(ComboBox comboBox)
        {
            // Uses the selected item, not the typed Text, so text that was only typed into an
            // editable combo gives an empty string.
            return comboBox.SelectedItem == null ? string.Empty : comboBox.SelectedItem.ToString();
        }

        /// <summary>
        /// True for an account name in the form Domain\User
        /// </summary>
        public static bool IsValidDomainUserName(string userName)
        {
            string[] parts = (userName ?? string.Empty).Split('\\');
            return parts.Length == 2 && parts[0].Trim().Length > 0 && parts[1].Trim().Length > 0;
        }

        #endregion

        #region Result objects

        public static string GetPropertyManagerStringProperty(IResultObject propertyManager, string name)
        {
            // Same as GetROStringProperty: a null object gives an empty string.
            return GetROStringProperty(propertyManager, name);
        }

        public static bool GetPropertyManagerBooleanProperty(IResultObject propertyManager, string name)
        {
            // A null manager gives false; otherwise the property's BooleanValue is read.
            return propertyManager != null && propertyManager[name].BooleanValue;
        }

        public static string GetROStringProperty(IResultObject resultObject, string name)
        {
            // Does not check that the property exists; what happens for an unknown name is up to
            // the IResultObject.
            return resultObject == null ? string.Empty : resultObject[name].StringValue;
        }

        /// <summary>
        /// Counts by enumerating. Callers that then enumerate again, as GetTaskSequenceOpenInEditor
        /// does, walk the results twice.
        /// </summary>
        public static int GetNumberOfChildObjects(IResultObject results)
        {
            int count = 0;
            foreach (object item in results)
            {
                count++;
            }
            return count;
        }

        #endregion

        #region Packages

        private static string GetPackageClass(PackageType packageType)
        {
            // Maps the enum to the WMI class that is queried. Values with no case, including Any,
            // use SMS_PackageBaseclass.
            switch (packageType)
            {
                case PackageType.Regular: return "SMS_Package";
                case PackageType.TaskSequence: return "SMS_TaskSequencePackage";
                case PackageType.OperatingSystemImage: return "SMS_ImagePackage";
                case PackageType.BootImage: return "SMS_BootImagePackage";
                case PackageType.OperatingSystemInstall: return "SMS_OperatingSystemInstallPackage";
                default: return "SMS_PackageBaseclass";
            }
        }

        /// <summary>
        /// A WQL string literal: backslashes and quotes escaped with a backslash
        /// </summary>
        private static string Quote(string value)
        {
            // Escapes backslashes before quotes so that the quote escapes are not doubled. For
            // example, it's becomes 'it\'s' and C:\x becomes 'C:\\x'. A null value throws
            // NullReferenceException.
            return "'" + value.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
        }

        /// <summary>
        /// The packages of that name (and version, when given), or null when there is none
        /// </summary>
        public static IResultObject GetPackageByName(WqlConnectionManager connection, string name, PackageType packageType, string version)
        {
            string query = "SELECT * FROM " + GetPackageClass(packageType) + " WHERE Name = " + Quote(name);
            // With no version, every package of that name matches, whatever its version.
            if (!string.IsNullOrEmpty(version))
            {
                query += " AND Version = " + Quote(version);
            }
            IResultObject packages = connection.ExecuteQuery(query);
            // A query with no rows gives null. Otherwise this is the whole result, which can hold
            // several packages.
            return GetNumberOfChildObjects(packages) == 0 ? null : packages;
        }

        public static IResultObject GetPackageById(WqlConnectionManager connection, string packageId, PackageType packageType)
        {
            // Returns the first row only; null when no package has that ID in the chosen class.
            foreach (IResultObject package in connection.ExecuteQuery("SELECT * FROM " + GetPackageClass(packageType) + " WHERE PackageID = " + Quote(packageId)))
            {
                return package;
            }
            return null;
        }

        public static List<IResultObject> GetAllPackagesByType(WqlConnectionManager connection, PackageType packageType)
        {
            List<IResultObject> packages = new List<IResultObject>();
            // Reads every row into a list. When there is none, the list is empty rather than null.
            foreach (IResultObject package in connection.ExecuteQuery("SELECT * FROM " + GetPackageClass(packageType)))
            {
                packages.Add(package);
            }
            return packages;
        }

        /// <summary>
        /// The package name as the site stores it: trimmed, and at most 50 characters
        /// </summary>
        public static string GetModifiedPackageName(ConnectionManagerBase connection, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                // Null and empty names are returned unchanged.
                return name;
            }
            name = name.Trim();
            // The cut comes after the trim, so the result can still end in a space when the 50th
            // character is one. A 60-character name keeps its first 50.
            return name.Length > MaxPackageNameLength ? name.Remove(MaxPackageNameLength) : name;
        }

        #endregion

        #region Task sequences

        private static IResultObject RunTaskSequenceMethod(WqlConnectionManager connection, string method, Dictionary<string, object> parameters)
        {
            // The task sequence methods are called on the SMS_TaskSequencePackage class with named
            // in-parameters. The returned object holds the out-parameters.
            return connection.ExecuteMethod("SMS_TaskSequencePackage", method, parameters);
        }

        public static IResultObject CreateTaskSequenceFromXml(WqlConnectionManager connection, XmlDocument taskSequenceXml)
        {
            // ImportSequence only turns the XML into an SMS_TaskSequence object. Nothing is stored
            // until SaveTaskSequenceToPackage is called with a package.
            return RunTaskSequenceMethod(connection, "ImportSequence",
                new Dictionary<string, object> { { "SequenceXml", taskSequenceXml.OuterXml } }).GetSingleItem("TaskSequence");
        }

        public static IResultObject CreateTaskSequencePackage(WqlConnectionManager connection)
        {
            // The instance is not saved here. It reaches the site through SetSequence in
            // SaveTaskSequenceToPackage.
            return connection.CreateInstance("SMS_TaskSequencePackage");
        }

        public static IResultObject AddTaskSequenceToPackage(WqlConnectionManager connection, IResultObject taskSequencePackage, IResultObject taskSequence)
        {
            // Takes the package before the sequence, the reverse of SaveTaskSequenceToPackage's
            // order.
            return SaveTaskSequenceToPackage(connection, taskSequence, taskSequencePackage);
        }

        /// <summary>
        /// Saves the task sequence into the package: a new package is created in the site. Returns the saved package.
        /// </summary>
        public static IResultObject SaveTaskSequenceToPackage(WqlConnectionManager connection, IResultObject taskSequence, IResultObject taskSequencePackage)
        {
            // SetSequence stores the package and its sequence together and returns the path of the
            // saved package.
            IResultObject result = RunTaskSequenceMethod(connection, "SetSequence", new Dictionary<string, object>
            {
                { "TaskSequencePackage", taskSequencePackage },
                { "TaskSequence", taskSequence }
            });
            // Rereads the package through that path, so the caller gets the stored instance with
            // values the site assigned, such as PackageID.
            return connection.GetInstance(result["SavedTaskSequencePackagePath"].StringValue);
        }

        private static IResultObject GetTaskSequence(WqlConnectionManager connection, IResultObject taskSequencePackage)
        {
            // Reads the sequence stored on the site for the package, not edits that have not been
            // applied.
            return RunTaskSequenceMethod(connection, "GetSequence",
                new Dictionary<string, object> { { "TaskSequencePackage", taskSequencePackage } }).GetSingleItem("TaskSequence");
        }

        /// <summary>
        /// The package's name and sequence as &lt;SmsTaskSequencePackage&gt;&lt;Name/&gt;&lt;sequence/&gt;&lt;/SmsTaskSequencePackage&gt;
        /// </summary>
        public static XmlDocument ExportTaskSequenceXml(WqlConnectionManager connection, IResultObject taskSequencePackage)
        {
            // Takes two site calls: GetSequence fetches the object, then ExportXml turns it into
            // XML text in ReturnValue.
            string sequence = RunTaskSequenceMethod(connection, "ExportXml", new Dictionary<string, object>
            {
                { "TaskSequence", GetTaskSequence(connection, taskSequencePackage) }
            })["ReturnValue"].StringValue;

            XmlDocument doc = new XmlDocument();
            // The Name element is left empty here and filled on the next line through InnerText,
            // so that characters such as & or < in the name are escaped rather than pasted into
            // the markup.
            doc.LoadXml("<SmsTaskSequencePackage><Name/>" + sequence + "</SmsTaskSequencePackage>");
            // FirstChild is the <Name/> element written just above.
            doc.DocumentElement.FirstChild.InnerText = GetROStringProperty(taskSequencePackage, "Name");
            return doc;
        }

        /// <summary>
        /// The task sequence of the package that the editor window's title names; null when not exactly one package has that name
        /// </summary>
        public static IResultObject GetTaskSequenceOpenInEditor(WqlConnectionManager connection, TaskSequenceEditorDialog rootDialog, TaskSequenceEditorNode node, out IResultObject taskSequencePackage)
        {
            taskSequencePackage = null;
            // The editor's title is the package name, a space, then this resource text. With
            // resource text T, the title "Build T" yields the name "Build".
            string suffix = " " + CustomReboot.Properties.Resources.Text_DefaultTaskSequenceEditorTitle;
            // The suffix is compared ordinally, so any other title gives null.
            if (rootDialog == null || !rootDialog.Text.EndsWith(suffix, StringComparison.Ordinal))
            {
                return null;
            }
            IResultObject packages = GetPackageByName(connection, rootDialog.Text.Remove(rootDialog.Text.Length - suffix.Length), PackageType.TaskSequence, null);
            // Package names need not be unique. When two task sequence packages share the name,
            // there is no telling which one is open, so this gives null.
            if (packages == null || GetNumberOfChildObjects(packages) != 1)
            {
                return null;
            }
            // The only row is left in the out parameter.
            foreach (IResultObject package in packages)
            {
                taskSequencePackage = package;
            }
            return GetTaskSequence(connection, taskSequencePackage);
        }

        /// <summary>
        /// True when the package's sequence holds no step yet of that class and step type
        /// </summary>
        public static bool IsFirstActionTypeInSequence(WqlConnectionManager connection, IResultObject taskSequencePackage, string className, string stepType)
        {
            // Fetches the stored sequence from the site on every call, so steps added in the
            // editor but not yet saved are not counted.
            return GetTaskStepsOfType(connection, GetTaskSequence(connection, taskSequencePackage), className, stepType).Count == 0;
        }

        /// <summary>
        /// The steps of that class and StepType in the sequence, groups searched; null without a sequence
        /// </summary>
        public static List<IResultObject> GetTaskStepsOfType(ConnectionManagerBase connection, IResultObject taskSequence, string className, string stepType)
        {
            if (taskSequence == null)
            {
                // A missing sequence gives null rather than an empty list.
                return null;
            }
            List<IResultObject> found = new List<IResultObject>();
            foreach (IResultObject step in taskSequence.GetArrayItems("Steps"))
            {
                // Groups are searched depth-first in step order, but a group is never itself
                // added, even when className names the group class.
                if (step.ContainsObjectClass("SMS_TaskSequence_Group"))
                {
                    found.AddRange(GetTaskStepsOfType(connection, step, className, stepType));
                }
                else if (step.ContainsObjectClass(className) && string.Equals(step["StepType"].StringValue, stepType, StringComparison.OrdinalIgnoreCase))
                {
                    found.Add(step);
                }
            }
            return found;
        }

        public static IResultObject CreateTaskSequenceGroup(WqlConnectionManager connection, string name, string description, bool enabled, bool continueOnError)
        {
            // An embedded object is not saved on its own; it is stored when it sits in a
            // sequence's Steps and that sequence is saved through SetSequence.
            IResultObject group = connection.CreateEmbeddedObjectInstance("SMS_TaskSequence_Group");
            group["Name"].StringValue = name;
            group["Description"].StringValue = description;
            group["Enabled"].BooleanValue = enabled;
            group["ContinueOnError"].BooleanValue = continueOnError;
            group["Condition"].ObjectValue = null;
            // The group starts with no condition and with an empty Steps array, so code that reads
            // Steps finds a list.
            group.SetArrayItems("Steps", new List<IResultObject>());
            return group;
        }

        #endregion

        #region Console folders

        public static int? GetFolderIdForPackage(WqlConnectionManager connection, string packageId)
        {
            // ObjectType 20 keeps only task sequence folder items, whose InstanceKey is the
            // PackageID. Gives the first item's folder ID, or null when the package has no folder
            // item.
            foreach (IResultObject item in connection.ExecuteQuery("SELECT * FROM SMS_ObjectContainerItem WHERE InstanceKey = " + Quote(packageId)
                + " AND ObjectType = " + (int)ContainerItemType.TaskSequence))
            {
                return item["ContainerNodeID"].IntegerValue;
            }
            return null;
        }

        public static IResultObject CreateConsoleFolderItem(WqlConnectionManager connection, string packageId, ContainerItemType itemType, int folderId)
        {
            // The item is saved on the site at once by Put, and the returned object is that saved
            // item.
            IResultObject item = connection.CreateInstance("SMS_ObjectContainerItem");
            item["InstanceKey"].StringValue = packageId;
            item["ObjectType"].IntegerValue = (int)itemType;
            item["ContainerNodeID"].IntegerValue = folderId;
            item.Put();
            return item;
        }

        public static IResultObject GetFolderById(WqlConnectionManager connection, int folderId)
        {
            // The folder ID is an int, so it goes into the query unquoted. Gives the first match,
            // or null.
            foreach (IResultObject folder in connection.ExecuteQuery("SELECT * FROM SMS_ObjectContainerNode WHERE ContainerNodeID = " + folderId))
            {
                return folder;
            }
            return null;
        }

        #endregion
    }
}
