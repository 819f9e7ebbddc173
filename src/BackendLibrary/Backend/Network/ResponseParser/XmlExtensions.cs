using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.Network.ResponseParser
{
    /// <summary>
    /// Reading helpers for reply elements and writing helpers for request elements.
    /// </summary>
    public static class XmlExtensions
    {
        /// <summary>
        /// Value of the attribute, or null when the element has no such attribute.
        /// </summary>
        public static string GetAttributeValue(this XElement element, string name)
        {
            var attribute = element.Attribute(name);
            return attribute == null ? null : attribute.Value;
        }

        /// <summary>
        /// Value of a child element written as &lt;name value="..."/&gt;: its value attribute, or its
        /// text when it has none; null when there is no such child.
        /// </summary>
        public static string GetAttributeValueTag(this XElement element, string name)
        {
            var child = element.Element(name);
            if (child == null)
            {
                return null;
            }
            var value = child.Attribute("value");
            return value != null ? value.Value : child.Value;
        }

        /// <summary>
        /// Text (CDATA or plain) of a child element, or null when there is no such child.
        /// </summary>
        public static string GetCData(this XElement element, string name)
        {
            var child = element.Element(name);
            return child == null ? null : child.Value;
        }

        public static XElement GetElement(this XElement element, string name)
        {
            return element.Element(name);
        }

        /// <summary>
        /// The itemName children of the listName child; empty when the list element is absent.
        /// </summary>
        public static List<XElement> GetElementsList(this XElement element, string listName, string itemName)
        {
            var list = element.Element(listName);
            if (list == null)
            {
                return new List<XElement>();
            }
            return list.Elements(itemName).ToList();
        }

        /// <summary>
        /// Whether the element has a direct child of that name.
        /// </summary>
        public static bool Contains(this XElement element, string name)
        {
            return element.Element(name) != null;
        }

        /// <summary>
        /// &lt;phone-confirmation required="true|false" confirmed="true|false"&gt;&lt;text&gt;why&lt;/text&gt;&lt;/phone-confirmation&gt;
        /// </summary>
        public static PhoneConfirmation ParsePhoneConfirmation(this XElement element)
        {
            var phoneConfirmation = new PhoneConfirmation();
            if (element == null)
            {
                return phoneConfirmation;
            }
            phoneConfirmation.IsRequired = Convert.ToBoolean(element.GetAttributeValue("required"));
            phoneConfirmation.IsConfirmed = Convert.ToBoolean(element.GetAttributeValue("confirmed"));
            phoneConfirmation.TextWhyConfirm = element.GetCData("text") ?? "";
            return phoneConfirmation;
        }

        /// <summary>
        /// Writes the entered answers of the questions:
        /// &lt;entered-answer question-id="1" type="edit-text"&gt;&lt;answer&gt;&lt;![CDATA[value]]&gt;&lt;/answer&gt;&lt;/entered-answer&gt;
        /// (the same shape the server sends in current-personal-info). Questions without an answer are skipped.
        /// </summary>
        public static void WriteQuestions(this XmlWriter writer, List<Question> questions)
        {
            if (questions == null)
            {
                return;
            }
            foreach (var question in questions)
            {
                if (question.EnteredAnswer == null || question.Type == QuestionType.TextOnly)
                {
                    continue;
                }
                writer.WriteStartElement("entered-answer");
                writer.WriteAttributeString("question-id", question.Id.ToString());
                writer.WriteAttributeString("type", Response.QuestionTypeToString(question.Type));
                writer.WriteStartElement("answer");
                writer.WriteCData(question.EnteredAnswer.ToString());
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// &lt;device-identifiers device-id="" android-id="" advertising-id="" ad-tracking-enabled=""
        /// build-serial="" sd-device-id=""&gt;&lt;imei value=""/&gt;*&lt;/device-identifiers&gt;
        /// </summary>
        public static void WriteDeviceIdentifiersElement(this XmlWriter writer)
        {
            var configuration = LpBackend.Instance.PlatformConfiguration;
            writer.WriteStartElement("device-identifiers");
            writer.WriteAttributeString("device-id", configuration.DeviceId ?? "");
            writer.WriteAttributeString("android-id", configuration.DeviceIdAndroid ?? "");
            writer.WriteAttributeString("advertising-id", configuration.AndroidAdvertisingId ?? "");
            writer.WriteAttributeString("ad-tracking-enabled", configuration.AdTrackingEnabled ? "true" : "false");
            writer.WriteAttributeString("build-serial", configuration.AndroidBuildSerial ?? "");
            var model = EngineFolder.Engine.Instance.Model;
            writer.WriteAttributeString("sd-device-id", model != null && model.DeviceIdSdAndroid != null ? model.DeviceIdSdAndroid : "");
            if (configuration.ImeiList != null)
            {
                foreach (var imei in configuration.ImeiList)
                {
                    writer.WriteStartElement("imei");
                    writer.WriteAttributeString("value", imei ?? "");
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// &lt;application version="1.2.3" build="8357" debug="false"/&gt;
        /// </summary>
        public static void WriteApplicationElement(this XmlWriter writer)
        {
            var configuration = LpBackend.Instance.PlatformConfiguration;
            writer.WriteStartElement("application");
            writer.WriteAttributeString("version", configuration.ApplicationVersion ?? "");
            writer.WriteAttributeString("build", configuration.BuildVersion.ToString());
            writer.WriteAttributeString("debug", configuration.IsDebugConfiguration ? "true" : "false");
            writer.WriteEndElement();
        }
    }
}
