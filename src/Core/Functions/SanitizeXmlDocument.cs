using System.Text;
using System.Xml;

namespace ElroVan.Core.Functions
{
    /// <summary>
    /// Removes the characters that XML 1.0 does not allow, such as control characters, so a text
    /// can be written into a spreadsheet cell.
    /// </summary>
    internal static class SanitizeXmlDocument
    {
        public static string SanitizeXmlString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            var buffer = new StringBuilder(text.Length);

            for (int i = 0; i < text.Length; i++)
            {
                if (XmlConvert.IsXmlChar(text[i]))
                {
                    buffer.Append(text[i]);
                }
                else if (i + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[i + 1], text[i]))
                {
                    buffer.Append(text[i]).Append(text[i + 1]);
                    i++;
                }
            }

            return buffer.ToString();
        }
    }
}
