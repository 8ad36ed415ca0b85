/*
 * Tests the rules that the custom reboot task-sequence code relies on: domain account validation,
 * merging a sequence into a template, package ID replacement, reboot group renumbering, and the
 * error paths of the editor and create dialogs. Each test gets a connection from Site.Connect.
 * Where a dialog or message box can appear, the call runs inside a Dialogs scope whose recorded
 * Messages are asserted afterwards, and Answer callbacks drive the modal forms that open. Registry
 * values under the install key choose which template, configuration file or default package the
 * code reads, so they are written before the call that reads them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.Win32;
using Utilities;
using Xunit;
using Host = ConsoleHost.Program;

namespace CustomReboot.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE where the tests store settings, through
        /// Site.Install or by prefixing the hive and calling Registry.SetValue.
        /// </summary>
        private const string InstallKey = @"SOFTWARE\TorneVik\CustomReboot";

        /// <summary>
        /// LoadXml throws on malformed text, so every literal passed here must be well-formed XML.
        /// </summary>
        private static XmlDocument Xml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        /// <summary>
        /// Nests the given Package elements under CustomRebootOptions/PackageIdReplacement, where
        /// the replacement code looks up placeholder IDs.
        /// </summary>
        private static XmlDocument Config(string packages)
        {
            return Xml("<c><CustomRebootOptions><PackageIdReplacement>" + packages + "</PackageIdReplacement></CustomRebootOptions></c>");
        }

        /// <summary>
        /// An account is valid only with text on both sides of exactly one backslash. For example,
        /// TEST\deploy\x fails because of its second backslash, and \deploy fails because the
        /// domain part is empty.
        /// </summary>
        [Theory]
        [InlineData(@"TEST\deploy", true)]
        [InlineData("deploy", false)]
        [InlineData(@"\deploy", false)]
        [InlineData(@"TEST\", false)]
        [InlineData(@"TEST\deploy\x", false)]
        public void DomainUserNameIsDomainBackslashUser(string account, bool valid)
        {
            Assert.Equal(valid, IntegrationKitUtilities.IsValidDomainUserName(account));
        }

        [Fact]
        public void MergeNeedsDeployOperatingSystemGroupForTheSequenceSteps()
        {
            // The template below has no "Deploy Operating System" group, so the merge is expected
            // to return null.
            XmlDocument sequence = Xml("<sequence><step name='Install Updates'/></sequence>");
            Assert.Null(CustomRebootUtils.MergeTaskSequencesForCustomReboot(sequence, Xml("<sequence><group name='Step 1'/></sequence>")));

            sequence = Xml("<sequence><step name='Install Updates'/></sequence>");
            // The incoming "Install Updates" step lands inside the group, between its existing
            // Apply and Reboot steps.
            XmlDocument merged = CustomRebootUtils.MergeTaskSequencesForCustomReboot(sequence,
                Xml("<sequence><group name='Step 1'/><group name='Deploy Operating System'><step name='Apply'/><step name='Reboot'/></group></sequence>"));
            Assert.Equal("Apply,Install Updates,Reboot", string.Join(",", merged.SelectNodes("/sequence/group[2]/step").Cast<XmlNode>().Select(n => n.Attributes["name"].Value)));
            // The merged step must not also remain at the root of the result.
            Assert.Null(merged.SelectSingleNode("/sequence/step"));

            // the sequence's partitioning takes the place of the modeled one in "Step 3", also inside a subgroup
            sequence = Xml("<sequence><step name='Disks' type='SMS_TaskSequence_PartitionDiskAction'/></sequence>");
            // Replacing the template's partition step is expected to happen without any message to
            // the user.
            using (Dialogs dialogs = new Dialogs())
            {
                merged = CustomRebootUtils.MergeTaskSequencesForCustomReboot(sequence, Xml("<sequence><group name='Deploy Operating System'><step name='Reboot'/></group>"
                    + "<group name='Step 3'><group name='Prepare'><step name='Modeled' type='SMS_TaskSequence_PartitionDiskAction'/></group></group></sequence>"));
                Assert.Empty(dialogs.Messages);
            }
            // The sequence's "Disks" step takes the place of the modeled partition step inside the
            // nested "Prepare" group.
            Assert.Equal("Disks", merged.SelectSingleNode("/sequence/group[@name='Step 3']/group/step/@name").Value);
        }

        [Fact]
        public void PackageIdsAreReplacedOnlyForOnePackageOfThatName()
        {
            WqlConnectionManager connection = Site.Connect();
            // Saves a second package titled "TorneVik OEM Toolkit", so that title now names more
            // than one package at the site.
            IResultObject twin = connection.CreateInstance("SMS_Package");
            twin["Name"].StringValue = "TorneVik OEM Toolkit";
            twin.Put();
            XmlDocument fixedXml = CustomRebootUtils.FixPackageReferencesInTaskSequence(connection,
                Xml("<sequence><step><variable>XXX00001</variable><variable>XXX00002</variable></step></sequence>"),
                Config("<Package ID='XXX00001' Title='TorneVik Custom Reboot' PackageType='Regular'/><Package ID='XXX00002' Title='TorneVik OEM Toolkit' PackageType='Regular'/>"));
            // Only XXX00001, whose title names a single package, is replaced by a site ID.
            // XXX00002 stays unchanged because its title is no longer unique.
            Assert.Equal("T0100006,XXX00002", string.Join(",", fixedXml.SelectNodes("//variable").Cast<XmlNode>().Select(n => n.InnerText)));
        }

        [Fact]
        public void UnknownPackageTypeInConfigStopsTheReplacement()
        {
            WqlConnectionManager connection = Site.Connect();
            // A PackageType of 'Driver' is expected to be rejected, which aborts the whole
            // replacement.
            XmlDocument config = Config("<Package ID='XXX00001' Title='TorneVik Custom Reboot' PackageType='Driver'/>");
            using (Dialogs dialogs = new Dialogs())
            {
                Assert.Null(CustomRebootUtils.FixPackageReferencesInTaskSequence(connection, Xml("<sequence><step>XXX00001</step></sequence>"), config));
                // The failure is reported once, with a message naming the method, and the method
                // returns null instead of a partial document.
                Assert.StartsWith("Exception occurred in FixPackageReferencesInTaskSequence()", Assert.Single(dialogs.Messages));
            }
            // A single-ID lookup against the same configuration also returns null instead of
            // throwing.
            Assert.Null(CustomRebootUtils.GetPackageIdFromReplacementString(connection, config, "XXX00001"));
        }

        [Fact]
        public void InsertRebootGroupRenumbersNestedGroups()
        {
            WqlConnectionManager connection = Site.Connect();
            CustomRebootUtils utils = new CustomRebootUtils();
            // Builds a "Servers" group that holds a "Step 2" group, which runs only when
            // RebootStep equals 2.
            IResultObject outer = IntegrationKitUtilities.CreateTaskSequenceGroup(connection, "Servers", "", true, false);
            IResultObject inner = utils.AddVariableCondition(connection, IntegrationKitUtilities.CreateTaskSequenceGroup(connection, "Step 2", "", true, false), "RebootStep", "2", "equals");
            outer.SetArrayItems("Steps", new List<IResultObject> { inner });
            IResultObject sequence = connection.CreateEmbeddedObjectInstance("SMS_TaskSequence");
            sequence.SetArrayItems("Steps", new List<IResultObject> { outer });
            IResultObject newGroup = IntegrationKitUtilities.CreateTaskSequenceGroup(connection, "Step 2", "", true, true);

            // Inserts the new group as step 2 and moves the existing step 2 to step 3.
            utils.InsertRebootGroupInTaskSequence(sequence, newGroup, "2", "3");

            List<IResultObject> groups = sequence.GetArrayItems("Steps")[0].GetArrayItems("Steps");
            // The new group goes in front of the old one inside the nested "Servers" group, not at
            // the top level of the sequence.
            Assert.Same(newGroup, groups[0]);
            Assert.Equal("Step 3", groups[1]["Name"].StringValue);
            // Renumbering rewrites both the group name and the value in its RebootStep condition.
            Assert.Equal("3", groups[1].GetSingleItem("Condition").GetArrayItems("Operands")[0]["Value"].StringValue);
        }

        [Fact]
        public void EditorTitleNamingTwoPackagesShowsNoMatch()
        {
            WqlConnectionManager connection = Site.Connect();
            // Adds a second task sequence package, giving the two that the count at the end
            // expects.
            Site.AddRebootSequence(connection, "Server Deployment", "T0100006");
            using (Dialogs dialogs = new Dialogs())
            {
                using (Form editor = Host.OpenEditor(connection, "T0100008", null))
                {
                    // Reaches the editor's first tab page to inspect its private controls through
                    // Site.Field.
                    CustomRebootAction page = (CustomRebootAction)((TabControl)editor.Controls[0]).TabPages[0].Controls[0];
                    Assert.False(Site.Field<TextBox>(page, "textBoxName").Visible);
                }
                Assert.Empty(dialogs.Messages);
            }
            // Opening the editor must not create or remove any package.
            Assert.Equal(2, Site.Query(connection, "SELECT * FROM SMS_TaskSequencePackage").Count);
        }

        [Fact]
        public void StepWithoutPackageNeedsTheDefaultPackage()
        {
            WqlConnectionManager connection = Site.Connect();
            string packageId = Site.AddRebootSequence(connection, "Rebooting", "");
            // Points the default package setting at a name that no package has.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + InstallKey, "DefaultPackageName", "Missing Package");
            using (Dialogs dialogs = new Dialogs())
            {
                // Opening the editor on a step that has no package of its own falls back to the
                // default package. The missing default should produce exactly one message.
                Host.OpenEditor(connection, packageId, "Reset Reboot Step").Dispose();
                Assert.StartsWith("The Custom Reboot package \"Missing Package\" was not found", Assert.Single(dialogs.Messages));
            }
        }

        [Fact]
        public void CreateKeepsTemplateStepsThatAConfigItemNames()
        {
            WqlConnectionManager connection = Site.Connect();
            // Installs the shipped configuration file with its "BiosConfig" text changed to
            // "Config" before the create dialog reads it.
            Site.Install(InstallKey, "XMLConfigurationFile", File.ReadAllText(Path.Combine(Site.Directory, "CustomRebootConfig.xml")).Replace("BiosConfig", "Config"));
            // The first callback fills in the create dialog and submits it, and the second accepts
            // the file viewer that follows.
            using (Dialogs dialogs = new Dialogs()
                .Answer<CreateTaskSequenceDialog>(d => { JobTests.FillCreateDialogWithImage(d); Site.Click(d, "btnCreate"); })
                .Answer<FileViewer>(d => Site.Click(d, "buttonOk")))
            {
                Assert.Equal(DialogResult.OK, Host.OpenCreateDialog(connection, null).ShowDialog());
                Assert.Empty(dialogs.Messages);
            }
            // Reads the packages again through Site.Reload. The newest one must keep the template
            // step named "Local Config".
            Assert.Contains("name=\"Local Config\"", Site.Query(Site.Reload(), "SELECT * FROM SMS_TaskSequencePackage").Last()["Sequence"].StringValue);
        }

        [Fact]
        public void CreateStopsWhenTheTemplateDoesNotLoad()
        {
            WqlConnectionManager connection = Site.Connect();
            // Stores text that is not a template, so creating the sequence cannot load it.
            Site.Install(InstallKey, "RebootTaskSequenceFullTemplateWithLCSteps", "not a template");
            // After the failed create, the dialog is shown again and the second callback cancels
            // it.
            using (Dialogs dialogs = new Dialogs()
                .Answer<CreateTaskSequenceDialog>(d => { JobTests.FillCreateDialogWithImage(d); Site.Click(d, "btnCreate"); })
                .Answer<CreateTaskSequenceDialog>(d => Site.Click(d, "btnCancel")))
            {
                Assert.Equal(DialogResult.Cancel, Host.OpenCreateDialog(connection, null).ShowDialog());
                // The last message reports that the template XML was null.
                Assert.Equal("An error occurred in CreateTaskSequenceTemplate(): TemplateXml was null.", dialogs.Messages.Last());
            }
            // The failure must not leave a new package behind.
            Assert.Single(Site.Query(Site.Reload(), "SELECT * FROM SMS_TaskSequencePackage"));
        }

        [Fact]
        public void MergeDialogReadsTheSettingsOfTheKeyItIsGiven()
        {
            WqlConnectionManager connection = Site.Connect();
            const string otherKey = @"SOFTWARE\TorneVik\CustomRebootLab";
            // Stores the installation directory and configuration file under a second key,
            // separate from InstallKey.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + otherKey, "InstallationDirectory", Site.Directory);
            Site.Install(otherKey, "XMLConfigurationFile", "<CustomRebootConfiguration/>");
            using (Dialogs dialogs = new Dialogs())
            {
                // The dialog is expected to read from the key it is given. That configuration has
                // no hardware config items, which produces exactly one error.
                new CreateTaskSequenceDialog(connection, Xml("<sequence/>"), otherKey, Path.Combine(Site.Directory, "RebootMergeTemplate.xml")).Dispose();
                Assert.Equal(new[] { "Error loading hardware config items from the configuration XML file" }, dialogs.Messages);
            }
        }

        [Fact]
        public void CreateRefusesWithoutBootImage()
        {
            WqlConnectionManager connection = Site.Connect();
            using (Dialogs dialogs = new Dialogs()
                .Answer<CreateTaskSequenceDialog>(d =>
                {
                    // Enters valid, matching credentials but selects no boot image, so validation
                    // still fails.
                    Site.Field<TextBox>(d, "txtUserName").Text = @"TEST\deploy";
                    Site.Field<TextBox>(d, "txtPwd1").Text = "secret";
                    Site.Field<TextBox>(d, "txtPwd2").Text = "secret";
                    Site.Click(d, "btnCreate");
                })
                .Answer<CreateTaskSequenceDialog>(d => Site.Click(d, "btnCancel")))
            {
                Host.OpenCreateDialog(connection, null).ShowDialog();
                // The only message shown is the general validation error.
                Assert.Equal(new[] { "Some fields are not valid. Correct the fields marked with an error, then try again." }, dialogs.Messages);
            }
            // No package is created when validation fails.
            Assert.Single(Site.Query(connection, "SELECT * FROM SMS_TaskSequencePackage"));
        }
    }
}
