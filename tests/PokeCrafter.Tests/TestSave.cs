using System;
using System.IO;
using System.Linq;
using PokeCrafter.Context.Gen3;
using PokeCrafter.Lib;
using PokeCrafter.Lib.Gen_3;

namespace PokeCrafter.Tests
{
    /// <summary>
    /// Builds 128 KiB saves from the format facts: blocks rotated in each slot (block i holds
    /// section (i + 5) % 14), checksums valid, slot B newer unless asked otherwise. The newer slot
    /// holds trainer ASH (IDs 12345 and 54321), Treecko in team slot 1, 3 Potions in the PC, 5
    /// Potions and 10 Poké Balls in the bag (empty bag slots hold quantity 0 with the key, as the
    /// games store them), and #25 seen and owned; the older slot's trainer is OLD.
    /// </summary>
    internal static class TestSave
    {
        public const uint EmeraldKey = 0xA1B2C3D4;
        public const uint FireRedKey = 0x0BADF00D;

        public static byte[] Create(GameCode game, bool slotBNewer = true)
        {
            var file = new byte[0x20000];
            for (int slot = 0; slot < 2; slot++)
            {
                bool newer = (slot == 1) == slotBNewer;
                for (int i = 0; i < 14; i++)
                {
                    var block = new byte[4096];
                    int section = (i + 5) % 14;
                    if (section == 0)
                        Trainer(block, game, newer ? "ASH" : "OLD");
                    if (section == 1 && newer)
                        TeamAndItems(block, game);
                    if (section == 4 && newer)
                        block[Pick(game, 0xC0C, 0xCA4, 0xB98) + 3] = 1;
                    Put(block, 0xFF4, (ushort)section);
                    Put(block, 0xFF8, 0x08012025u);
                    Put(block, 0xFFC, newer ? 7u : 6u);
                    Put(block, 0xFF6, Checksum(block, section));
                    Array.Copy(block, 0, file, slot * 0xE000 + i * 0x1000, 4096);
                }
            }

            file[0x1C000] = 0x5A;
            return file;
        }

        /// <summary>
        /// Puts a crafted save file into AppData as ShellViewModel.OpenSave does and builds the
        /// save editor, which fills the catalogue caches.
        /// </summary>
        public static SaveEditorViewModel Open(GameCode game)
        {
            TestDatabase.Open();
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, Create(game));
            AppData.Flush();
            AppData.CurrentSaveData = new SaveData(ByteHelper.StreamToByteArray(path));
            AppData.CurrentSaveDataFileName = path;
            return new SaveEditorViewModel();
        }

