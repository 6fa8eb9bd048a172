/*
 * Tests run two console programs, ConsoleApplication1 and table_endianess, in-process through
 * their own entry points and check the table files they write. Each test works in its own
 * temporary directory, which is removed afterwards. One test chains the programs, feeding the
 * empty-entry table from the first into the byte-order swap of the second.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

// Both programs write to the global Console, so all their tests stay in this one class.
public class ProgramTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets its own directory.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(dir, true);

    string TempFile(string name) => Path.Combine(dir, name);

    // Runs a program's own Main with the arguments a user types and returns what it printed.
    static string Run(string program, params string[] args)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        // Main receives the string array as its single argument; the finally block restores the
        // console even when Main throws.
        try { Assembly.Load(program).EntryPoint.Invoke(null, new object[] { args }); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    [Fact]
    public void EmptyEntriesCountIsHex()
    {
        Run("ConsoleApplication1", "-e", TempFile("e.tbl"), "12");

        // "12" is read as hex, so 0x12 = 18 lines, keys 0000 through 0011, each with an empty
        // value.
        Assert.Equal(Enumerable.Range(0, 0x12).Select(i => i.ToString("x4") + "="), File.ReadAllLines(TempFile("e.tbl")));
    }

    [Fact]
    public void TextBecomesOneEntryPerPrintableCharacter()
    {
        // CR, LF and tab are expected to be skipped, while 0x82 and 0xA0 are kept.
        File.WriteAllBytes(TempFile("in.txt"), Encoding.Latin1.GetBytes("Hi\r\n\t!\u0082\u00a0"));

        Run("ConsoleApplication1", "-b", TempFile("in.txt"), TempFile("all.tbl"), "100");
        // The trailing "2" caps output at two entries, so only H and i appear.
        Run("ConsoleApplication1", "-b", TempFile("in.txt"), TempFile("two.tbl"), "100", "2");

        // The two high bytes share the single entry 0103.
        Assert.Equal(Encoding.Latin1.GetBytes("0100=H\r\n0101=i\r\n0102=!\r\n0103=\u0082\u00a0\r\n"), File.ReadAllBytes(TempFile("all.tbl")));
        Assert.Equal(Encoding.ASCII.GetBytes("0100=H\r\n0101=i\r\n"), File.ReadAllBytes(TempFile("two.tbl")));
    }

    [Fact]
    public void MissingArgumentsPrintUsageAndMissingInputIsReported()
    {
        Assert.StartsWith("Usage:", Run("ConsoleApplication1"));
        Assert.StartsWith("Usage:", Run("ConsoleApplication1", "-e", TempFile("e.tbl")));
        Assert.StartsWith("File not found", Run("ConsoleApplication1", "-b", TempFile("none.txt"), TempFile("out.tbl"), "100"));
        Assert.StartsWith("Usage:", Run("table_endianess", TempFile("in.tbl")));
    }

    [Fact]
    public void SwapsByteOrderOfCrLfTableWithOrWithoutFinalLineEnd()
    {
        File.WriteAllText(TempFile("in.tbl"), "0100=H\r\n0101=i\r\n");
        // No final line end here, and key 0102 should become 0201.
        File.WriteAllText(TempFile("end.tbl"), "0100=H\r\n0102=i");

        Run("table_endianess", TempFile("in.tbl"), TempFile("out.tbl"));
        Run("table_endianess", TempFile("end.tbl"), TempFile("end.out.tbl"));

        Assert.Equal("0001=H\r\n0101=i\r\n", File.ReadAllText(TempFile("out.tbl")));
        Assert.Equal("0001=H\r\n0201=i", File.ReadAllText(TempFile("end.out.tbl")));
    }

    [Fact]
    public void SwapsByteOrderOfTableFromEmptyEntries()
    {
        Run("ConsoleApplication1", "-e", TempFile("e.tbl"), "12");

        Run("table_endianess", TempFile("e.tbl"), TempFile("out.tbl"));

        var lines = File.ReadAllLines(TempFile("out.tbl"));
        Assert.Equal(0x12, lines.Length);
        // Entry 0011 at index 17 becomes 1100, so line order is kept.
        Assert.Equal("1100=", lines[0x11]);
    }
}
