// Stand-in for the ConfigMgr admin console's extension types (Microsoft.ConfigurationManagement.AdminConsole):
// the data that the console hands to a page or dialog it creates. Plain replacement written from this project's callers.
using System.Collections.Generic;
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
        /// <summary>The objects that the console refreshes when the dialog calls InvokeUpdateDelegate.</summary>
        public List<KeyValuePair<IResultObject, PropertyDataUpdateAction>> RefreshResultObjects { get; } = new List<KeyValuePair<IResultObject, PropertyDataUpdateAction>>();

        public virtual bool Initialize(Assembly assembly, SmsFormData formData, SmsPageData pageData)
        {
            return true;
        }

        public void AddRefreshResultObject(IResultObject resultObject, PropertyDataUpdateAction action)
        {
            RefreshResultObjects.Add(new KeyValuePair<IResultObject, PropertyDataUpdateAction>(resultObject, action));
        }

        public void InvokeUpdateDelegate()
        {
        }
    }
}
