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
        private static void FillCreateDialog(CreateTaskSequenceDialog dialog)
        {
            Site.Field<ComboBox>(dialog, "comboBoxBootImage").SelectedIndex = 1;
            Site.Field<TextBox>(dialog, "txtUserName").Text = @"TEST\deploy";
            Site.Field<TextBox>(dialog, "txtPwd1").Text = "secret";
            Site.Field<TextBox>(dialog, "txtPwd2").Text = "secret";
        }

        private static IResultObject NewTaskSequencePackage(WqlConnectionManager connection)
        {
            return Site.Query(connection, "SELECT * FROM SMS_TaskSequencePackage").Last();
        }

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
                Host.OpenEditor(connection, "T0100008", null).Dispose();
                Assert.Empty(dialogs.Messages);
            }

            connection = Site.Reload(connection);
            IResultObject package = NewTaskSequencePackage(connection);
            Assert.Equal("Custom Reboot Task Sequence - " + package["PackageID"].StringValue, package["Name"].StringValue);
            Assert.Equal("T0100001", package["BootImageID"].StringValue);
            IResultObject sequence = Site.Sequence(connection, package);
            Assert.Equal(new[] { "Step 1", "Deploy Operating System", "Step 3" }, Names(sequence));
            Assert.Equal(new[] { "Apply Operating System Image", "Local Config", "Install Updates", "Custom Reboot" }, Names(sequence.GetArrayItems("Steps")[1]));
            string xml = package["Sequence"].StringValue;
            Assert.DoesNotContain("XXX0000", xml);
            Assert.Contains(">T0100002<", xml);
            Assert.Contains(">T0100007<", xml);
            List<IResultObject> rebootSteps = sequence.GetArrayItems("Steps").SelectMany(g => g.GetArrayItems("Steps")).Where(s => s.ObjectClass == Host.RebootWmiClassName).ToList();
            Assert.Equal(3, rebootSteps.Count);
            Assert.All(rebootSteps, s => Assert.Equal(@"TEST\deploy", s["UserAccount"].StringValue));
            Assert.All(rebootSteps, s => Assert.Equal("T0100006", s["PackageID"].StringValue));
            Assert.Single(Site.Query(connection, "SELECT * FROM SMS_ObjectContainerItem WHERE ContainerNodeID = 7 AND InstanceKey = '" + package["PackageID"].StringValue + "'"));
        }

        [Fact]
        public void FirstRebootStepCancelledLeavesTheSiteAsItWas()
        {
            WqlConnectionManager connection = Site.Connect();
            using (Dialogs dialogs = new Dialogs()
                .Answer<ApplyDialog>(d => Site.Click(d, "buttonCancel"))
                .Answer<ApplyDialog>(d => Site.Click(d, "buttonOk")))
            {
                TaskSequenceEditorDialog editor = Host.OpenEditor(connection, "T0100008", null);
                CustomRebootAction page = (CustomRebootAction)((TabControl)editor.Controls[0]).TabPages[0].Controls[0];
                Assert.True(page.PropertyManager.PropertyList.ContainsKey("AlreadySetGroups"));
                Assert.False(page.PropertyManager["AlreadySetGroups"].BooleanValue);
            }
            Assert.Single(Site.Query(Site.Reload(connection), "SELECT * FROM SMS_TaskSequencePackage"));
        }
    }
}
