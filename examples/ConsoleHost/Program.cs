// Example start: does the ConfigMgr console's part, and no more. It writes the install settings as the kit's installer
// would, connects the stand-in SMS Provider to a site file, and opens the extension as the console does: the Create
// Task Sequence dialog from the Task Sequences node (or a folder under it), or the Custom Reboot step's pages in the
// Task Sequence Editor.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.Win32;

namespace ConsoleHost
{
    public static class Program
    {
        /// <summary>
        /// WMI class used to make a new, empty step when no step name is given or no step in the
        /// sequence has that name.
        /// </summary>
        public const string RebootWmiClassName = "TorneVik_CustomRebootAction";

        [STAThread]
        public static int Main(string[] args)
        {
            // Accepts "create SITEFILE" with an optional folder id, or "edit SITEFILE PACKAGEID"
            // with an optional step name; "edit SITEFILE" alone is refused because args.Length is
            // only 2.
            if (args.Length < 2 || !(args[0] == "create" || (args[0] == "edit" && args.Length >= 3)))
            {
                Console.Error.WriteLine("usage: ConsoleHost create SITEFILE [FOLDERID]\n       ConsoleHost edit SITEFILE PACKAGEID [STEPNAME]");
                // Exit code 2 marks a usage error; 0 is returned only after the window has been
                // shown and closed.
                return 2;
            }
            // The settings are written before any page is built, so the registry paths name files
            // in the executable's own directory.
            InstallSettings(AppDomain.CurrentDomain.BaseDirectory);
            WqlConnectionManager connection = new WqlConnectionManager();
            connection.Connect(args[1]);
            // In create mode the folder id goes through int.Parse, which throws on non-numeric
            // text; in edit mode args[2] is the package id and args[3] the optional step name.
            Form window = args[0] == "create"
                ? (Form)OpenCreateDialog(connection, args.Length > 2 ? int.Parse(args[2]) : (int?)null)
                : OpenEditor(connection, args[2], args.Length > 3 ? args[3] : null);
            // Modal, so Main returns once the window closes, whether by OK or Cancel.
            window.ShowDialog();
            return 0;
        }

        /// <summary>Writes the registry values that the kit's installer puts down.</summary>
        public static void InstallSettings(string installDirectory)
        {
            // Registry.SetValue creates this key if it is absent; writing under HKEY_LOCAL_MACHINE
            // needs write access to that hive, or the call throws.
            const string key = @"HKEY_LOCAL_MACHINE\SOFTWARE\TorneVik\CustomReboot";
            Registry.SetValue(key, "InstallationDirectory", installDirectory);
            Registry.SetValue(key, "XMLConfigurationFile", Path.Combine(installDirectory, "CustomRebootConfig.xml"));
            Registry.SetValue(key, "RebootTaskSequenceMergeTemplate", Path.Combine(installDirectory, "RebootMergeTemplate.xml"));
            Registry.SetValue(key, "RebootTaskSequenceFullTemplate", Path.Combine(installDirectory, "RebootFullTemplate.xml"));
            Registry.SetValue(key, "RebootTaskSequenceFullTemplateWithLCSteps", Path.Combine(installDirectory, "RebootFullTemplateWithLC.xml"));
            Registry.SetValue(key, "DefaultPackageName", "TorneVik Custom Reboot");
        }

        /// <summary>The dialog as the console opens it on the Task Sequences node, or on the folder with that id.</summary>
        public static CreateTaskSequenceDialog OpenCreateDialog(WqlConnectionManager connection, int? folderId)
        {
            SmsPageData pageData = new SmsPageData { ConnectionManager = connection };
            // With no folder id, PropertyManager stays unset, which is the Task Sequences node
            // case.
            if (folderId.HasValue)
            {
                // The id is concatenated into the WQL as a number. If several rows match, the last
                // one wins. If none match, PropertyManager stays unset, just as with no folder.
                foreach (IResultObject folder in connection.ExecuteQuery("SELECT * FROM SMS_ObjectContainerNode WHERE ContainerNodeID = " + folderId.Value))
                {
                    pageData.PropertyManager = folder;
                }
            }
            CreateTaskSequenceDialog dialog = new CreateTaskSequenceDialog();
            dialog.Initialize(typeof(CreateTaskSequenceDialog).Assembly, new SmsFormData(), pageData);
            return dialog;
        }

