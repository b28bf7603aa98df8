/*
 * Reads typed values from child nodes selected by an XPath under a given node and writes typed
 * values back as child elements or attributes, plus loads an XML schema embedded as an assembly
 * resource. Each reader has a nullable form that returns null when the node or its child is
 * missing, and a form that substitutes a default for that null. Numbers and booleans are written
 * in invariant, lowercase form that the matching readers accept.
 */
using System;
using System.Globalization;
using System.IO; 
using System.Xml;
using System.Xml.Schema;
using System.Reflection;

namespace dorronor.Utils
{
    /// <summary>
    /// Contains some methods, that can be used throughout the project.
    /// </summary>
    public static class XmlUtils
    {
        #region reading

        /// <summary>
        /// pXmlKeyWord is an XPath relative to pNode; only the first match is used.
        /// </summary>
        public static string readString (XmlNode pNode, string pXmlKeyWord) {
            string ret = null;
            
            if (pNode != null) {
                XmlNode n = pNode.SelectSingleNode (pXmlKeyWord);
                if (n != null)
                    ret = n.InnerText;
            }
            return ret;
        }

        public static int? readInt (XmlNode pNode, string pXmlKeyWord) {
            int? ret = null;
            
            if (pNode != null) {
                XmlNode n = pNode.SelectSingleNode (pXmlKeyWord);
                if (n != null) {
                    // Parsed with the current culture; text that isn't an integer throws rather
                    // than yielding null or the default.
                    ret = int.Parse (n.InnerText);
                }
            }
            return ret;
        }
        
        public static int readInt (XmlNode pNode, string pXmlKeyWord, int pDefaultValue) {
            int? ret = readInt(pNode, pXmlKeyWord);
            // The default only covers a missing node or child; malformed text still throws from
            // the nullable overload.
            return ret ?? pDefaultValue; // ?? -> defaultValue operator
         }

        public static double? readDouble (XmlNode pNode, string pXmlKeyWord) {
            double? ret = null;
            
            if (pNode != null) {
                XmlNode n = pNode.SelectSingleNode (pXmlKeyWord);
                if (n != null) {
                    // Invariant culture, so "1.5" parses the same under any locale, matching what
                    // writeElement produces.
                    ret = double.Parse (n.InnerText, CultureInfo.InvariantCulture.NumberFormat);
                }
            }
            return ret;
        }

        public static double readDouble (XmlNode pNode, string pXmlKeyWord, double pDefaultValue) {
            double? ret = readDouble(pNode, pXmlKeyWord);
            return ret ?? pDefaultValue; // ?? -> defaultValue operator
         }

        public static bool? readBoolean (XmlNode pNode, string pXmlKeyWord) {
            bool? ret = null; 

            if (pNode != null) {
                XmlNode n = pNode.SelectSingleNode (pXmlKeyWord);

                if (n != null) {
                    string val = n.InnerText.Trim ();

                    // True or False in any case, or "1"/"0", after trimming; any other text, e.g.
                    // "yes", gives null, and the default overload then returns its default.
                    if (string.Compare (val, Boolean.TrueString, true) == 0 || string.Compare (val, "1") == 0)
                        ret = true;
                    else if (string.Compare (val, Boolean.FalseString, true) == 0 || string.Compare (val, "0") == 0)
                        ret = false;
                }
            }
            return ret;
        }

        public static bool readBoolean (XmlNode pNode, string pXmlKeyWord, bool pDefaultValue) {
            bool? ret = readBoolean(pNode, pXmlKeyWord);
            return ret ?? pDefaultValue; // ?? -> defaultValue operator
        }

        #endregion reading

        #region writing

        public static void writeAttribute (XmlDocument pDoc, XmlElement pElem, string pAttrName, string pAttrValue) {
            
            XmlAttribute att = pDoc.CreateAttribute (pAttrName);
            att.Value = pAttrValue;
            pElem.Attributes.Append (att);
        }

        public static XmlElement createXmlElement (XmlDocument pDoc, XmlElement pElem, string pXmlKeyWord) {
            XmlElement ret = pDoc.CreateElement (pXmlKeyWord);
            pElem.AppendChild (ret);
            return ret;
        }

        public static void writeElement (XmlDocument pDoc, XmlElement pElem, string pXmlKeyWord, string pString) {

            pElem.AppendChild (pDoc.CreateElement (pXmlKeyWord));
            // The element just appended is LastChild, so the text lands in the new element.
            pElem.LastChild.AppendChild (pDoc.CreateTextNode (pString));  
        }

        public static void writeElement (XmlDocument pDoc, XmlElement pElem, string pXmlKeyWord, bool pValue) {
            // Writes "true" or "false", which readBoolean reads back.
            writeElement (pDoc, pElem, pXmlKeyWord, pValue.ToString ().ToLowerInvariant ());
        }

        public static void writeElement (XmlDocument pDoc, XmlElement pElem, string pXmlKeyWord, int pValue) {
            writeElement (pDoc, pElem, pXmlKeyWord, pValue.ToString (CultureInfo.InvariantCulture));
        }
        
        public static void writeElement (XmlDocument pDoc, XmlElement pElem, string pXmlKeyWord, double pValue, int pPrec) {
            // Fixed-point with pPrec decimals and a dot, e.g. 3.14159 with pPrec 2 gives "3.14".
            writeElement (pDoc, pElem, pXmlKeyWord, pValue.ToString ("F" + pPrec, CultureInfo.InvariantCulture));
        }

        #endregion writing

        public static XmlSchema GetXmlSchema(Type pType, string pXmlSchemaName, ValidationEventHandler pValidationEventHandler) {
            Assembly a = Assembly.GetAssembly(pType);
            // The resource name is looked up under pType's namespace, so pXmlSchemaName is the
            // file name without that prefix.
            using (Stream s = a.GetManifestResourceStream(pType, pXmlSchemaName))
            using (StreamReader sr = new StreamReader(s))
            {
                XmlSchema schema = XmlSchema.Read(s, pValidationEventHandler);
                return schema;
            }
        }
    }
}
