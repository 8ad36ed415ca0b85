// Stand-in for the ConfigMgr site server's SMS Provider (WMI), reached through the SDK's WqlConnectionManager.
// The site is a file: an XML list of instances with the site's server name and code. Plain replacement for this
// project's callers: WQL "SELECT * FROM Class [WHERE Prop = value [AND ...]]", GetInstance of an object path,
// instances saved back on Put, and the task sequence methods of SMS_TaskSequencePackage (ImportSequence, GetSequence,
// SetSequence, ExportXml).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine
{
    public class WqlConnectionManager : ConnectionManagerBase
    {
        /// <summary>
        /// Only "SELECT * FROM Class" with optional equality conditions joined by AND is
        /// understood; any other WQL throws SmsException in this stub, unlike the SMS Provider,
        /// which accepts full WQL such as LIKE, OR and other comparison operators.
        /// </summary>
        private static readonly Regex QueryPattern = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(.+?))?\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex ConditionPattern = new Regex(@"^\s*(\w+)\s*=\s*(?:'((?:[^'\\]|\\.)*)'|(\S+))\s*$");

        private readonly List<ResultObject> instances = new List<ResultObject>();
        private string siteFile;
        private string siteCode;

        /// <summary>Connects to the site held in the given site file.</summary>
        public bool Connect(string siteFileName)
        {
            // The argument is read as the path of a site XML file that is loaded into memory,
            // unlike the SDK's Connect, which takes a server name and reaches the SMS Provider
            // over WMI.
            XmlDocument site = new XmlDocument();
            site.Load(siteFileName);
            siteFile = siteFileName;
            siteCode = site.DocumentElement.GetAttribute("code");
            NamedValueDictionary["ServerName"] = site.DocumentElement.GetAttribute("server");
            instances.Clear();
            foreach (XmlElement element in site.DocumentElement.SelectNodes("instance"))
            {
                ResultObject instance = new ResultObject(element.GetAttribute("class"), this);
                foreach (XmlElement property in element.SelectNodes("property"))
                {
                    instance[property.GetAttribute("name")].StringValue = property.SelectSingleNode("*") != null ? property.InnerXml : property.InnerText;
                }
                instances.Add(instance);
            }
            return true;
        }

        /// <summary>A new instance of a site class: Put adds it to the site.</summary>
        public IResultObject CreateInstance(string className)
        {
            return new ResultObject(className, this);
        }

        public IResultObject ExecuteQuery(string query)
        {
            Match match = QueryPattern.Match(query);
            if (!match.Success)
            {
                throw new SmsException("Query not supported: " + query);
            }
            string className = match.Groups[1].Value;
            List<KeyValuePair<string, string>> conditions = new List<KeyValuePair<string, string>>();
            if (match.Groups[2].Success)
            {
                foreach (string condition in Regex.Split(match.Groups[2].Value, @"\s+AND\s+", RegexOptions.IgnoreCase))
                {
                    Match c = ConditionPattern.Match(condition);
                    if (!c.Success)
                    {
                        throw new SmsException("Condition not supported: " + condition);
                    }
                    string value = c.Groups[2].Success ? Regex.Replace(c.Groups[2].Value, @"\\(.)", "$1") : c.Groups[3].Value;
                    conditions.Add(new KeyValuePair<string, string>(c.Groups[1].Value, value));
                }
            }
            List<IResultObject> results = instances
                .Where(i => IsOfClass(i, className) && conditions.All(c => string.Equals(i[c.Key].StringValue, c.Value, StringComparison.OrdinalIgnoreCase)))
                .Cast<IResultObject>()
                .ToList();
            return new ResultObject(className, this, results);
        }

        /// <summary>Runs a static method of a site class; the out parameters come back as one object.</summary>
        public IResultObject ExecuteMethod(string className, string methodName, Dictionary<string, object> inParams)
        {
            ResultObject outParams = new ResultObject("__PARAMETERS", null);
            switch (methodName)
            {
                case "ImportSequence":
                    outParams.SetSingleItem("TaskSequence", ImportSequence((string)inParams["SequenceXml"]));
                    break;
                case "GetSequence":
                    outParams.SetSingleItem("TaskSequence", ImportSequence(((IResultObject)inParams["TaskSequencePackage"])["Sequence"].StringValue));
                    break;
                case "SetSequence":
                    // the package is saved as the site holds it (found by its PackageID, else new), not in the caller's object
                    IResultObject package = (IResultObject)inParams["TaskSequencePackage"];
                    IResultObject target = GetInstance(PackagePath(package)) ?? CreateInstance(package.ObjectClass);
                    foreach (KeyValuePair<string, object> property in package.PropertyList.ToList())
                    {
                        target.PropertyList[property.Key] = property.Value;
                    }
                    target["Sequence"].StringValue = TaskSequenceXml.Export((IResultObject)inParams["TaskSequence"]);
                    target.Put();
                    outParams["SavedTaskSequencePackagePath"].StringValue = PackagePath(target);
                    break;
                case "ExportXml":
                    outParams["ReturnValue"].StringValue = TaskSequenceXml.Export((IResultObject)inParams["TaskSequence"]);
                    break;
                default:
                    throw new SmsException("Method not supported: " + className + "." + methodName);
            }
            return outParams;
        }

        private static string PackagePath(IResultObject package)
        {
            return package.ObjectClass + ".PackageID=\"" + package["PackageID"].StringValue + "\"";
        }

        /// <summary>The instance at a WMI object path Class.Key="value", or null.</summary>
        public IResultObject GetInstance(string objectPath)
        {
            Match path = Regex.Match(objectPath, "(\\w+)\\.(\\w+)=\"([^\"]*)\"$");
            return instances.FirstOrDefault(i => i.ContainsObjectClass(path.Groups[1].Value) && i[path.Groups[2].Value].StringValue == path.Groups[3].Value);
        }

        private static IResultObject ImportSequence(string sequenceXml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sequenceXml);
            return TaskSequenceXml.Import((XmlElement)doc.SelectSingleNode("//sequence"));
        }

        private static bool IsOfClass(IResultObject instance, string className)
        {
            return instance.ContainsObjectClass(className)
                || (string.Equals(className, "SMS_PackageBaseclass", StringComparison.OrdinalIgnoreCase) && IsPackage(instance));
        }

        private static bool IsPackage(IResultObject instance)
        {
            return instance.ObjectClass.EndsWith("Package", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Saves an instance into the site file; a new package gets its PackageID from the site code.</summary>
        internal void Save(ResultObject instance)
        {
            if (IsPackage(instance) && string.IsNullOrEmpty(instance["PackageID"].StringValue))
            {
                // The stub makes up the PackageID itself from the highest hex suffix after the
                // site code: with site code T01 and highest T0100008, the suffix 00008 parses to
                // 8, and the new ID is T01 + (9).ToString("X5") = T0100009.
                int last = instances.Where(IsPackage)
                    .Select(i => i["PackageID"].StringValue)
                    .Where(id => id.StartsWith(siteCode, StringComparison.OrdinalIgnoreCase))
                    .Select(id => { int n; return int.TryParse(id.Substring(siteCode.Length), NumberStyles.HexNumber, null, out n) ? n : 0; })
                    .DefaultIfEmpty(0).Max();
                instance["PackageID"].StringValue = siteCode + (last + 1).ToString("X5");
            }
            if (!instances.Contains(instance))
            {
                instances.Add(instance);
            }

            XmlDocument site = new XmlDocument();
            XmlElement root = site.CreateElement("site");
            root.SetAttribute("server", (string)NamedValueDictionary["ServerName"]);
            root.SetAttribute("code", siteCode);
            site.AppendChild(root);
            foreach (ResultObject i in instances)
            {
                XmlElement element = site.CreateElement("instance");
                element.SetAttribute("class", i.ObjectClass);
                foreach (string name in i.PropertyList.Keys)
                {
                    XmlElement property = site.CreateElement("property");
                    property.SetAttribute("name", name);
                    property.InnerText = i[name].StringValue;
                    element.AppendChild(property);
                }
                root.AppendChild(element);
            }
            site.Save(siteFile);
        }
    }
}
