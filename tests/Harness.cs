using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CustomReboot.Tests
{
    /// <summary>
    /// Answers the modal dialogs that a job opens, as a user would: each answer waits until a form of its type is on
    /// top. Message boxes are closed and their texts kept; a form left unanswered is closed after a while and noted.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, also inside the message loop of a modal
        /// ShowDialog, which lets it answer dialogs while the test waits in them.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 50 };
        private readonly Queue<KeyValuePair<Type, Action<Form>>> answers = new Queue<KeyValuePair<Type, Action<Form>>>();
        private readonly HashSet<Form> seen = new HashSet<Form>();
        private Form waiting;
        private DateTime waitingSince;

        public readonly List<string> Messages = new List<string>();

        public Dialogs()
        {
            timer.Tick += OnTick;
            timer.Start();
        }

        /// <summary>
        /// Answers are used once each, in the order queued, and only when the form on top has
        /// exactly the queued type.
        /// </summary>
        public Dialogs Answer<T>(Action<T> answer) where T : Form
        {
            answers.Enqueue(new KeyValuePair<Type, Action<Form>>(typeof(T), form => answer((T)form)));
            return this;
        }

        private void OnTick(object sender, EventArgs e)
        {
            // Application.OpenForms lists forms in the order they opened, so the last visible one
            // is taken as the form on top.
            Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
            if (top == null)
            {
                return;
            }
            seen.Add(top);
            // Message boxes are recognized by type name and their text is read by reflection. They
            // never take an answer from the queue.
            if (top.GetType().Name == "MessageBoxForm")
            {
                Messages.Add((string)Site.Field<object>(top, "msgbox_text"));
                top.Close();
            }
            else if (answers.Count > 0 && answers.Peek().Key == top.GetType())
            {
                // answered after the tick, so that the timer ticks on in the dialogs that the answer opens
                Action<Form> answer = answers.Dequeue().Value;
                top.BeginInvoke((MethodInvoker)(() => answer(top)));
            }
            else if (top != waiting)
            {
                // A form that does not match the next answer starts a ten-second wait. If it is
                // still on top after that, it is closed and noted as unanswered.
                waiting = top;
                waitingSince = DateTime.Now;
            }
            else if (DateTime.Now - waitingSince > TimeSpan.FromSeconds(10))
            {
                Messages.Add("unanswered: " + top.GetType().Name);
                top.Close();
            }
        }

        /// <summary>Disposes the dialogs too, so that no finalizer of theirs runs in a later test.</summary>
        public void Dispose()
        {
            timer.Dispose();
            foreach (Form form in seen)
            {
                form.Dispose();
            }
        }
    }

    /// <summary>A copy of the tests' small site, connected as the console host connects it, with the install settings written.</summary>
    internal static class Site
    {
        public static readonly string Directory = Path.GetDirectoryName(typeof(Site).Assembly.Location);

        private static string siteFile;

        public static WqlConnectionManager Connect()
        {
            // Mono's WebBrowser engine stops whenever a browser is finalized, also under a browser being made: the
            // browsers of the tests before are finalized now, not while this one runs
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Install settings go to the machine registry, shared by every test, which is one
            // reason the assembly runs its tests one at a time.
            ConsoleHost.Program.InstallSettings(Directory);
            // Each Connect works on its own temporary copy, so saves in one test never reach
            // site.xml or another test.
            siteFile = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N") + ".xml");
            File.Copy(Path.Combine(Directory, "site.xml"), siteFile);
            return Reload();
        }

        /// <summary>Points an install setting of the given key at a new file holding the content.</summary>
        public static void Install(string key, string setting, string content)
        {
            string file = Path.Combine(Path.GetTempPath(), setting + "-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, content);
            Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + key, setting, file);
        }

        /// <summary>The site as its file holds it now.</summary>
        public static WqlConnectionManager Reload()
        {
            WqlConnectionManager connection = new WqlConnectionManager();
            connection.Connect(siteFile);
            return connection;
        }

        public static List<IResultObject> Query(WqlConnectionManager connection, string query)
        {
            return connection.ExecuteQuery(query).Cast<IResultObject>().ToList();
        }

        /// <summary>Adds a task sequence package holding the merge template, its reboot steps on the given package.</summary>
        public static string AddRebootSequence(WqlConnectionManager connection, string name, string rebootPackageId)
        {
            IResultObject package = IntegrationKitUtilities.CreateTaskSequencePackage(connection);
            package["Name"].StringValue = name;
            XmlDocument template = new XmlDocument();
            template.LoadXml(File.ReadAllText(Path.Combine(Directory, "RebootMergeTemplate.xml")).Replace("XXX00001", rebootPackageId));
            return IntegrationKitUtilities.SaveTaskSequenceToPackage(connection, IntegrationKitUtilities.CreateTaskSequenceFromXml(connection, template), package)["PackageID"].StringValue;
        }

        public static T Field<T>(object owner, string name)
        {
            // GetField with DeclaredOnly looks at one class at a time, and private fields of a
            // base class are not found from the derived type, hence the walk up the base types.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public static void Click(object owner, string buttonField)
        {
            Field<Button>(owner, buttonField).PerformClick();
        }

        public static void PressEscape(Form form)
        {
            // Calls the protected handler a key press would reach, so Escape takes the form's own
            // path instead of a button click.
            typeof(Form).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { Keys.Escape });
        }

        public static void ClickLink(object owner, string linkField)
        {
            LinkLabel link = Field<LinkLabel>(owner, linkField);
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }
    }
}
