/*
 * Turns an object into one text line and back. The line holds the source path, the lowercased type
 * name and the hex-encoded BinaryFormatter bytes, separated by commas. ObjectToString builds the
 * line, StringToObject reads only the hex after the last comma, and GetSourceFilePath reads only
 * the path before the first comma. Both conversion methods catch every exception and return null
 * when they fail.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace TORTEZA.FileSystemItems
{
    public class ObjectConverter
    {
        #region MethodsPublic
        //This method converts any object into the string;
        public string ObjectToString(string p_strSourceFilePath, object p_Object)
        {
            string strObjectInString = null;
            string strObjectType = null;
            string strData = null;
            MemoryStream stream = null;
            BinaryFormatter binaryFormat = null;
            byte[] bData = null;
            if (p_Object == null || string.IsNullOrEmpty(p_strSourceFilePath)) return strObjectInString;

            try
            {
                // Spaces are escaped so GetSourceFilePath can restore them. Commas are not
                // escaped, so the path must hold no comma for GetSourceFilePath to return it
                // whole.
                p_strSourceFilePath = p_strSourceFilePath.Replace(" ", "%20");
                strObjectType = p_Object.GetType().ToString().ToLower();
                stream = new MemoryStream();
                binaryFormat = new BinaryFormatter();
                binaryFormat.Serialize(stream, p_Object); //Serialize data and stores into the memory stream
                stream.Position = 0;
                bData = new byte[stream.Length]; //Create a byte array of length memory stream
                stream.Read(bData, 0, (int)stream.Length);
                strData = BitConverter.ToString(bData).Replace("-", String.Empty); //Converts byte array into string
                // Example: the path "C:\a b.pst" with a string object gives
                // "C:\a%20b.pst,system.string," followed by two uppercase hex digits for each
                // serialized byte.
                strObjectInString = p_strSourceFilePath + ',' + strObjectType + ',' + strData;
            }
            catch (Exception) { }
            return strObjectInString;
        }

        public object StringToObject(string p_String)
        {
            string strData = null;
            MemoryStream stream = null;
            BinaryFormatter binaryFormatter = null;
            byte[] bData = null;
            object objObject = null;
            if (string.IsNullOrEmpty(p_String)) return objObject;

            try
            {
                // The hex part holds no commas, so the text after the last comma is the whole
                // payload even when the path contains commas.
                strData = p_String.Substring(p_String.LastIndexOf(",") + 1);
                bData = HexStringToByteArray(strData);
                stream = new MemoryStream(bData);
                binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new ItemTypeBinder();
                objObject = binaryFormatter.Deserialize(stream);
            }
            catch (Exception) { }
            return objObject;
        }

        public string GetSourceFilePath(string p_String)
        {
            if (string.IsNullOrEmpty(p_String)) return string.Empty;
            // A string with no comma makes IndexOf return -1, and Substring then throws
            // ArgumentOutOfRangeException, which is not caught here.
            return p_String.Substring(0, p_String.IndexOf(",")).Replace("%20", " ");
        }
        #endregion

        #region Methods Private
        //This method converts the Strings into a byte[]
        private byte[] HexStringToByteArray(string Hex)
        {
            byte[] bytes = new byte[Hex.Length / 2];
            // The table is indexed by the character minus '0': '0' to '9' map to 0 to 9, and 'A'
            // to 'F' (offsets 17 to 22) map to 10 to 15. After ToUpper, "4f" gives 4<<4|15 = 0x4F.
            int[] HexValue = new int[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F };

            // On an odd length or a character outside the table, the exception stops the loop. The
            // bytes filled so far are returned and the rest stay zero.
            try
            {
                for (int x = 0, i = 0; i < Hex.Length; i += 2, x += 1)
                {
                    bytes[x] = (byte)(HexValue[Char.ToUpper(Hex[i + 0]) - '0'] << 4 | HexValue[Char.ToUpper(Hex[i + 1]) - '0']);
                }
            }
            catch { }
            return bytes;
        }
        #endregion
    }
}
