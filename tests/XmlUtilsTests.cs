/*
 * Exercises XmlUtils' static helpers on small in-memory documents. The tests cover XPath reads
 * that parse node text into string, int, double or bool, with overloads that return a fallback for
 * missing nodes. They check the matching writers by serialising the document and reading values
 * back, and test GetXmlSchema loading an .xsd embedded in the assembly of the type it is given.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using dorronor.Utils;
using Xunit;

namespace dorronor.Tests
{
    /// <summary>
    /// XmlUtils' typed reads and writes, and the schema that this assembly embeds.
    /// </summary>
    public class XmlUtilsTests
    {
        private static XmlNode Load(string pXml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(pXml);
            return doc.DocumentElement;
        }

        [Fact]
        public void ReadsTypedValuesByXPath()
        {
            XmlNode root = Load("<root><name> tower </name><count>42</count><ratio>1.5</ratio><flag> True </flag><off>0</off><pos lat=\"48.5\"/></root>");

            // Text comes back untrimmed, yet readBoolean accepts the padded True and reads the
            // digit 0 as false.
            Assert.Equal(" tower ", XmlUtils.readString(root, "name"));
            Assert.Equal("48.5", XmlUtils.readString(root, "pos/@lat"));
            Assert.Equal(42, XmlUtils.readInt(root, "count"));
            Assert.Equal(1.5, XmlUtils.readDouble(root, "ratio"));
            Assert.Equal(true, XmlUtils.readBoolean(root, "flag"));
            Assert.Equal(false, XmlUtils.readBoolean(root, "off"));
            // Text that is present but not numeric throws FormatException instead of giving null.
            Assert.Throws<FormatException>(() => XmlUtils.readInt(root, "name"));
        }

        [Fact]
        public void MissingNodesGiveNullOrTheDefault()
        {
            XmlNode root = Load("<root><answer>yes</answer></root>");

            // A null context node gives null rather than an exception.
            Assert.Null(XmlUtils.readString(null, "name"));
            Assert.Null(XmlUtils.readInt(root, "count"));
            Assert.Equal(7, XmlUtils.readInt(root, "count", 7));
            Assert.Equal(2.5, XmlUtils.readDouble(root, "ratio", 2.5));
            // Text that is not a boolean, such as yes, is treated like a missing node: null, or
            // the default when one is passed.
            Assert.Null(XmlUtils.readBoolean(root, "answer"));
            Assert.True(XmlUtils.readBoolean(root, "answer", true));
        }

        [Fact]
        public void WrittenElementsAndAttributesReadBack()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("root");
            doc.AppendChild(root);

            XmlElement pos = XmlUtils.createXmlElement(doc, root, "pos");
            XmlUtils.writeAttribute(doc, pos, "id", "1");
            // Writing the same attribute twice overwrites it, so only id 2 appears in the output.
            XmlUtils.writeAttribute(doc, pos, "id", "2");
            XmlUtils.writeElement(doc, pos, "name", "tower");
            XmlUtils.writeElement(doc, pos, "on", true);
            XmlUtils.writeElement(doc, pos, "count", 42);
            // The last argument is the number of decimals, so 1.23456 is written as 1.23.
            XmlUtils.writeElement(doc, pos, "lat", 1.23456, 2);

            Assert.Equal("<root><pos id=\"2\"><name>tower</name><on>true</on><count>42</count><lat>1.23</lat></pos></root>", doc.OuterXml);
            Assert.True(XmlUtils.readBoolean(root, "pos/on", false));
            Assert.Equal(1.23, XmlUtils.readDouble(root, "pos/lat", 0));
        }

        [Fact]
        public void LoadsASchemaThatTheCallersAssemblyEmbeds()
        {
            // The schema is looked up among the resources of the assembly holding the given type,
            // here this test assembly, which embeds Sample.xsd.
            XmlSchema schema = XmlUtils.GetXmlSchema(typeof(XmlUtilsTests), "Sample.xsd", null);

            Assert.Equal("urn:dorronor-sample", schema.TargetNamespace);
            Assert.Equal("position", ((XmlSchemaElement)schema.Items[0]).Name);
            // A resource name the assembly does not embed is expected to throw
            // ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => XmlUtils.GetXmlSchema(typeof(XmlUtilsTests), "Missing.xsd", null));
        }
    }
}
