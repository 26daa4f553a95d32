using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// The games' English character table, used for trainer and creature names.
    /// </summary>
    public static class TextEncoding
    {
        private const byte Terminator = 0xFF;

        private static readonly Dictionary<byte, char> Characters = new Dictionary<byte, char>();

        static TextEncoding()
        {
            Add(0x00, " ");
            Add(0x2D, "&+");
            Add(0x35, "=");
            Add(0x51, "¿¡");
            Add(0x5B, "%()");
            Add(0xA1, "0123456789!?.-");
            Add(0xB0, "…“”‘’♂♀$,×/ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz");
            Add(0xF0, ":ÄÖÜäöü");
        }

        private static void Add(byte first, string characters)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                Characters[(byte)(first + i)] = characters[i];
            }
        }

        /// <summary>
        /// Reads up to the terminator or the end of the field; bytes outside the table are left
        /// out.
        /// </summary>
        public static string GetString(byte[] data)
        {
            var text = new StringBuilder();
            foreach (byte b in data.TakeWhile(u => u != Terminator))
            {
                char c;
                if (Characters.TryGetValue(b, out c))
                    text.Append(c);
            }

            return text.ToString();
        }

        /// <summary>
        /// Fills a field of the given length: characters outside the table are left out, text past
        /// the length is cut, and the rest of the field is 0xFF.
        /// </summary>
        public static byte[] GetBytes(string text, int length)
        {
            var codes = (text ?? string.Empty)
                .Where(c => Characters.ContainsValue(c))
                .Select(c => Characters.First(u => u.Value == c).Key)
                .Take(length);
            return codes.Concat(Enumerable.Repeat(Terminator, length)).Take(length).ToArray();
        }
    }
}
