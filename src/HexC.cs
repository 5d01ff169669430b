using System;

namespace HexNs
{
	public class HexC
	{
		/// <summary>
		/// Turns each two-digit hex string into one byte, so { "01", "AB" } gives { 0x01, 0xAB }.
		/// </summary>
		public static byte[] HexStrArrayToBytesArray(string[] hex_str_array)
		{
			byte[] bytes = new byte[hex_str_array.Length];
			for (int i = 0; i < hex_str_array.Length; i++)
			{
				bytes[i] = Convert.ToByte(hex_str_array[i], 16);
			}
			return bytes;
		}
	}
}
