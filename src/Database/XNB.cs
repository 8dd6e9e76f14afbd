/*
 * Turns a video stream into two files next to filepath: a byte-for-byte .wmv copy and an .xnb file
 * that describes it. Wmv2Xnb first checks the 16-byte header GUID. It then scans forward byte by
 * byte for the file info, stream info and extended stream info GUIDs, and seeks back to each found
 * object to read the duration, the frame width and height, and the frame timing. These values are
 * written after fixed leading bytes, and the total length is patched in last. If a check fails or
 * the scan reaches the end of the stream, both outputs are deleted and the method returns false.
 */
using System;
using System.IO;

namespace LumenLiquid.Database
{
    internal static class XNB
    {
        static readonly Guid AsfHeader = new Guid("75B22630-668E-11CF-A6D9-00AA0062CE6C"); // Header GUID
        static readonly Guid AsfVideo = new Guid("BC19EFC0-5B4D-11CF-A8FD-00805F5C442B");  // Stream Type GUID - Video
        static Guid _asfFileinfo = new Guid("8CABDCA1-A947-11CF-8EE4-00C00C205365");       // File info block
        static Guid _asfStreaminfo = new Guid("B7DC0791-A9B7-11CF-8EE6-00C00C205365");     // Stream info block
        static Guid _asfExtendedstreaminfo = new Guid("14E6A5CB-C672-4332-8399-A96952065B5A");     // Extended stream info block
        static long _asfMinexstreamsize = 136;
        /// <summary>
        /// Smallest stream info object size accepted when a video stream is matched.
        /// </summary>
        private const long AsfMinstreamsize = 120;

