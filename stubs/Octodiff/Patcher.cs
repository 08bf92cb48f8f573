// Stand-in for the Octodiff delta patcher (Octodiff.Core.Patcher), written from the delta format:
// "OCTODELTA", version 0x01, hash algorithm name (BinaryWriter string), int32 hash length, hash of the
// new file, ">>>", then commands until the end: 0x60 copy (int64 start, int64 length) from the basis,
// 0x80 data (int64 length, bytes). A "SHA1" hash is checked against the result.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Octodiff.Core {
    public static class Patcher {
        public static void PatchDeltaFile(string basisFilePath, string deltaFilePath, string newFilePath) {
            using (FileStream basis = File.OpenRead(basisFilePath))
            using (BinaryReader delta = new BinaryReader(File.OpenRead(deltaFilePath)))
            using (FileStream output = File.Create(newFilePath)) {
                Expect(delta, "OCTODELTA");
                if (delta.ReadByte() != 0x01) {
                    throw new InvalidDataException("Unsupported Octodiff delta version");
                }
                string algorithm = delta.ReadString();
                byte[] expected = delta.ReadBytes(delta.ReadInt32());
                Expect(delta, ">>>");
                byte[] buffer = new byte[81920];
                Stream input = delta.BaseStream;
                while (input.Position < input.Length) {
                    byte command = delta.ReadByte();
                    if (command == 0x60) {
                        basis.Seek(delta.ReadInt64(), SeekOrigin.Begin);
                        Copy(basis, output, delta.ReadInt64(), buffer);
                    } else if (command == 0x80) {
                        Copy(input, output, delta.ReadInt64(), buffer);
                    } else {
                        throw new InvalidDataException("Bad Octodiff delta command 0x" + command.ToString("x2"));
                    }
                }
                if (algorithm == "SHA1") {
                    output.Position = 0;
                    if (!SHA1.HashData(output).SequenceEqual(expected)) {
                        throw new InvalidDataException("Octodiff patch result does not match its expected hash");
                    }
                }
            }
        }

        static void Expect(BinaryReader reader, string text) {
            if (Encoding.ASCII.GetString(reader.ReadBytes(text.Length)) != text) {
                throw new InvalidDataException("Bad Octodiff delta header: '" + text + "' expected");
            }
        }

        static void Copy(Stream from, Stream to, long length, byte[] buffer) {
            while (length > 0) {
                int n = from.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
                if (n <= 0) {
                    throw new EndOfStreamException("Octodiff delta reads past the end of its source");
                }
                to.Write(buffer, 0, n);
                length -= n;
            }
        }
    }
}
