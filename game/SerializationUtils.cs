/*
 * Converts ints, floats, strings and bools to byte arrays and back using BitConverter's machine
 * byte order; a string becomes its UTF-16 code units, two bytes per char.
 */
using System.Text;
using System;

public static class SerializationUtils
{
	public static byte[] Serialize(object data)
	{
		Type type = data.GetType();
		if (type == typeof(int)) {
            return BitConverter.GetBytes((int)data);
        }
		else if (type == typeof(float)) {
            return BitConverter.GetBytes((float)data);
        }
		else if (type == typeof(string)) {
            // No length prefix or terminator is written: "ab" becomes four bytes, and
            // DeserializeString recovers the char count as byteArray.Length / 2.
            var bytes = new byte[((String)data).Length * sizeof(Char)];
            Buffer.BlockCopy(((String)data).ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
		}
		else if (type == typeof(bool)) {
			return BitConverter.GetBytes((bool)data);
		}
		else {
			// Other types yield an empty array, which the Deserialize methods cannot read back.
			return new byte[0];
		}
	}

    public static int DeserializeInt(byte[] byteArray)
    {
        return BitConverter.ToInt32(byteArray, 0);
	}
	
	public static float DeserializeFloat(byte[] byteArray)
	{
		return BitConverter.ToSingle(byteArray, 0);
	}
	
	public static string DeserializeString(byte[] byteArray)
	{
        var chars = new char[byteArray.Length / sizeof(char)];
        Buffer.BlockCopy(byteArray, 0, chars, 0, byteArray.Length);
        return new string(chars);
	}
	
	public static bool DeserializeBool(byte[] byteArray)
	{
		return BitConverter.ToBoolean(byteArray, 0);
	}
}
