/*
 * Loads a language table from an XML text resource into memory and answers typed lookups by
 * numeric record id and child element name. Initialize builds one DF_XmlDocument, runs its Load
 * and keeps it as the only entry in docs, which GetXmlDoc hands out. Load turns each Node element
 * into a record keyed by its iFactoryIndex, and each child becomes a DF_XmlElement holding the raw
 * text plus any semicolon-separated numbers. An unknown id or label falls back to a shared empty
 * element, so lookups return defaults instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Xml;
using UnityEngine;

public class DF_XmlManager
{
    /// <summary>
    /// Returned by GetXmlDoc when docs is empty; it is never loaded, so every lookup on it yields
    /// the empty element.
    /// </summary>
    private static readonly DF_XmlDocument emptyDocument = new DF_XmlDocument();
    private List<DF_XmlDocument> docs = new List<DF_XmlDocument>();

    public void Initialize()
    {
        this.docs.Clear();
        DF_XmlDocument item = new DF_XmlDocument();
        // The document is kept even when Load fails; it then holds only the records parsed before
        // the exception.
        bool flag = item.Load();
        if (!flag)
        {
            Debug.LogError("LanguageXML not Load");
        }
        this.docs.Add(item);
    }

    public DF_XmlDocument GetXmlDoc()
    {
        try
        {
            // Before Initialize has run, index 0 throws, and the catch turns that into the empty
            // document.
            return this.docs[0];
        }
        catch
        {
            return emptyDocument;
        }
    }

    public static class XML
    {
        public const int INVALID_ID = 0;
        public const int INVALID_VALUE = 0;
        public const char SPLIT_SEPARATOR = ';';
        public const string PATH = @"Assets\Resources\ETC\";
        public const string EXT = "xml";
        public const string NODE_TAG = "Node";
        public const string ID_TAG = "iFactoryIndex";

        /// <summary>
        /// Example: filename "Lang" appends Assets\Resources\ETC\Lang.xml; sb is not cleared first,
        /// so anything already in it stays in front.
        /// </summary>
        public static void MakeFullPathName(StringBuilder sb, string filename)
        {
            sb.Append(PATH);
            sb.Append(filename);
            sb.Append(".");
            sb.Append(EXT);
        }
    }

    public class DF_XmlDocument
    {
        public List<int> keylist;
        /// <summary>
        /// Maps iFactoryIndex to the node's children by local name; every key is positive because
        /// Load drops nodes whose index is zero or below.
        /// </summary>
        private Dictionary<int, Dictionary<string, DF_XmlElement>> records = new Dictionary<int, Dictionary<string, DF_XmlElement>>();
        private static readonly DF_XmlElement emptyElement = new DF_XmlElement(string.Empty);

        public int GetInt(int id, string label)
        {
            return this.GetXmlElement(id, label).GetInt;
        }

        public float GetFloat(int id, string label)
        {
            return this.GetXmlElement(id, label).GetFloat;
        }

        public bool GetBool(int id, string label)
        {
            return this.GetXmlElement(id, label).GetBool;
        }

        public string GetString(int id, string label)
        {
            return this.GetXmlElement(id, label).GetString;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<float> GetValues(int id, string label)
        {
            return this.GetXmlElement(id, label).GetValues;
        }

        public bool Load()
        {
            try
            {
                this.records.Clear();

                // A missing asset makes the cast give null and textAsset.text throw, which the
                // catch reports as a failed load.
                TextAsset textAsset = (TextAsset)Resources.Load("ETC/LanguageTableENG");
                XmlDocument xmlDocument = new XmlDocument();
                // A null resolver stops XmlDocument from fetching external DTDs or entities while
                // parsing.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(textAsset.text);

                XmlNode xmlNode = null;
                XmlNode xmlNode2 = null;
                XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("Node");
                for (int i = 0; i < elementsByTagName.Count; i++)
                {
                    // Reset for each node, so a node with no iFactoryIndex child keeps 0 and is
                    // not stored.
                    int num = 0;
                    Dictionary<string, DF_XmlElement> dictionary = new Dictionary<string, DF_XmlElement>();
                    xmlNode = elementsByTagName[i];
                    for (int j = 0; j < xmlNode.ChildNodes.Count; j++)
                    {
                        xmlNode2 = xmlNode.ChildNodes[j];
                        if (xmlNode2.LocalName == "iFactoryIndex")
                        {
                            bool flag = int.TryParse(xmlNode2.InnerText, out num);
                            // TryParse sets num to 0 on failure, so a bad or non-positive index
                            // both ends this node and keeps it out of records.
                            if (!flag || num <= 0)
                            {
                                break;
                            }
                        }
                        // Each child, the index element included, is stored by local name, and a
                        // repeated name overwrites the earlier one. Example: a Node with
                        // iFactoryIndex 7 and Text Hi gives records[7]["Text"] with string Hi.
                        dictionary[xmlNode2.LocalName] = new DF_XmlElement(xmlNode2.InnerText);
                    }
                    if (num > 0)
                    {
                        // A duplicate index makes Add throw, which ends the whole load in the
                        // catch and keeps the records already added.
                        this.records.Add(num, dictionary);
                    }
                }
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                return false;
            }
        }

        public bool Unload()
        {
            return true;
        }

        private DF_XmlElement GetXmlElement(int id, string label)
        {
            Dictionary<string, DF_XmlElement> dictionary = null;
            bool flag = this.records.TryGetValue(id, out dictionary);
            if (flag && dictionary != null)
            {
                DF_XmlElement df_XmlElement = null;
                flag = dictionary.TryGetValue(label, out df_XmlElement);
                if (flag && df_XmlElement != null)
                {
                    return df_XmlElement;
                }
            }
            return emptyElement;
        }

        private class DF_XmlElement
        {
            private ReadOnlyCollection<float> readOnlyValues;
            private List<float> values = new List<float>();
            private string stringValue = string.Empty;

            public DF_XmlElement(string s)
            {
                this.readOnlyValues = new ReadOnlyCollection<float>(this.values);
                if (s.Length > 0)
                {
                    this.stringValue = s;
                    // Each part is parsed on its own and non-numeric parts are skipped. Example:
                    // "1.5;abc;-2.7" gives values [1.5, -2.7], GetFloat 1.5, GetInt 1.
                    string[] array = s.Split(DF_XmlManager.XML.SPLIT_SEPARATOR);
                    float num = 0f;
                    for (int i = 0; i < array.Length; i++)
                    {
                        bool flag = float.TryParse(array[i], out num);
                        if (flag)
                        {
                            this.values.Add(num);
                        }
                    }
                }
            }

            public int GetInt
            {
                get
                {
                    // The cast truncates toward zero, so -2.7 becomes -2.
                    return (int)this.GetFloat;
                }
            }

            public float GetFloat
            {
                get
                {
                    return (this.values.Count > 0) ? this.values[0] : 0f;
                }
            }

            public bool GetBool
            {
                get
                {
                    // Text with no parsable number, such as "yes", has GetFloat 0 and so gives
                    // false.
                    return this.stringValue.Length > 0 && this.GetFloat != 0f;
                }
            }

            public string GetString
            {
                get
                {
                    return this.stringValue;
                }
            }

            public System.Collections.ObjectModel.ReadOnlyCollection<float> GetValues
            {
                get
                {
                    return this.readOnlyValues;
                }
            }
        }
    }
}
