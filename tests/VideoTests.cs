/*
 * Tests XNB.Wmv2Xnb, which takes an ASF stream and writes the video beside an XNB that describes
 * it. MakeAsf builds a minimal ASF header in memory. The first test checks the copied .wmv and the
 * values at the end of the .xnb. The second checks that input without the header fails and writes
 * no file.
 */
using System;
using System.IO;
using System.Linq;
using LumenLiquid.Database;
using Xunit;

namespace LumenLiquid.Tests
{
    using Path = System.IO.Path;

    public class VideoTests
    {
        /// <summary>
        /// A small ASF: the header object, then file properties (play duration 5 s), video stream
        /// properties (320x240) and extended stream properties (333,333 per frame, about 30 fps).
        /// </summary>
        private static byte[] MakeAsf()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(new Guid("75B22630-668E-11CF-A6D9-00AA0062CE6C").ToByteArray());
            // The header size is 342. That is 30 for this header object (16 GUID, 8 size, 4 object
            // count, 2 reserved), plus 104, 120 and 88 for the three objects that follow.
            writer.Write(30L + 104 + 120 + 88);
            writer.Write(3);
            writer.Write(new byte[] {1, 2});

            writer.Write(new Guid("8CABDCA1-A947-11CF-8EE4-00C00C205365").ToByteArray());
            writer.Write(104L);
            writer.Write(new byte[16 + 8 + 8 + 8]);
            // ASF times count in 100 ns units, so 50,000,000 is 5 s, which the test reads back as
            // 5000 ms.
            writer.Write(50000000L);
            writer.Write(new byte[32]);

            writer.Write(new Guid("B7DC0791-A9B7-11CF-8EE6-00C00C205365").ToByteArray());
            // 120 = 16 GUID + 8 size + 16 stream type + 38 bytes + 4 width + 4 height + 34.
            writer.Write(120L);
            writer.Write(new Guid("BC19EFC0-5B4D-11CF-A8FD-00805F5C442B").ToByteArray());
            writer.Write(new byte[16 + 8 + 4 + 4 + 2 + 4]);
            writer.Write(320);
            writer.Write(240);
            writer.Write(new byte[34]);

            writer.Write(new Guid("14E6A5CB-C672-4332-8399-A96952065B5A").ToByteArray());
            writer.Write(88L);
            writer.Write(new byte[8 + 8 + 32 + 2 + 2]);
            // 333,333 × 100 ns per frame gives 10,000,000 / 333,333 ≈ 30.00003 fps, which the test
            // accepts within 0.01.
            writer.Write(333333L);
            writer.Write(new byte[4]);
            return stream.ToArray();
        }

        [Fact]
        public void AnAsfVideoIsCopiedBesideAnXnbThatDescribesIt()
        {
            var folder = Directory.CreateTempSubdirectory("video").FullName;
            var asf = MakeAsf();
            Assert.True(XNB.Wmv2Xnb(Path.Combine(folder, "intro.xnb"), new MemoryStream(asf), Guid.NewGuid()));
            Assert.Equal(new[] {"intro.wmv", "intro.xnb"}, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name));
            Assert.Equal(asf, File.ReadAllBytes(Path.Combine(folder, "intro.wmv")));

            var xnb = File.ReadAllBytes(Path.Combine(folder, "intro.xnb"));
            // The Int32 at offset 6 of an XNB header is the file's full length.
            Assert.Equal(xnb.Length, BitConverter.ToInt32(xnb, 6));
            // The values close the file: the video's name, duration, width, height, fps and 0.
            var values = new BinaryReader(new MemoryStream(xnb, xnb.Length - 36, 36));
            // A one-byte marker precedes each value. The first marker is checked as 2 and the
            // others are skipped.
            Assert.Equal(2, values.ReadByte());
            Assert.Equal("intro.wmv", values.ReadString());
            values.ReadByte();
            Assert.Equal(5000, values.ReadInt32());
            values.ReadByte();
            Assert.Equal(320, values.ReadInt32());
            values.ReadByte();
            Assert.Equal(240, values.ReadInt32());
            values.ReadByte();
            Assert.Equal(30, values.ReadSingle(), 0.01);
        }

        [Fact]
        public void InputWithoutTheAsfHeaderLeavesNothing()
        {
            var folder = Directory.CreateTempSubdirectory("video").FullName;
            // 64 zero bytes lack the ASF header GUID, so the call returns false and leaves neither
            // a .wmv nor an .xnb.
            Assert.False(XNB.Wmv2Xnb(Path.Combine(folder, "intro.xnb"), new MemoryStream(new byte[64]), Guid.NewGuid()));
            Assert.Empty(Directory.GetFiles(folder));
        }
    }
}
