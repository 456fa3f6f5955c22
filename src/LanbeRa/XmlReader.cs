namespace LanbeRa
{
    using System.Reflection;
    public class XmlReader
    {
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
