namespace LanbeRa
{
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xml;
    public class XmlReader
    {
        /// <summary>
        /// Reads config XML into records. Every element under the root is one record, and each of
        /// its attributes (or child elements holding text) names a public field of TRECORD, set
        /// through SetField; lists are kept as plain strings, e.g. "1|2|3", which the record
        /// classes split themselves. The record is stored under the value of its keyName field, a
        /// later record with the same key replacing the earlier one. For example:
        /// <Heros>
        ///     <Hero heroId="1" prefab="Xiongda" carPrefab="Car1" hookPrefab="Hook1"/>
        ///     <Hero><heroId>2</heroId><prefab>Xionger</prefab></Hero>
        /// </Heros>
        /// A value that does not parse is logged, and the field keeps what SetField wrote.
        /// </summary>
        public static void ReadXmlData<TKEY, TRECORD>(string xml, string keyName, Dictionary<TKEY, TRECORD> dict) where TRECORD : new()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            FieldInfo keyField = typeof(TRECORD).GetField(keyName);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (null == element)
                {
                    continue;
                }

                TRECORD record = new TRECORD();
                foreach (XmlAttribute attr in element.Attributes)
                {
                    ReadValue(record, attr.Name, attr.Value, element.Name);
                }
                foreach (XmlNode child in element.ChildNodes)
                {
                    if (child is XmlElement)
                    {
                        ReadValue(record, child.Name, child.InnerText, element.Name);
                    }
                }
                dict[(TKEY)keyField.GetValue(record)] = record;
            }
        }

        // Sets one named value on a record; names that are no field of the record are skipped.
        private static void ReadValue(object record, string name, string data, string recordName)
        {
            FieldInfo fi = record.GetType().GetField(name);
            if (null != fi && !SetField(record, fi, data))
            {
                DortanorLog.Error(string.Format("{0}.{1} = \"{2}\" 格式错误", recordName, name, data));
            }
        }

        /// <summary>
        /// Parses a text value into the field's type; returns false for a null field or data, a
        /// failed parse, or a field type not listed below, which is left untouched.
        /// </summary>
        public static bool SetField(object obj, FieldInfo fi, string data)
        {
            if (null == fi || null == data)
            {
                return false;
            }

            // An empty string counts as success and leaves the field at its current value.
            if (string.Empty == data)
            {
                return true;
            }

            bool ret = false;
            if (typeof(int) == fi.FieldType)
            {
                int parseData = 0;
                ret = int.TryParse(data, out parseData);
                // The field is written even when parsing fails, so a bad value resets it to 0
                // while the method returns false.
                fi.SetValue(obj, parseData);
            }
            else if (typeof(uint) == fi.FieldType)
            {
                uint parseData = 0;
                ret = uint.TryParse(data, out parseData);
                fi.SetValue(obj, parseData);
            }
            else if (typeof(string) == fi.FieldType)
            {
                fi.SetValue(obj, data);
                ret = true;
            }
            else if (typeof(float) == fi.FieldType)
            {
                float parseData = 0.0f;
                ret = float.TryParse(data, out parseData);
                fi.SetValue(obj, parseData);
            }
            else if (typeof(bool) == fi.FieldType)
            {
                bool parseData = false;
                // Accepts "true"/"false" first, then falls back to an integer where any nonzero
                // value means true, e.g. "2" gives true and "0" gives false.
                if (!bool.TryParse(data, out parseData))
                {
                    //between 0 , 1
                    int tmpParseData = 0;
                    ret = int.TryParse(data, out tmpParseData);
                    parseData = 0 != tmpParseData;
                    // A non-numeric string still writes false here and returns false.
                    fi.SetValue(obj, parseData);
                }
                else
                {
                    ret = true;
                    fi.SetValue(obj, parseData);
                }
            }
            else if (typeof(short) == fi.FieldType)
            {
                short parseData = 0;
                ret = short.TryParse(data, out parseData);
                fi.SetValue(obj, parseData);
            }
            else if (typeof(ushort) == fi.FieldType)
            {
                ushort parseData = 0;
                ret = ushort.TryParse(data, out parseData);
                fi.SetValue(obj, parseData);
            }
            else if (typeof(double) == fi.FieldType)
            {
                double parseData = 0;
                ret = double.TryParse(data, out parseData);
                fi.SetValue(obj, parseData);
            }
            else if (typeof(byte) == fi.FieldType)
            {
                byte parseData = 0;
                ret = byte.TryParse(data, out parseData);
                fi.SetValue(obj, parseData);
            }
            else if (typeof(sbyte) == fi.FieldType)
            {
                sbyte parseData = 0;
                ret = sbyte.TryParse(data, out parseData);
                fi.SetValue(obj, parseData);
            }
            return ret;

        }
    }
}
