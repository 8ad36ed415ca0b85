// Stand-in for the ConfigMgr SDK's SMS Provider types (Microsoft.ConfigurationManagement.ManagementProvider),
// which the site server's console install provides. Plain replacement written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.ConfigurationManagement.ManagementProvider
{
    /// <summary>An instance, an embedded object, or the results of a query.</summary>
    public interface IResultObject : IEnumerable
    {
        ResultProperty this[string name] { get; }
        string ObjectClass { get; }
        Dictionary<string, object> PropertyList { get; }
        List<IResultObject> GetArrayItems(string name);
        void SetArrayItems(string name, List<IResultObject> items);
        IResultObject GetSingleItem(string name);
        void SetSingleItem(string name, IResultObject item);
        bool ContainsObjectClass(string className);
        void Put();
    }

    /// <summary>One property of a result object, read and written as the type the caller asks for.</summary>
    public class ResultProperty
    {
        private readonly ResultObject owner;
        private readonly string name;

        internal ResultProperty(ResultObject owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }

        public object ObjectValue
        {
            get { return name == "__CLASS" ? owner.ObjectClass : owner.Get(name); }
            set { owner.PropertyList[name] = value; }
        }

        public string StringValue
        {
            get { return Convert.ToString(ObjectValue, CultureInfo.InvariantCulture) ?? string.Empty; }
            set { ObjectValue = value; }
        }

        public bool BooleanValue
        {
            get { object v = ObjectValue; return v is bool ? (bool)v : string.Equals(v as string, "true", StringComparison.OrdinalIgnoreCase); }
            set { ObjectValue = value; }
        }

        public int IntegerValue
        {
            get { int i; object v = ObjectValue; return v is int ? (int)v : (int.TryParse(v as string, out i) ? i : 0); }
            set { ObjectValue = value; }
        }
    }

    internal class ResultObject : IResultObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly WqlQueryEngine.WqlConnectionManager site;
        private readonly List<IResultObject> results;

        internal ResultObject(string className, WqlQueryEngine.WqlConnectionManager site, List<IResultObject> results = null)
        {
            ObjectClass = className;
            this.site = site;
            this.results = results ?? new List<IResultObject>();
        }

        /// <summary>The step's action text, kept as the task sequence XML has it.</summary>
        internal string Action { get; set; }

        public string ObjectClass { get; private set; }

        public Dictionary<string, object> PropertyList { get { return properties; } }

        public ResultProperty this[string name] { get { return new ResultProperty(this, name); } }

        internal object Get(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? value : null;
        }

        public List<IResultObject> GetArrayItems(string name)
        {
            List<IResultObject> items = Get(name) as List<IResultObject>;
            return items == null ? new List<IResultObject>() : new List<IResultObject>(items);
        }

        public void SetArrayItems(string name, List<IResultObject> items)
        {
            properties[name] = new List<IResultObject>(items);
        }

        public IResultObject GetSingleItem(string name)
        {
            return Get(name) as IResultObject;
        }

        public void SetSingleItem(string name, IResultObject item)
        {
            properties[name] = item;
        }

        public bool ContainsObjectClass(string className)
        {
            return string.Equals(ObjectClass, className, StringComparison.OrdinalIgnoreCase);
        }

        public void Put()
        {
            if (site == null)
            {
                throw new SmsException("An embedded object is saved with the object that holds it: " + ObjectClass);
            }
            site.Save(this);
        }

        public IEnumerator GetEnumerator()
        {
            return results.GetEnumerator();
        }
    }

    public abstract class ConnectionManagerBase
    {
        private readonly Dictionary<string, object> namedValues = new Dictionary<string, object>();

        public Dictionary<string, object> NamedValueDictionary { get { return namedValues; } }

        public virtual IResultObject CreateEmbeddedObjectInstance(string className)
        {
            // Unlike the SDK, which builds an embedded object from the site's class definition,
            // this stub makes a bare object with no properties and no site. Unset properties read
            // as null, so StringValue gives empty, BooleanValue false and IntegerValue 0, and Put
            // throws SmsException.
            return new ResultObject(className, null);
        }
    }

    public class SmsException : Exception
    {
        public SmsException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }

        public string Details { get { return Message; } }
    }
}
