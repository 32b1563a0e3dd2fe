/*
 * Splits a block of received bytes into packets, each a 13-byte header followed by its payload,
 * and holds the decoded header fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ClientConnection
{
    public class Package
    {
        public short Length;
        public int Time;
        public int PackageNumber;
        public short OperationNumber;
        public byte ModuleNumber;
        public byte[] PackageData;
        /// <summary>
        /// Header size: 2 length + 4 packet number + 4 time + 1 module + 2 operation bytes.
        /// </summary>
        public const int AdditionalPackageLength = 13;

        Package() { }

        public Package(short Length, int PackageNumber, int Time, short OperationNumber, byte ModuleNumber, byte[] PackageData)
        {
            this.PackageNumber = PackageNumber;
            this.Length = Length;
            this.Time = Time;
            this.OperationNumber = OperationNumber;
            this.ModuleNumber = ModuleNumber;
            this.PackageData = PackageData;
        }
        /// <summary>
        /// Cuts received bytes into packets: each starts with its total length, header included
        /// </summary>
        public static Package[] GetPackagesFromBuffer(byte[] Buffer)
        {
            List<Package> Packs = new List<Package>();
            int Offset = 0;
            // Loops while a whole header still fits; each packet's first short is its full length,
            // header included, read in machine byte order as Pack writes it.
            while (Offset + AdditionalPackageLength <= Buffer.Length)
            {
                short Length = BitConverter.ToInt16(Buffer, Offset);
                // A length below the header size or past the buffer end stops parsing: with 20
                // bytes and a first length of 13, one empty-payload packet is returned and the
                // last 7 bytes are left.
                if (Length < AdditionalPackageLength || Offset + Length > Buffer.Length)
                    break;
                byte[] Data = new byte[Length - AdditionalPackageLength];
                Array.Copy(Buffer, Offset + AdditionalPackageLength, Data, 0, Data.Length);
                Packs.Add(new Package(Length, BitConverter.ToInt32(Buffer, Offset + 2), BitConverter.ToInt32(Buffer, Offset + 6),
                    BitConverter.ToInt16(Buffer, Offset + 11), Buffer[Offset + 10], Data));
                Offset += Length;
            }
            return Packs.ToArray();
        }
    }
}