        /// <summary>
        /// The copy takes wmv from its current position, while parsing seeks back to offset 0, so
        /// wmv must support seeking.
        /// </summary>
        public static bool Wmv2Xnb(string filepath, Stream wmv, Guid gameGUID)
        {
            string basepath = System.IO.Path.GetDirectoryName(filepath);
            // Both outputs share filepath's directory and base name, and FileMode.Create
            // overwrites an existing file of either name.
            string outputWmv = System.IO.Path.Combine(basepath, System.IO.Path.GetFileNameWithoutExtension(filepath) + ".wmv");
            string outputXnb = System.IO.Path.Combine(basepath, System.IO.Path.GetFileNameWithoutExtension(filepath) + ".xnb");

            var fs_wmv = new FileStream(outputWmv, FileMode.Create);
            wmv.CopyTo(fs_wmv);
            fs_wmv.Close();

            // The copy left wmv at its end, so it is rewound here and the header check reads the
            // first 16 bytes.
            wmv.Seek(0, SeekOrigin.Begin);
            FileStream filestream = new FileStream(outputXnb, FileMode.Create);
            BinaryReader reader = new BinaryReader(wmv);
            BinaryWriter writer = new BinaryWriter(filestream);

            var header = reader.ReadBytes(16);
            // A stream that does not start with the header GUID is rejected, and the outputs just
            // created are removed.
            if (new Guid(header) != AsfHeader)
            {
                writer.Close();
                filestream.Close();
                File.Delete(outputWmv);
                File.Delete(outputXnb);
                return false;
            }

            // Skips the remaining header fields (8 + 4 + 1 + 1 bytes), so the scan starts at
            // offset 30.
            reader.ReadInt64();
            reader.ReadInt32();
            reader.ReadByte();
            reader.ReadByte();

            // Each object type gets its own found flag and location. isMismatch is reset after
            // every candidate check, so one failed match cannot affect the next.
            bool isMismatch = false;
            bool foundFile = false;
            bool foundStream = false;
            bool foundExtendedStream = false;
            long infoLocation = 0;
            long streamLocation = 0;
            long extendedStreamLocation = 0;
            // Each pass tries the byte just read against the first byte of all three GUIDs. The
            // loop ends only when all three are found, or when a read past the end throws and the
            // method cleans up and returns false.
            while (true)
            {
                byte b;
                try
                {
                    b = reader.ReadByte();
                }
                catch (Exception)
                {
                    filestream.Close();
                    File.Delete(outputWmv);
                    File.Delete(outputXnb);
                    return false;
                }

                // For a candidate, compares this byte and the following 15 with the GUID, reading
                // one byte ahead for each matched position.
                if (b == _asfFileinfo.ToByteArray()[0])
                {
                    int i;
                    for (i = 0; i < 16; i++)
                    {
                        if (b != _asfFileinfo.ToByteArray()[i] || wmv.Position == wmv.Length)
                        {
                            isMismatch = true;
                            break;
                        }
                        b = reader.ReadByte();
                    }
                    if (!isMismatch)
                    {
                        // Position minus one is the byte just after the GUID, where the object's
                        // size field starts. For a GUID at offset 100, the reads end at 117 and
                        // the location is 116.
                        infoLocation = reader.BaseStream.Position - 1;
                        foundFile = true;
                    }
                    wmv.Seek(-(i - 1), SeekOrigin.Current);
                }
                isMismatch = false;

                if (b == _asfStreaminfo.ToByteArray()[0])
                {
                    int i;
                    for (i = 0; i < 16; i++)
                    {
                        if (b != _asfStreaminfo.ToByteArray()[i] || wmv.Position == wmv.Length)
                        {
                            isMismatch = true;
                            break;
                        }
                        b = reader.ReadByte();
                    }

                    if (!isMismatch)
                    {
                        streamLocation = reader.BaseStream.Position - 1;
                        // Reads the object size and the stream type GUID. The stream counts only
                        // if the size is at least AsfMinstreamsize and the type is the video GUID,
                        // so other stream objects keep the scan going.
                        wmv.Seek(streamLocation, SeekOrigin.Begin);
                        long stream_vidsize = reader.ReadInt64();
                        Guid stream_vidguid = new Guid(reader.ReadBytes(16));
                        if (stream_vidsize >= AsfMinstreamsize && stream_vidguid == AsfVideo) foundStream = true;
                        wmv.Seek(streamLocation, SeekOrigin.Begin);
                    }
                    wmv.Seek(-(i - 1), SeekOrigin.Current);
                }
                isMismatch = false;

                if (b == _asfExtendedstreaminfo.ToByteArray()[0])
                {
                    int i;
                    for (i = 0; i < 16; i++)
                    {
                        if (b != _asfExtendedstreaminfo.ToByteArray()[i] || wmv.Position == wmv.Length)
                        {
                            isMismatch = true;
                            break;
                        }
                        b = reader.ReadByte();
                    }
                    if (!isMismatch)
                    {
                        extendedStreamLocation = reader.BaseStream.Position - 1;
                        foundExtendedStream = true;
                        wmv.Seek(extendedStreamLocation, SeekOrigin.Begin);
                    }
                    wmv.Seek(-(i - 1), SeekOrigin.Current);
                }
                isMismatch = false;

                if (foundFile && foundStream && foundExtendedStream) break;
            }

            // Skips the size, a 16-byte GUID and three 64-bit fields to reach the value used for
            // duration.
            wmv.Seek(infoLocation, SeekOrigin.Begin);
            reader.ReadInt64();
            reader.ReadBytes(16);
            reader.ReadInt64();
            reader.ReadInt64();
            reader.ReadInt64();

            // Divides the raw 64-bit value by 10000 and truncates it to int; 50,000,000 gives
            // 5000.
            int duration = (int)(reader.ReadInt64() / 10000);

            wmv.Seek(streamLocation, SeekOrigin.Begin);
            reader.ReadInt64();
            var streamGuid = new Guid(reader.ReadBytes(16));
            // The stream type is checked again at the recorded location, with the same cleanup and
            // false on a mismatch.
            if (streamGuid != AsfVideo)
            {
                writer.Close();
                filestream.Close();
                File.Delete(outputWmv);
                File.Delete(outputXnb);
                return false;
            }
            // Skips a further 16-byte GUID and 8 + 4 + 4 + 2 + 4 bytes of fields to reach the two
            // 32-bit values taken as width and height.
            reader.ReadBytes(16);
            reader.ReadInt64();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt16();
            reader.ReadInt32();
            int width = reader.ReadInt32();
            int height = reader.ReadInt32();

            wmv.Seek(extendedStreamLocation, SeekOrigin.Begin);
            // Skips 3 × 8, 8 × 4 and 2 × 2 bytes, 60 in all, to reach the 64-bit value used for
            // frame timing.
            reader.ReadInt64();
            reader.ReadInt64();
            reader.ReadInt64();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt16();
            reader.ReadInt16();
            // Frames per second is the reciprocal of that value divided by 10,000,000; 333,333
            // gives 0.0333333, which is about 30.0.
            float fps = (float)(1 / (reader.ReadInt64() / 10000000.0));

            // Fixed leading bytes, written exactly as given.
            writer.Write(new byte[] { 88, 78, 66, 119, 5, 1 });
            // Records where a four-byte placeholder goes so the total length can be written there
            // at the end; here that offset is 6.
            long sizeloc = writer.BaseStream.Position;
            writer.Write(0);
            // Fixed block written as-is before the video values.
            writer.Write(new byte[] { 4, 141, 1, 77, 105, 99, 114, 111, 115, 111, 102, 116, 46, 88, 110, 97, 46, 70, 114, 97, 109, 101, 119, 111, 114, 107, 46, 67, 111, 110, 116, 101, 110, 116, 46, 86, 105, 100, 101, 111, 82, 101, 97, 100, 101, 114, 44, 32, 77, 105, 99, 114, 111, 115, 111, 102, 116, 46, 88, 110, 97, 46, 70, 114, 97, 109, 101, 119, 111, 114, 107, 46, 86, 105, 100, 101, 111, 44, 32, 86, 101, 114, 115, 105, 111, 110, 61, 52, 46, 48, 46, 48, 46, 48, 44, 32, 67, 117, 108, 116, 117, 114, 101, 61, 110, 101, 117, 116, 114, 97, 108, 44, 32, 80, 117, 98, 108, 105, 99, 75, 101, 121, 84, 111, 107, 101, 110, 61, 56, 52, 50, 99, 102, 56, 98, 101, 49, 100, 101, 53, 48, 53, 53, 51, 0, 0, 0, 0, 44, 77, 105, 99, 114, 111, 115, 111, 102, 116, 46, 88, 110, 97, 46, 70, 114, 97, 109, 101, 119, 111, 114, 107, 46, 67, 111, 110, 116, 101, 110, 116, 46, 83, 116, 114, 105, 110, 103, 82, 101, 97, 100, 101, 114, 0, 0, 0, 0, 43, 77, 105, 99, 114, 111, 115, 111, 102, 116, 46, 88, 110, 97, 46, 70, 114, 97, 109, 101, 119, 111, 114, 107, 46, 67, 111, 110, 116, 101, 110, 116, 46, 73, 110, 116, 51, 50, 82, 101, 97, 100, 101, 114, 0, 0, 0, 0, 44, 77, 105, 99, 114, 111, 115, 111, 102, 116, 46, 88, 110, 97, 46, 70, 114, 97, 109, 101, 119, 111, 114, 107, 46, 67, 111, 110, 116, 101, 110, 116, 46, 83, 105, 110, 103, 108, 101, 82, 101, 97, 100, 101, 114, 0, 0, 0, 0, 0, 1 });
            // Each value follows a one-byte marker, in this order: file name, duration, width,
            // height, frames per second, then a zero int. BinaryWriter writes the name with a
            // length prefix, and writes the ints and the float as four little-endian bytes each.
            writer.Write((byte)2);
            // Stores only the copied video's file name, without its directory.
            writer.Write(System.IO.Path.GetFileName(outputWmv));
            writer.Write((byte)3);
            writer.Write(duration);
            writer.Write((byte)3);
            writer.Write(width);
            writer.Write((byte)3);
            writer.Write(height);
            writer.Write((byte)4);
            writer.Write(fps);
            writer.Write((byte)3);
            writer.Write(0);
            // Patches the placeholder with the final file length, which includes the leading
            // bytes; a 600-byte output gets 600 at offset 6.
            writer.BaseStream.Seek(sizeloc, SeekOrigin.Begin);
            writer.Write((int)writer.BaseStream.Length);
            writer.Close();
            filestream.Close();
            return true;
        }
    }
}
