// Stand-in for the ConfigMgr admin console's Task Sequence Editor (Microsoft.ConfigurationManagement.AdminConsole.
// TaskSequenceEditor): the editor window and the base classes of a step's pages. Plain replacement written from this
// project's callers.
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor
{
    /// <summary>The editor window; its title names the open task sequence.</summary>
    public class TaskSequenceEditorDialog : Form
    {
        /// <summary>Ids of the nodes whose step references a package that is not valid.</summary>
        public List<string> AllInvalidReferenceNodes { get; } = new List<string>();
    }

    /// <summary>A step's node in the editor's tree.</summary>
    public class TaskSequenceEditorNode
    {
        public string NodeId { get; set; }
    }

    /// <summary>A step's page in the editor.</summary>
    public class SmsOsdEditorPageControl : UserControl
    {
        public SmsOsdEditorPageControl()
        {
        }

        public SmsOsdEditorPageControl(SmsPageData pageData)
        {
            PropertyManager = pageData.PropertyManager;
            RootDialog = pageData.EditorDialog;
            ParentNode = pageData.EditorNode;
        }

        public IResultObject PropertyManager { get; private set; }

        public TaskSequenceEditorDialog RootDialog { get; private set; }

        public TaskSequenceEditorNode ParentNode { get; private set; }

        /// <summary>The editor applies the page when OK or Apply is pressed.</summary>
        public bool Apply()
        {
            Control errorControl;
            bool showError;
            return ApplyChanges(out errorControl, out showError);
        }

        protected virtual bool ApplyChanges(out Control errorControl, out bool showError)
        {
            errorControl = null;
            showError = false;
            SetDirtyFlag(false);
            return true;
        }

        // The stand-in editor has no Apply button to enable.
        protected void SetDirtyFlag(bool dirty)
        {
        }
    }

    /// <summary>A step's options page in the editor.</summary>
    public class TaskSequenceOptionControl : UserControl
    {
        public TaskSequenceOptionControl()
        {
        }

        public TaskSequenceOptionControl(SmsPageData pageData)
        {
        }

        public string Title { get; set; }
    }
}
