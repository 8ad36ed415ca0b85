// Stand-in for the SMS Provider's task sequence conversion: ConfigMgr's task sequence XML <-> the object tree
// (SMS_TaskSequence, SMS_TaskSequence_Group, steps, conditions). Plain replacement written from this project's callers.
using System;
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine
{
    internal static class TaskSequenceXml
    {
        private const string GroupClass = "SMS_TaskSequence_Group";
        private static readonly string[] CommonProperties = { "Name", "Description", "Enabled", "ContinueOnError", "Condition", "Steps" };

        // The task sequence variable behind each property of a step class, as the imported XML names it.
        private static readonly Dictionary<string, string> VariableNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Unlike the SMS Provider's ImportSequence, which runs on the site and yields instances of
        /// the real step classes, this conversion is local. Each step becomes a bare object whose
        /// class is the XML's type attribute, holding only the properties the XML spells out.
        /// </summary>
        public static IResultObject Import(XmlElement sequence)
        {
            ResultObject taskSequence = new ResultObject("SMS_TaskSequence", null);
            taskSequence.SetArrayItems("Steps", ImportSteps(sequence));
            return taskSequence;
        }

        private static List<IResultObject> ImportSteps(XmlElement parent)
        {
            List<IResultObject> steps = new List<IResultObject>();
            foreach (XmlElement element in parent.SelectNodes("group | step"))
            {
                bool isGroup = element.Name == "group";
                ResultObject step = new ResultObject(isGroup ? GroupClass : element.GetAttribute("type"), null);
                step["Name"].StringValue = element.GetAttribute("name");
                step["Description"].StringValue = element.GetAttribute("description");
                step["Enabled"].BooleanValue = element.GetAttribute("disable") != "true";
                step["ContinueOnError"].BooleanValue = element.GetAttribute("continueOnError") == "true";
                step["Condition"].ObjectValue = null;
                XmlElement condition = (XmlElement)element.SelectSingleNode("condition");
                if (condition != null)
                {
                    ResultObject conditionObject = new ResultObject("SMS_TaskSequence_Condition", null);
                    conditionObject.SetArrayItems("Operands", ImportExpressions(condition));
                    step.SetSingleItem("Condition", conditionObject);
                }
                if (isGroup)
                {
                    step.SetArrayItems("Steps", ImportSteps(element));
                }
                else
                {
                    XmlNode action = element.SelectSingleNode("action");
                    step.Action = action == null ? null : action.InnerText;
                    foreach (XmlElement variable in element.SelectNodes("defaultVarList/variable"))
                    {
                        string property = variable.HasAttribute("property") ? variable.GetAttribute("property") : variable.GetAttribute("name");
                        VariableNames[step.ObjectClass + "." + property] = variable.GetAttribute("name");
                        step[property].StringValue = variable.InnerText;
                    }
                }
                steps.Add(step);
            }
            return steps;
        }

        private static List<IResultObject> ImportExpressions(XmlElement parent)
        {
            List<IResultObject> expressions = new List<IResultObject>();
            foreach (XmlElement element in parent.SelectNodes("expression"))
            {
                ResultObject expression = new ResultObject(element.GetAttribute("type"), null);
                foreach (XmlElement variable in element.SelectNodes("variable"))
                {
                    expression[variable.GetAttribute("name")].StringValue = variable.InnerText;
                }
                if (element.SelectSingleNode("expression") != null)
                {
                    expression.SetArrayItems("Operands", ImportExpressions(element));
                }
                expressions.Add(expression);
            }
            return expressions;
        }

        public static string Export(IResultObject taskSequence)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement sequence = doc.CreateElement("sequence");
            sequence.SetAttribute("version", "3.00");
            doc.AppendChild(sequence);
            ExportSteps(sequence, taskSequence.GetArrayItems("Steps"));
            return doc.OuterXml;
        }

        private static void ExportSteps(XmlElement parent, List<IResultObject> steps)
        {
            XmlDocument doc = parent.OwnerDocument;
            foreach (IResultObject step in steps)
            {
                bool isGroup = step.ContainsObjectClass(GroupClass);
                XmlElement element = doc.CreateElement(isGroup ? "group" : "step");
                if (!isGroup)
                {
                    element.SetAttribute("type", step.ObjectClass);
                }
                element.SetAttribute("name", step["Name"].StringValue);
                element.SetAttribute("description", step["Description"].StringValue);
                if (step["Enabled"].ObjectValue != null && !step["Enabled"].BooleanValue)
                {
                    element.SetAttribute("disable", "true");
                }
                if (step["ContinueOnError"].BooleanValue)
                {
                    element.SetAttribute("continueOnError", "true");
                }
                IResultObject condition = step.GetSingleItem("Condition");
                if (condition != null)
                {
                    ExportExpressions(element.AppendChild(doc.CreateElement("condition")), condition.GetArrayItems("Operands"));
                }
                parent.AppendChild(element);
                if (isGroup)
                {
                    ExportSteps(element, step.GetArrayItems("Steps"));
                    continue;
                }
                string action = ((ResultObject)step).Action;
                if (action != null)
                {
                    element.AppendChild(doc.CreateElement("action")).InnerText = action;
                }
                XmlNode variables = element.AppendChild(doc.CreateElement("defaultVarList"));
                foreach (KeyValuePair<string, object> property in step.PropertyList)
                {
                    if (Array.IndexOf(CommonProperties, property.Key) < 0)
                    {
                        string name;
                        XmlElement variable = doc.CreateElement("variable");
                        variable.SetAttribute("name", VariableNames.TryGetValue(step.ObjectClass + "." + property.Key, out name) ? name : property.Key);
                        variable.SetAttribute("property", property.Key);
                        variable.InnerText = Format(property.Value);
                        variables.AppendChild(variable);
                    }
                }
            }
        }

        private static void ExportExpressions(XmlNode parent, List<IResultObject> expressions)
        {
            XmlDocument doc = parent.OwnerDocument;
            foreach (IResultObject expression in expressions)
            {
                XmlElement element = doc.CreateElement("expression");
                element.SetAttribute("type", expression.ObjectClass);
                foreach (KeyValuePair<string, object> property in expression.PropertyList)
                {
                    if (property.Key != "Operands")
                    {
                        XmlElement variable = doc.CreateElement("variable");
                        variable.SetAttribute("name", property.Key);
                        variable.InnerText = Format(property.Value);
                        element.AppendChild(variable);
                    }
                }
                ExportExpressions(element, expression.GetArrayItems("Operands"));
                parent.AppendChild(element);
            }
        }

        private static string Format(object value)
        {
            return value is bool ? ((bool)value ? "true" : "false") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
