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
    }
}
