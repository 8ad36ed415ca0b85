// Stand-in for the ConfigMgr admin console's extension types (Microsoft.ConfigurationManagement.AdminConsole):
// the data that the console hands to a page or dialog it creates. Plain replacement written from this project's callers.
using System.Reflection;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace Microsoft.ConfigurationManagement.AdminConsole
{
    public enum PropertyDataUpdateAction
    {
        Save
    }

    /// <summary>What the console hands to a form it opens.</summary>
    public class SmsFormData
    {
    }

    /// <summary>What the console hands to a page: the site connection and the object the page shows.</summary>
    public class SmsPageData
    {
        public ConnectionManagerBase ConnectionManager { get; set; }

        public IResultObject PropertyManager { get; set; }

        /// <summary>The Task Sequence Editor window that holds the page.</summary>
        public TaskSequenceEditorDialog EditorDialog { get; set; }

        /// <summary>The editor's tree node of the step that the page shows.</summary>
        public TaskSequenceEditorNode EditorNode { get; set; }
    }

    /// <summary>A dialog that the console opens from one of its nodes.</summary>
    public class SmsCustomDialog : Form
    {
        public virtual bool Initialize(Assembly assembly, SmsFormData formData, SmsPageData pageData)
        {
            return true;
        }

        // The stand-in console has no views of the site to refresh.
        public void AddRefreshResultObject(IResultObject resultObject, PropertyDataUpdateAction action)
        {
        }

        public void InvokeUpdateDelegate()
        {
        }
    }
}
