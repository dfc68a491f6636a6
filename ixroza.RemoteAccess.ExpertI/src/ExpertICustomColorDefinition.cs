/*
 * Holds two grey colour tables, a scheme name and a measure-usage number, and saves them to or
 * loads them from XML. The constructor creates both tables under fixed element names, and Tables
 * yields them in 128-then-224 order. SaveToFile and ReadFromFile both walk that sequence, so each
 * table maps to a root child element named after the table. Saving writes the root attributes,
 * then per table its tolerance and test-index attributes and one Color element per entry. Reading
 * parses the same layout, substituting 0 for missing integer attributes and appending colours to
 * the freshly created lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace ixroza.RemoteAccess.ExpertI
{
    //model with 2 colortables read from/saved to xml file format
    internal class ExpertICustomColorDefinition
    {
        #region nested classes

        #region color definitions

        /// <summary>
        /// One table entry. Name stays null and Value stays Color.Empty unless set, and either one
        /// may be absent in the XML.
        /// </summary>
        internal class CustomColor
        {
            internal CustomColor()
            {
            }

            internal CustomColor(System.Drawing.Color color)
            {
                Value = color;
            }

            internal string Name
            {
                get;
                set;
            }

            internal System.Drawing.Color Value
            {
                get;
                set;
            }
        }

        /// <summary>
        /// The table name is fixed at construction. It is the element name when saving and the
        /// lookup path when reading, and Colors starts as an empty list.
        /// </summary>
        internal class ColorTable
        {
            internal ColorTable(string tableName)
            {
                // An empty name is rejected as well as null, and both cases throw
                // ArgumentNullException.
                if (string.IsNullOrEmpty(tableName))
                {
                    throw new ArgumentNullException("tableName");
                }
                TableName = tableName;
                Colors = new List<CustomColor>();
            }

            internal string TableName
            {
                get;
                private set;
            }

            /// <summary>
            /// Stored as an integer attribute of the table element; when reading, a missing
            /// attribute leaves 0.
            /// </summary>
            internal int GreyTolerance
            {
                get;
                set;
            }

            internal int TestIndex
            {
                get;
                set;
            }

            internal List<CustomColor> Colors
            {
                get;
                set;
            }
        }
        #endregion color definitions

        #endregion nested classes

        #region definitions

        internal const string ROOT_ELEMENT_NAME = "CustomColors";

        internal const string CUSTOMCOLORTABLE128GREYNAME = "Table128Grey";
        internal const string CUSTOMCOLORTABLE224GREYNAME = "Table224Grey";

        internal const string GREYTOLERANCE_ATTRIBUTE_NAME = "greyTolerance";
        internal const string TESTINDEX_ATTRIBUTE_NAME = "testIndex";
        internal const string MEASUREUSAGE_ATTRIBUTE_NAME = "measureUsage";

        internal const string COLOR_ELEMENT_NAME = "Color";
        internal const string COLORNAME_ATTRIBUTE_NAME = "name";
        internal const string COLORVALUE_ATTRIBUTE_NAME = "value";
        /// <summary>
        /// Splits the value attribute. RemoveEmptyEntries discards the extra spaces left by the
        /// padded "{0,-3}" format used when saving.
        /// </summary>
        internal static readonly char[] ColorValueSeparators = new[] { ' ' };

        internal const string SCHEMENAME_ATTRIBUTE_NAME = "schemeName";

        #endregion definitions

        #region constructors

        /// <summary>
        /// Both tables exist from construction, and their setters are private, so Tables never
        /// yields null.
        /// </summary>
        internal ExpertICustomColorDefinition()
        {
            Grey128Table = new ColorTable(CUSTOMCOLORTABLE128GREYNAME);
            Grey224Table = new ColorTable(CUSTOMCOLORTABLE224GREYNAME);
        }
        #endregion constructors

        #region properties
        internal string SchemeName
        {
            get;
            set;
        }

        /// <summary>
        /// Always written as an attribute, even when 0, and read back as 0 when the attribute is
        /// missing.
        /// </summary>
        internal int MeasureUsage
        {
            get;
            set;
        }

        internal ColorTable Grey128Table
        {
            get;
            private set;
        }
        internal ColorTable Grey224Table
        {
            get;
            private set;
        }

        /// <summary>
        /// A new array is built on each call. Its order fixes the element order in the saved file
        /// and the order in which tables are read.
        /// </summary>
        internal IEnumerable<ColorTable> Tables
        {
            get
            {
                return new[]
                    {
                        Grey128Table, 
                        Grey224Table,
                    };
            }
        }

        #endregion properties

        #region methods

        #region IO xml
        /// <summary>
        /// Saves the color definition completely into an xml file
        /// </summary>
        /// <param name="filename">the full path to and name of the xml file where this color definition will be saved to</param>
        /// <exception cref="ArgumentNullException">if filename is null or an empty string</exception>            
        internal void SaveToFile(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename");
            }

            // The writer creates or overwrites the file, and the using block closes it even if
            // writing throws.
            using (var writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8))
            {
                writer.Formatting = System.Xml.Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement(ROOT_ELEMENT_NAME);
                // A null SchemeName writes no attribute, so it reads back as null. An empty string
                // is written and reads back as empty.
                if (SchemeName != null)
                {
                    writer.WriteAttributeString(SCHEMENAME_ATTRIBUTE_NAME, SchemeName);
                }

                writer.WriteAttributeString(MEASUREUSAGE_ATTRIBUTE_NAME, MeasureUsage.ToString(CultureInfo.InvariantCulture));

                foreach (var colorTable in Tables)
                {
                    WriteTable(colorTable, writer);
                }

                writer.WriteEndElement(); // root element
                writer.Flush();
            }
        }

        /// <summary>
        /// Writes one table element with its two integer attributes, followed by one Color child
        /// per entry in list order.
        /// </summary>
        private void WriteTable(ColorTable colorTable, XmlTextWriter tw)
        {
            tw.WriteStartElement(colorTable.TableName);
            tw.WriteAttributeString(GREYTOLERANCE_ATTRIBUTE_NAME, colorTable.GreyTolerance.ToString(CultureInfo.InvariantCulture));
            tw.WriteAttributeString(TESTINDEX_ATTRIBUTE_NAME, colorTable.TestIndex.ToString(CultureInfo.InvariantCulture));

            foreach (var color in colorTable.Colors)
            {
                tw.WriteStartElement(COLOR_ELEMENT_NAME);
                // A null or empty name writes no attribute, so an empty name reads back as null.
                if (!string.IsNullOrEmpty(color.Name))
                {
                    tw.WriteAttributeString(COLORNAME_ATTRIBUTE_NAME, color.Name);
                }
                // Entries equal to Color.Empty get no value attribute and read back as
                // Color.Empty. Alpha is never written, and reading rebuilds the colour with alpha
                // 255.
                if (color.Value != System.Drawing.Color.Empty)
                {
                    // Each component is left-aligned in three characters, so R=5, G=128, B=255
                    // becomes "5   128 255".
                    var value = string.Format(CultureInfo.InvariantCulture, "{0,-3} {1,-3} {2,-3}", color.Value.R, color.Value.G, color.Value.B);
                    tw.WriteAttributeString(COLORVALUE_ATTRIBUTE_NAME, value);
                }
                tw.WriteEndElement(); // color
            }

            tw.WriteEndElement(); // color table
        }

        /// <summary>
        /// Reads a color definition from an xml file denoted by filename or from xml content
        /// </summary>
        /// <param name="filename">the full path to the xml file containing the color definition, or the xml content itself</param>
        /// <exception cref="ArgumentNullException">if filename is null or an empty string</exception>
        internal static ExpertICustomColorDefinition ReadFromFile(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename");
            }

            var scheme = new ExpertICustomColorDefinition();
            var xmlDocument = new XmlDocument();
            // With no resolver, the document does not fetch external resources such as DTDs or
            // entities.
            xmlDocument.XmlResolver = null;

            // Only a string that begins with an XML declaration is treated as content. Content
            // without a declaration goes down the file-path branch.
            if (filename.StartsWith("<?xml", StringComparison.OrdinalIgnoreCase))
            {
                xmlDocument.LoadXml(filename);
            }
            else
            {
                xmlDocument.Load(RemoteAccessSettings.TranslateEnvironments(filename));
            }

            // The root element's name is not checked against ROOT_ELEMENT_NAME, so attributes are
            // read from whatever root the document has.
            var root = xmlDocument.DocumentElement;
            var scheNameAttrib = root.Attributes[SCHEMENAME_ATTRIBUTE_NAME];
            if (scheNameAttrib != null)
            {
                scheme.SchemeName = scheNameAttrib.Value;
            }
            scheme.MeasureUsage = ParseIntAttribute(root, MEASUREUSAGE_ATTRIBUTE_NAME);

            // The tables come from the new instance, so each list starts empty before ReadTable
            // appends to it.
            foreach (var colorTable in scheme.Tables)
            {
                ReadTable(colorTable, root);
            }

            return scheme;
        }

        private static void ReadTable(ColorTable colorTable, XmlNode rootNode)
        {
            // The table name is used as an XPath expression that matches a direct child element. A
            // missing table keeps tolerance 0, test index 0 and no colours.
            var tableNode = rootNode.SelectSingleNode(colorTable.TableName);

            if (tableNode != null)
            {
                colorTable.GreyTolerance = ParseIntAttribute(tableNode, GREYTOLERANCE_ATTRIBUTE_NAME);
                colorTable.TestIndex = ParseIntAttribute(tableNode, TESTINDEX_ATTRIBUTE_NAME);

                // Colour elements are appended in document order, and duplicates are kept.
                foreach (XmlNode colorNode in tableNode.SelectNodes(COLOR_ELEMENT_NAME))
                {
                    var color = new CustomColor();
                    var colorAttribute = colorNode.Attributes[COLORNAME_ATTRIBUTE_NAME]; 

                    if (colorAttribute != null)
                    {
                        color.Name = colorAttribute.Value.Trim();
                    }
                    colorAttribute = colorNode.Attributes[COLORVALUE_ATTRIBUTE_NAME]; 
                    if (colorAttribute != null)
                    {
                        // For example, "5   128 255" splits into "5", "128" and "255". Any other
                        // part count throws ExpertIConfigurationException with the raw value in
                        // the message.
                        var valueStrings = colorAttribute.Value.Split(ColorValueSeparators, StringSplitOptions.RemoveEmptyEntries);

                        if (valueStrings.Length != 3)
                        {
                            throw new ExpertIConfigurationException("Invalid color definition value '" + colorAttribute.Value + "'");
                        }
                        // FromArgb throws ArgumentException for a component above 255. The
                        // resulting colour is opaque.
                        color.Value = System.Drawing.Color.FromArgb(ParseInt(valueStrings[0]), ParseInt(valueStrings[1]), ParseInt(valueStrings[2]));
                    }
                    colorTable.Colors.Add(color);
                }
            }
        }

        /// <summary>
        /// A missing attribute yields 0. A present but malformed value is not defaulted, and the
        /// exception from ParseInt propagates.
        /// </summary>
        private static int ParseIntAttribute(XmlNode node, string attributeName)
        {
            var attribute = node.Attributes[attributeName];
            if (attribute != null)
            {
                return ParseInt(attribute.Value);
            }
            return 0;
        }

        private static int ParseInt(string valueString)
        {
            // NumberStyles.None accepts digits only, so "-1", "+1", "1,000" and an empty string
            // throw FormatException, and values above int.MaxValue throw OverflowException.
            // Surrounding whitespace is removed by Trim first.
            return int.Parse(valueString.Trim(), System.Globalization.NumberStyles.None, CultureInfo.InvariantCulture);
        }
        #endregion IO xml

        #region overrides
        /// <summary>
        /// With no scheme and empty tables, this gives "ExpertICustomColorDefinition(NoScheme,
        /// Table128Grey 0 colors, Table224Grey 0 colors)".
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}({1}, {2} {3} colors, {4} {5} colors)",
                GetType().Name,
                SchemeName ?? "NoScheme",
                Grey128Table.TableName,
                Grey128Table.Colors.Count,
                Grey224Table.TableName,
                Grey224Table.Colors.Count);
        }
        #endregion overrides
        #endregion methods
    }
}
