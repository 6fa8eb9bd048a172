/*
 * Builds numbered text tables in which each line is an index in four or more lowercase hex digits,
 * then "=", then a value. The -e mode writes entries with empty values. The -b mode reads a byte
 * file, splits it into one- or two-byte characters and writes each character as the value of the
 * next entry, with each line ending in CRLF. Every count and start index on the command line is
 * parsed as hexadecimal, and a missing or malformed argument ends in a catch that prints the usage
 * text.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace ConsoleApplication1
{
    class Program
    {
        /// <summary>
        /// Encodes with ASCII, so only the hex digits and "=" that Main passes in are expected
        /// here; a non-ASCII character would become "?".
        /// </summary>
        public static byte[] StrToByteArray(string str)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            return encoding.GetBytes(str);
        }

        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage:");
                Console.WriteLine("-e FileName NumberOfEntries");
                Console.WriteLine("-b InputFile OutputFile StartEntry [NumberOfEntries]");
                return;
            }

            // Any first argument other than -e or -b does nothing and exits silently.
            if (args[0] == "-e")
            {
                // First write

                try
                {
                    using (StreamWriter sw = new StreamWriter(args[1]))
                    {
                        // args[2] is hex, so "10" gives 16 lines, 0000= through 000f=; the bound
                        // is parsed again on every pass.
                        for (int i = 0; i < Convert.ToInt32(args[2], 16); i++)
                        {
                            sw.Write(string.Format("{0:x4}", i));
                            sw.WriteLine("=");
                        }
                    }
                }
                catch
                {
                    // Reached when args[1] or args[2] is missing, the count is not valid hex, or
                    // the file cannot be created.
                    Console.WriteLine("Usage:");
                    Console.WriteLine("-e FileName NumberOfEntries");
                    Console.WriteLine("-b InputFile OutputFile StartEntry [NumberOfEntries]");
                }
            }
            else if (args[0] == "-b")
            {
                // Convert from Binary

                try
                {
                    FileStream fs = new FileStream(args[1], FileMode.Open, FileAccess.Read);
                    BinaryReader r = new BinaryReader(fs);
                    // text holds every kept character followed by a 0 separator and grows with
                    // Array.Resize as bytes are read; numberOfEntries counts those characters.
                    byte[] text = new byte[0];
                    int textPosition = 0;
                    int numberOfEntries = 0;

                    byte b;
                    // Fill text with the input's characters and create extra empty space for the 0's
                    for (int i = 0; i < fs.Length; i++)
                    {
                        b = r.ReadByte();
                        // CR and LF are also below 0x20, so input line breaks never become
                        // characters.
                        if (b >= 0x20) // Don't copy Control Characters
                        {
                            Array.Resize(ref text, text.Length + 2);
                            if (b < 0x80) // It's a ASCII/ANSI Character, use 0 to Terminate and extra space
                            {
                                text[textPosition++] = b;
                                text[textPosition++] = 0;
                                numberOfEntries++;
                            }
                            else // It's a Multibyte Character, copy the second byte as well before the terminating 0
                            {
                                // A lead byte of 0x80 or more is paired with the byte after it,
                                // and i++ keeps the loop bound in step with that extra read; input
                                // 41 62 82 A0 gives text 41 00 62 00 82 A0 00 and three entries.
                                text[textPosition++] = b;
                                Array.Resize(ref text, text.Length + 1);
                                text[textPosition++] = r.ReadByte();
                                i++;
                                text[textPosition++] = 0;
                                numberOfEntries++;
                            }
                        }
                    }
                    fs.Close();

                    int c = 0;
                    FileStream TextFile = new FileStream(args[2], FileMode.Create);
                    using (BinaryWriter writer = new BinaryWriter(TextFile))
                    {

                        // A given count replaces the character count; a smaller count drops
                        // trailing characters, and a larger one adds entries with no value.
                        if (args.Length > 4) // Use NumberOfEntries
                            numberOfEntries = Convert.ToInt32(args[4], 16);

                        // Entry numbers start at the hex start index, so start 10 with three
                        // characters writes 0010= to 0012=.
                        for (int i = Convert.ToInt32(args[3], 16); i < numberOfEntries + Convert.ToInt32(args[3], 16); i++)
                        {
                            writer.Write(StrToByteArray(string.Format("{0:x4}=", i)));
                            // Each entry copies bytes up to the next 0 separator, so characters
                            // are consumed in order from text and c always rests on the start of
                            // the next character; entries past the end of the text stay empty.
                            while (c < text.Length && text[c] != 0)
                            {
                                writer.Write(text[c++]);
                            }
                            // Steps over the 0 separator so the next entry begins on the next
                            // character.
                            c++;
                            writer.Write((byte)0x0D);                               // Line Return
                            writer.Write((byte)0x0A);                               // \n
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only a missing input file reports File not found; other failures, such as
                    // absent arguments or bad hex, print the usage text.
                    if(ex is FileNotFoundException)
                    {
                        Console.WriteLine("File not found");
                    }
                    else
                    {
                        Console.WriteLine("Usage:");
                        Console.WriteLine("-e FileName NumberOfEntries");
                        Console.WriteLine("-b InputFile OutputFile StartEntry [NumberOfEntries]");
                    }
                }
            }
        }
    }
}