        /// <summary>
        /// The default record that PokemonViewModel puts into an empty team slot.
        /// </summary>
        public static byte[] DefaultRecord()
        {
            using (var stream = typeof(AppData).Assembly.GetManifestResourceStream("PokeCrafter.Resources.PKM.Pikachu_Default_FR.pkm"))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        public static T Block<T>()
        {
            return ((SaveData)AppData.CurrentSaveData).BlockDataCollection.OfType<T>().First();
        }

        public static byte[] SaveAndRead(SaveEditorViewModel editor)
        {
            editor.Save();
            return File.ReadAllBytes(AppData.CurrentSaveDataFileName);
        }

        /// <summary>
        /// Where a section stands in the file, in the newer slot.
        /// </summary>
        public static int Section(int id, bool slotBNewer = true)
        {
            return (slotBNewer ? 0xE000 : 0) + (id + 9) % 14 * 0x1000;
        }

        public static int Pick(GameCode game, int rubySapphire, int emerald, int fireRedLeafGreen)
        {
            return game == GameCode.RUBY_SAPPHIRE ? rubySapphire : game == GameCode.EMERALD ? emerald : fireRedLeafGreen;
        }

        public static ushort Checksum(byte[] block, int section)
        {
            int size = section == 0 ? 3884 : section == 4 ? 3848 : section == 13 ? 2000 : 3968;
            uint sum = 0;
            for (int i = 0; i < size; i += 4)
                sum += BitConverter.ToUInt32(block, i);
            return (ushort)((sum & 0xFFFF) + (sum >> 16));
        }

        /// <summary>
        /// Treecko, OT ASH, level 5, with moves Pound and Leer, IVs HP 31 / Atk 1 / SpD 30 and EVs
        /// HP 4 / Spe 252; its personality value puts the substructures in M, E, G, A order.
        /// </summary>
        public static byte[] Record()
        {
            var r = new byte[100];
            Put(r, 0, 0x00C0FFEEu);
            Put(r, 4, 12345 | (54321u << 16));
            Array.Copy(Name("TREECKO", 10), 0, r, 8, 10);
            Put(r, 0x12, (ushort)0x0202);
            Array.Copy(Name("ASH", 7), 0, r, 0x14, 7);
            Put(r, 0x20, (ushort)277);
            Put(r, 0x24, 135u);
            Put(r, 0x2C, (ushort)1);
            Put(r, 0x2E, (ushort)43);
            r[0x34] = 35;
            r[0x35] = 30;
            r[0x38] = 4;
            r[0x3B] = 252;
            Put(r, 0x48, 31u | (1u << 5) | (30u << 25));
            r[0x54] = 5;
            ushort checksum = 0;
            for (int i = 0x20; i < 0x50; i += 2)
                checksum += BitConverter.ToUInt16(r, i);
            Put(r, 0x1C, checksum);
            return Crypt(r, true);
        }

        /// <summary>
        /// Moves the substructures between G, A, E, M order and the personality value's order,
        /// and XORs them with the personality value ^ OT ID.
        /// </summary>
        public static byte[] Crypt(byte[] record, bool encrypt)
        {
            var result = (byte[])record.Clone();
            uint pv = BitConverter.ToUInt32(record, 0);
            uint key = pv ^ BitConverter.ToUInt32(record, 4);
            string order = ((SubDataOrder)(pv % 24)).ToString();
            for (int i = 0; i < 4; i++)
            {
                int stored = 0x20 + i * 12;
                int unshuffled = 0x20 + "GAEM".IndexOf(order[i]) * 12;
                for (int w = 0; w < 12; w += 4)
                {
                    uint word = BitConverter.ToUInt32(record, encrypt ? unshuffled + w : stored + w) ^ key;
                    Put(result, encrypt ? stored + w : unshuffled + w, word);
                }
            }

            return result;
        }

        private static void Trainer(byte[] block, GameCode game, string name)
        {
            Array.Copy(Name(name, 8), block, 8);
            Put(block, 0x0A, (ushort)12345);
            Put(block, 0x0C, (ushort)54321);
            Put(block, 0xAC, game == GameCode.RUBY_SAPPHIRE ? 0u : game == GameCode.EMERALD ? EmeraldKey : 1u);
            if (game == GameCode.FIRERED_LEAFGREEN)
                Put(block, 0xF20, FireRedKey);
            block[0x28 + 3] = 1;
            block[0x5C + 3] = 1;
        }

        private static void TeamAndItems(byte[] block, GameCode game)
        {
            ushort key = (ushort)(game == GameCode.RUBY_SAPPHIRE ? 0 : game == GameCode.EMERALD ? EmeraldKey : FireRedKey);
            int pc = Pick(game, 0x498, 0x498, 0x298);
            int items = Pick(game, 0x560, 0x560, 0x310);
            int balls = Pick(game, 0x600, 0x650, 0x430);
            for (int slot = items; slot < Pick(game, 0x7F8, 0x848, 0x5F8); slot += 4)
                Put(block, slot + 2, key);
            Put(block, pc, (ushort)13);
            Put(block, pc + 2, (ushort)3);
            Put(block, items, (ushort)13);
            Put(block, items + 2, (ushort)(5 ^ key));
            Put(block, balls, (ushort)4);
            Put(block, balls + 2, (ushort)(10 ^ key));
            block[Pick(game, 0x938, 0x988, 0x5F8) + 3] = 1;
            int team = Pick(game, 0x238, 0x238, 0x038);
            Put(block, team - 4, 1u);
            Array.Copy(Record(), 0, block, team, 100);
        }

        /// <summary>
        /// Capital letters only: A is 0xBB.
        /// </summary>
        private static byte[] Name(string name, int length)
        {
            return name.Select(c => (byte)(0xBB + c - 'A')).Concat(Enumerable.Repeat((byte)0xFF, length)).Take(length).ToArray();
        }

        private static void Put(byte[] data, int offset, ushort value)
        {
            BitConverter.GetBytes(value).CopyTo(data, offset);
        }

        private static void Put(byte[] data, int offset, uint value)
        {
            BitConverter.GetBytes(value).CopyTo(data, offset);
        }
    }
}
