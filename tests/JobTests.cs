/*
 * Each test drives the custom reboot step's editor or create dialog through the console host
 * against a fresh copy of the site file, then reloads the site from that file and checks what was
 * saved. Site.Connect copies the file anew, so tests share no site state. The Dialogs answers are
 * queued by form type and used in the order the forms come to the top, so the queue must match the
 * order the job opens its dialogs. Message-box texts and forms left unanswered both land in
 * Dialogs.Messages, so an empty list means neither happened.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Utilities;
using Xunit;
using Host = ConsoleHost.Program;

namespace CustomReboot.Tests
{
    /// <summary>Each job run from the class that the console creates, as the example host joins it.</summary>
    public class JobTests
    {
        /// <summary>
        /// Fills only the fields the create dialog needs to accept Create, with matching passwords;
        /// the tests that use it expect boot image index 1 to save as BootImageID T0100001.
        /// </summary>
        internal static void FillCreateDialog(CreateTaskSequenceDialog dialog)
        {
            Site.Field<ComboBox>(dialog, "comboBoxBootImage").SelectedIndex = 1;
            Site.Field<TextBox>(dialog, "txtUserName").Text = @"TEST\deploy";
            Site.Field<TextBox>(dialog, "txtPwd1").Text = "secret";
            Site.Field<TextBox>(dialog, "txtPwd2").Text = "secret";
        }

        /// <summary>
        /// SelectedItem is set by display text, so each string must equal an item in the combo box;
        /// a text that matches no item leaves the selection unchanged.
        /// </summary>
        internal static void FillCreateDialogWithImage(CreateTaskSequenceDialog dialog)
        {
            FillCreateDialog(dialog);
            Site.Field<ComboBox>(dialog, "cmbOSPackage").SelectedItem = "Windows Server Image";
            Site.Field<ComboBox>(dialog, "cmbSysprepPackage").SelectedItem = "Windows Sysprep Files";
        }

        /// <summary>
        /// Relies on the stub's ordering: Save appends new instances at the end of the list, and
        /// queries keep list order, so Last is the most recently added task sequence package.
        /// </summary>
        private static IResultObject NewTaskSequencePackage(WqlConnectionManager connection)
        {
            return Site.Query(connection, "SELECT * FROM SMS_TaskSequencePackage").Last();
        }

        /// <summary>
        /// Returns the names of a sequence's or a group's direct child steps; on a sequence these
        /// are the group names.
        /// </summary>
        private static List<string> Names(IResultObject parent)
        {
            return parent.GetArrayItems("Steps").Select(s => s["Name"].StringValue).ToList();
        }

        [Fact]
        public void FirstRebootStepCreatesMergedTaskSequence()
        {
            WqlConnectionManager connection = Site.Connect();
            using (Dialogs dialogs = new Dialogs()
                .Answer<ApplyDialog>(d => Site.Click(d, "buttonOk"))
                .Answer<CreateTaskSequenceDialog>(d => { FillCreateDialog(d); Site.Click(d, "btnCreate"); })
                .Answer<FileViewer>(d => Site.Click(d, "buttonOk")))
            {
                // The editor is disposed without being shown, because the queued dialogs open
                // during OpenEditor itself; the timer answers them only while their modal loops
                // run.
                Host.OpenEditor(connection, "T0100008", null).Dispose();
                Assert.Empty(dialogs.Messages);
            }

            // A new connection reads what Put wrote to the site file, so the checks below see the
            // saved state rather than objects held in memory.
            connection = Site.Reload();
            IResultObject package = NewTaskSequencePackage(connection);
            // The name ends with the PackageID the new package was given when saved.
            Assert.Equal("Custom Reboot Task Sequence - " + package["PackageID"].StringValue, package["Name"].StringValue);
            Assert.Equal("T0100001", package["BootImageID"].StringValue);
            IResultObject sequence = Host.GetSequence(connection, package);
            Assert.Equal(new[] { "Step 1", "Deploy Operating System", "Step 3" }, Names(sequence));
            // The second group holds the template's steps, with the new Custom Reboot step
            // appended last.
            Assert.Equal(new[] { "Apply Operating System Image", "Local Config", "Install Updates", "Custom Reboot" }, Names(sequence.GetArrayItems("Steps")[1]));
            string xml = package["Sequence"].StringValue;
            // Every placeholder ID from the template has been replaced, and the site's own package
            // IDs appear as element text.
            Assert.DoesNotContain("XXX0000", xml);
            Assert.Contains(">T0100002<", xml);
            Assert.Contains(">T0100007<", xml);
            // Reboot steps are gathered from the children of every top-level group; all three take
            // the account entered in the create dialog and point at package T0100006.
            List<IResultObject> rebootSteps = sequence.GetArrayItems("Steps").SelectMany(g => g.GetArrayItems("Steps")).Where(s => s.ObjectClass == Host.RebootWmiClassName).ToList();
            Assert.Equal(3, rebootSteps.Count);
            Assert.All(rebootSteps, s => Assert.Equal(@"TEST\deploy", s["UserAccount"].StringValue));
            Assert.All(rebootSteps, s => Assert.Equal("T0100006", s["PackageID"].StringValue));
            // The new package must be placed exactly once in the folder with node ID 7.
            Assert.Single(Site.Query(connection, "SELECT * FROM SMS_ObjectContainerItem WHERE ContainerNodeID = 7 AND InstanceKey = '" + package["PackageID"].StringValue + "'"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FirstRebootStepCancelledLeavesTheSiteAsItWas(bool escape)
        {
            WqlConnectionManager connection = Site.Connect();
            using (Dialogs dialogs = new Dialogs()
                .Answer<ApplyDialog>(d => { if (escape) Site.PressEscape(d); else Site.Click(d, "buttonCancel"); })
                .Answer<ApplyDialog>(d => Site.Click(d, "buttonOk")))
            {
                using (TaskSequenceEditorDialog editor = Host.OpenEditor(connection, "T0100008", null))
                {
                    // The custom reboot page is the first control on the first tab of the editor's
                    // tab control.
                    CustomRebootAction page = (CustomRebootAction)((TabControl)editor.Controls[0]).TabPages[0].Controls[0];
                    Assert.True(page.PropertyManager.PropertyList.ContainsKey("AlreadySetGroups"));
                    Assert.False(page.PropertyManager["AlreadySetGroups"].BooleanValue);
                }
                Assert.Empty(dialogs.Messages);
            }
            // Exactly one task sequence package remains after the reload, so cancelling the first
            // step created none.
            Assert.Single(Site.Query(Site.Reload(), "SELECT * FROM SMS_TaskSequencePackage"));
        }

        [Fact]
        public void AnotherRebootStepInsertsGroupBeforeLastGroup()
        {
            WqlConnectionManager connection = Site.Connect();
            // The added sequence already has reboot steps, so opening it takes the path for a
            // later reboot step rather than the create dialog.
            string packageId = Site.AddRebootSequence(connection, "Rebooting", "T0100006");
            using (Dialogs dialogs = new Dialogs().Answer<ApplyDialog>(d => Site.Click(d, "buttonOk")))
            {
                Host.OpenEditor(connection, packageId, null).Dispose();
                Assert.Empty(dialogs.Messages);
            }

            connection = Site.Reload();
            IResultObject sequence = Host.GetSequence(connection, Site.Query(connection, "SELECT * FROM SMS_TaskSequencePackage WHERE PackageID = '" + packageId + "'")[0]);
            List<IResultObject> groups = sequence.GetArrayItems("Steps");
            // The new group is inserted before the last one. The old last group, which holds Reset
            // Reboot Step, moves from third to fourth place.
            Assert.Equal(new[] { "Step 1", "Deploy Operating System", "Step 3", "Step 4" }, Names(sequence));
            // Each group's condition value follows its new position, so the moved last group now
            // tests for 4.
            Assert.Equal(new[] { "1", "2", "3", "4" }, groups.Select(g => g.GetSingleItem("Condition").GetArrayItems("Operands")[0]["Value"].StringValue));
            IResultObject newStep = Assert.Single(groups[2].GetArrayItems("Steps"));
            Assert.Equal(Host.RebootWmiClassName, newStep.ObjectClass);
            Assert.Equal("T0100006", newStep["PackageID"].StringValue);
            Assert.Equal("Reset Reboot Step", Assert.Single(groups[3].GetArrayItems("Steps"))["Name"].StringValue);
        }

        [Fact]
        public void EditRebootStepAppliesItsProperties()
        {
            WqlConnectionManager connection = Site.Connect();
            // The reboot package is left empty in the template here; the assert at the end expects
            // the edited step to be saved with T0100006 anyway.
            string packageId = Site.AddRebootSequence(connection, "Rebooting", "");
            using (Dialogs dialogs = new Dialogs().Answer<TaskSequenceEditorDialog>(editor =>
            {
                CustomRebootAction page = (CustomRebootAction)((TabControl)editor.Controls[0]).TabPages[0].Controls[0];
                Assert.Equal("Reset Reboot Step", Site.Field<TextBox>(page, "textBoxName").Text);
                Assert.Equal("Reset the reboot step variable", Site.Field<CheckBox>(page, "cbSetRebootStep").Text);
                Site.Field<TextBox>(page, "textBoxAccount").Text = @"TEST\deploy";
                Site.Field<TextBox>(page, "textBoxPwd1").Text = "secret";
                Site.Field<TextBox>(page, "textBoxPwd2").Text = "secret";
                editor.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            }))
            {
                // Giving a step name makes OpenEditor open on that step; the queued answer runs
                // once the editor is on top and closes it with OK.
                Assert.Equal(DialogResult.OK, Host.OpenEditor(connection, packageId, "Reset Reboot Step").ShowDialog());
                Assert.Empty(dialogs.Messages);
            }

            connection = Site.Reload();
            IResultObject step = Host.GetSequence(connection, Site.Query(connection, "SELECT * FROM SMS_TaskSequencePackage WHERE PackageID = '" + packageId + "'")[0])
                .GetArrayItems("Steps")[2].GetArrayItems("Steps")[0];
            Assert.Equal(@"TEST\deploy", step["UserAccount"].StringValue);
            Assert.Equal("secret", step["UserPassword"].StringValue);
            // The Reset step type comes from the checked reset box, whose text is asserted before
            // the edit.
            Assert.Equal("Reset", step["StepType"].StringValue);
            Assert.Equal("T0100006", step["PackageID"].StringValue);
        }

        /// <summary>
        /// Each case breaks one rule: the account has no Domain\ part, the passwords differ, or the
        /// passwords are blank after trimming.
        /// </summary>
        [Theory]
        [InlineData("deploy", "secret", "secret")]
        [InlineData(@"TEST\deploy", "secret", "other")]
        [InlineData(@"TEST\deploy", " ", " ")]
        public void EditRebootStepRefusesInvalidAccount(string account, string password1, string password2)
        {
            WqlConnectionManager connection = Site.Connect();
            string packageId = Site.AddRebootSequence(connection, "Rebooting", "T0100006");
            string before = Site.Query(connection, "SELECT * FROM SMS_TaskSequencePackage WHERE PackageID = '" + packageId + "'")[0]["Sequence"].StringValue;
            using (Dialogs dialogs = new Dialogs()
                .Answer<TaskSequenceEditorDialog>(editor =>
                {
                    CustomRebootAction page = (CustomRebootAction)((TabControl)editor.Controls[0]).TabPages[0].Controls[0];
                    Site.Field<TextBox>(page, "textBoxAccount").Text = account;
                    Site.Field<TextBox>(page, "textBoxPwd1").Text = password1;
                    Site.Field<TextBox>(page, "textBoxPwd2").Text = password2;
                    // OK is refused with one message box and the editor stays open, so the second
                    // answer cancels it.
                    editor.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                })
                .Answer<TaskSequenceEditorDialog>(editor => editor.CancelButton.PerformClick()))
            {
                Assert.Equal(DialogResult.Cancel, Host.OpenEditor(connection, packageId, "Reset Reboot Step").ShowDialog());
                Assert.Equal(new[] { "Some fields are not valid. Enter a name, an account in the form Domain\\User and matching passwords." }, dialogs.Messages);
            }
            // The stored sequence must be byte-for-byte what it was before the refused edit.
            Assert.Equal(before, Site.Query(Site.Reload(), "SELECT * FROM SMS_TaskSequencePackage WHERE PackageID = '" + packageId + "'")[0]["Sequence"].StringValue);
        }

        [Fact]
        public void HelpLinksAndButtonShowTheirHelp()
        {
            WqlConnectionManager connection = Site.Connect();
            string packageId = Site.AddRebootSequence(connection, "Rebooting", "T0100006");
            List<string> titles = new List<string>();
            // The answers follow the order the help opens: the page's help link shows a
            // FileViewer, then the create dialog's help button shows another before it is
            // cancelled.
            using (Dialogs dialogs = new Dialogs()
                .Answer<FileViewer>(viewer => { titles.Add(viewer.Text); viewer.Close(); })
                .Answer<CreateTaskSequenceDialog>(dialog => Site.Click(dialog, "btnHelp"))
                .Answer<FileViewer>(viewer => { titles.Add(viewer.Text); viewer.Close(); })
                .Answer<CreateTaskSequenceDialog>(dialog => Site.Click(dialog, "btnCancel")))
            {
                using (TaskSequenceEditorDialog editor = Host.OpenEditor(connection, packageId, "Reset Reboot Step"))
                {
                    CustomRebootAction page = (CustomRebootAction)((TabControl)editor.Controls[0]).TabPages[0].Controls[0];
                    Site.ClickLink(page, "linkHelp");
                    // This link shows a message box rather than a FileViewer, so its text is
                    // checked through Messages.
                    Site.ClickLink(page, "linkUserAccountHelp");
                }
                Assert.Equal(DialogResult.Cancel, Host.OpenCreateDialog(connection, null).ShowDialog());
                Assert.Equal(new[] { "Help", "Create Task Sequence Help" }, titles);
                Assert.StartsWith("The account must be a domain account", Assert.Single(dialogs.Messages));
            }
        }

        [Fact]
        public void OptionsPageIsTitledOptions()
        {
            WqlConnectionManager connection = Site.Connect();
            string packageId = Site.AddRebootSequence(connection, "Rebooting", "T0100006");
            using (TaskSequenceEditorDialog editor = Host.OpenEditor(connection, packageId, "Reset Reboot Step"))
            {
                // The second tab of the step editor is the options page.
                Assert.Equal("Options", ((TabControl)editor.Controls[0]).TabPages[1].Text);
            }
        }

        [Fact]
        public void CreateFromConsoleMakesTaskSequenceInFolder()
        {
            WqlConnectionManager connection = Site.Connect();
            using (Dialogs dialogs = new Dialogs()
                .Answer<CreateTaskSequenceDialog>(d =>
                {
                    FillCreateDialogWithImage(d);
                    Site.Field<TextBox>(d, "txtTaskSequenceName").Text = "Web Servers";
                    Site.Click(d, "btnCreate");
                })
                .Answer<FileViewer>(d => Site.Click(d, "buttonOk")))
            {
                // Passing 7 as the folder makes the new package land in that folder.
                Assert.Equal(DialogResult.OK, Host.OpenCreateDialog(connection, 7).ShowDialog());
                Assert.Empty(dialogs.Messages);
            }

            connection = Site.Reload();
            IResultObject package = NewTaskSequencePackage(connection);
            Assert.StartsWith("Web Servers - T01", package["Name"].StringValue);
            Assert.Equal("T0100001", package["BootImageID"].StringValue);
            // The create path saves a Duration of 360, which this test alone checks.
            Assert.Equal(360, package["Duration"].IntegerValue);
            IResultObject sequence = Host.GetSequence(connection, package);
            Assert.Equal(new[] { "Step 1", "Deploy Operating System", "Step 3" }, Names(sequence));
            List<IResultObject> groups = sequence.GetArrayItems("Steps");
            Assert.Equal("cm01.test.local", groups[0].GetArrayItems("Steps")[0]["SiteServer"].StringValue);
            IResultObject apply = groups[1].GetArrayItems("Steps")[0];
            // Unlike the sequence made from the editor, this group has no Install Updates step.
            Assert.Equal(new[] { "Apply Operating System Image", "Local Config", "Custom Reboot" }, Names(groups[1]));
            Assert.Equal("T0100002", apply["ImagePackageID"].StringValue);
            Assert.Equal("T0100004", apply["ConfigFilePackage"].StringValue);
            Assert.DoesNotContain("XXX0000", package["Sequence"].StringValue);
            Assert.Single(Site.Query(connection, "SELECT * FROM SMS_ObjectContainerItem WHERE ContainerNodeID = 7 AND InstanceKey = '" + package["PackageID"].StringValue + "'"));
        }
    }
}
