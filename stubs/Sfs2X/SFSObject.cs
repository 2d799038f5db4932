// Stand-in for the SmartFox client API's SFSObject: typed key/value pairs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Sfs2X.Entities.Data
{
    public class SFSObject
    {
        /// <summary>
        /// Each value with its type: 's' for a UTF string, 'i' for an int.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<char, object>> data = new Dictionary<string, KeyValuePair<char, object>>();

        public static SFSObject NewInstance()
        {
            return new SFSObject();
        }

        public void PutUtfString(string key, string value)
        {
            data[key] = new KeyValuePair<char, object>('s', value);
        }

        public void PutInt(string key, int value)
        {
            data[key] = new KeyValuePair<char, object>('i', value);
        }

        /**
         *   Returns "key=value" pairs, in the order they were put.
         **/
        public string GetDump()
        {
            // The stub's dump is one line of key=value pairs joined by commas with no types; the
            // SmartFox client's GetDump prints a formatted, multi-line dump that names each
            // value's type.
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, KeyValuePair<char, object>> entry in data)
            {
                pairs.Add(entry.Key + "=" + Convert.ToString(entry.Value.Value, CultureInfo.InvariantCulture));
            }
            return string.Join(", ", pairs);
        }

        /**
         *   Writes the pairs as escaped "key:type:value" fields separated by commas.
         **/
        public string ToWire()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, object>> entry in data)
            {
                if (text.Length > 0)
                {
                    text.Append(',');
                }
                text.Append(Uri.EscapeDataString(entry.Key)).Append(':').Append(entry.Value.Key).Append(':');
                text.Append(Uri.EscapeDataString(Convert.ToString(entry.Value.Value, CultureInfo.InvariantCulture)));
            }
            return text.ToString();
        }

        public static SFSObject FromWire(string text)
        {
            SFSObject result = new SFSObject();
            foreach (string field in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = field.Split(':');
                string key = Uri.UnescapeDataString(parts[0]);
                string value = Uri.UnescapeDataString(parts[2]);
                if (parts[1] == "i")
                {
                    result.PutInt(key, int.Parse(value, CultureInfo.InvariantCulture));
                }
                else
                {
                    result.PutUtfString(key, value);
                }
            }
            return result;
        }
    }
}