        /// <summary>
        /// The Task Sequence Editor on the package's sequence, showing the pages of the step named stepName, else of a
        /// new Custom Reboot step. OK applies the page and saves the step into the sequence; Cancel discards.
        /// </summary>
        public static TaskSequenceEditorDialog OpenEditor(WqlConnectionManager connection, string packageId, string stepName)
        {
            // An unknown package id throws ArgumentException here, before any window is built.
            IResultObject package = GetPackage(connection, packageId);
            // The sequence is read only when a step name is given; FindStep returns the first
            // match in depth-first order through groups.
            IResultObject step = stepName == null ? null : FindStep(GetSequence(connection, package), stepName);
            if (step == null)
            {
                step = connection.CreateEmbeddedObjectInstance(RebootWmiClassName);
                // Clearing the name makes SaveStep append the new step instead of trying to
                // replace one.
                stepName = null;
            }

            TaskSequenceEditorDialog editor = new TaskSequenceEditorDialog();
            editor.Text = package["Name"].StringValue + " Task Sequence Editor";
            editor.ClientSize = new Size(430, 470);
            SmsPageData pageData = new SmsPageData
            {
                ConnectionManager = connection,
                PropertyManager = step,
                EditorDialog = editor,
                EditorNode = new TaskSequenceEditorNode { NodeId = "1" }
            };
            // Both pages are built on the same pageData, so they edit the same step object.
            CustomRebootAction page = new CustomRebootAction(pageData) { Dock = DockStyle.Fill };
            CustomRebootOptions options = new CustomRebootOptions(pageData) { Dock = DockStyle.Fill };

            TabControl tabs = new TabControl { Location = new Point(0, 0), Size = new Size(430, 430) };
            tabs.TabPages.Add(new TabPage("Properties"));
            tabs.TabPages[0].Controls.Add(page);
            // The second tab's caption comes from the options page itself.
            tabs.TabPages.Add(new TabPage(options.Title));
            tabs.TabPages[1].Controls.Add(options);
            Button ok = new Button { Text = "OK", Location = new Point(264, 438), Size = new Size(75, 25) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(345, 438), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            // The OK button has no DialogResult of its own, so the editor stays open when Apply
            // returns false. Only after Apply succeeds and SaveStep returns does setting
            // DialogResult close the modal window.
            ok.Click += delegate
            {
                if (page.Apply())
                {
                    SaveStep(connection, packageId, step, stepName);
                    editor.DialogResult = DialogResult.OK;
                }
            };
            editor.Controls.AddRange(new Control[] { tabs, ok, cancel });
            // Esc and the Cancel button close the editor without calling SaveStep, so nothing is
            // written to the site.
            editor.CancelButton = cancel;
            return editor;
        }

        /// <summary>Puts the step into the package's sequence as the site holds it now, in place of the step it was, and saves it.</summary>
        private static void SaveStep(WqlConnectionManager connection, string packageId, IResultObject step, string stepName)
        {
            // The package and sequence are read again at save time rather than reused from when
            // the editor opened, so the step is put into the sequence as the site holds it now.
            IResultObject package = GetPackage(connection, packageId);
            IResultObject sequence = GetSequence(connection, package);
            // A new step skips ReplaceStep. A named step that is no longer found in the current
            // sequence is also appended at the top level, after the last step.
            if (stepName == null || !ReplaceStep(sequence, stepName, step))
            {
                List<IResultObject> steps = sequence.GetArrayItems("Steps");
                steps.Add(step);
                sequence.SetArrayItems("Steps", steps);
            }
            // SetSequence writes the whole sequence back to the package, not only the changed
            // step.
            connection.ExecuteMethod("SMS_TaskSequencePackage", "SetSequence",
                new Dictionary<string, object> { { "TaskSequencePackage", package }, { "TaskSequence", sequence } });
        }

        private static IResultObject GetPackage(WqlConnectionManager connection, string packageId)
        {
            // The id is placed inside quotes in the WQL, and only the first row returned is used.
            foreach (IResultObject package in connection.ExecuteQuery("SELECT * FROM SMS_TaskSequencePackage WHERE PackageID = '" + packageId + "'"))
            {
                return package;
            }
            throw new ArgumentException("No task sequence package " + packageId + " in the site");
        }

        public static IResultObject GetSequence(WqlConnectionManager connection, IResultObject package)
        {
            // GetSequence answers with an output object, and the sequence is its single embedded
            // "TaskSequence" item.
            return connection.ExecuteMethod("SMS_TaskSequencePackage", "GetSequence",
                new Dictionary<string, object> { { "TaskSequencePackage", package } }).GetSingleItem("TaskSequence");
        }

        private static IResultObject FindStep(IResultObject parent, string stepName)
        {
            foreach (IResultObject step in parent.GetArrayItems("Steps"))
            {
                // Groups are searched recursively and their own names are never compared, so a
                // group named stepName is not returned. A group without a match yields null and
                // the loop moves on.
                IResultObject found = step.ContainsObjectClass("SMS_TaskSequence_Group") ? FindStep(step, stepName)
                    : (step["Name"].StringValue == stepName ? step : null);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static bool ReplaceStep(IResultObject parent, string stepName, IResultObject newStep)
        {
            // Replaces only the first match in depth-first order. Only the level that holds the
            // match is written back with SetArrayItems.
            List<IResultObject> steps = parent.GetArrayItems("Steps");
            for (int i = 0; i < steps.Count; i++)
            {
                if (steps[i].ContainsObjectClass("SMS_TaskSequence_Group"))
                {
                    if (ReplaceStep(steps[i], stepName, newStep))
                    {
                        return true;
                    }
                }
                else if (steps[i]["Name"].StringValue == stepName)
                {
                    steps[i] = newStep;
                    parent.SetArrayItems("Steps", steps);
                    return true;
                }
            }
            // False tells SaveStep that nothing was replaced, so it appends the step instead.
            return false;
        }
    }
}
