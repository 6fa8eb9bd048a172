using System;
using System.IO;

namespace table_endianess {
	class Program {

		static void Main(string[] args) {
			if (args.Length < 2) {
				Console.WriteLine("Usage:");
				Console.WriteLine("table_endianess InputFile OutputFile");
				return;
			}
			FileStream inputStream = new FileStream(args[0],FileMode.Open);
			BinaryReader inputReader = new BinaryReader(inputStream);
			byte[] byteArray = new byte[inputStream.Length];
			for (int i = 0; i < inputStream.Length; i++) {
				byteArray[i] = inputReader.ReadByte();
			}
			inputReader.Close();
			FileStream outputStream = new FileStream(args[1], FileMode.Create);
			BinaryWriter outputWriter = new BinaryWriter(outputStream);
			int position = 0;
			// Stopping five bytes early keeps the index at position + 3 inside the array.
			for (; position < byteArray.Length - 5; position += 2) {
				byte b1, b2;
				b1 = byteArray[position];
				b2 = byteArray[position + 1];
				// Swaps the two 16-bit halves of the record's first value, so bytes AA BB CC DD
				// become CC DD AA BB.
				byteArray[position]     = byteArray[position + 2];
				byteArray[position + 1] = byteArray[position + 3];
				byteArray[position + 2] = b1;
				byteArray[position + 3] = b2;
				// Steps past the swapped value and scans to the line break, or to two bytes before
				// the end when the input ends without one. The loop's += 2 then moves past the
				// CR LF pair to the next record, or to the end of the input.
				position += 4;
				while (position + 2 < byteArray.Length && (byteArray[position] != 0x0d) & (byteArray[position+1] != 0x0a)) position++;
			}
			for (int i = 0; i < position; i++) {
				outputWriter.Write(byteArray[i]);
			}
			outputWriter.Close();
		}

	}
}
