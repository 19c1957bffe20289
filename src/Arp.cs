using System;
using System.Net;
using System.Runtime.InteropServices;

internal class Arp
{
    // Stores ARP table info in the struct
    private struct MIB_IPNETROW
    {
        public int dwIndex;
        public int dwPhysAddrLen;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] bPhysAddr;

        public int dwAddr;
        public int dwType;
    }

    private struct MIB_IPNETTABLE
    {
        public int dwNumEntries;
        public IntPtr table;
    }

    [DllImport("iphlpapi.dll", EntryPoint = "GetIpNetTable")]
    private static extern int GetIpNetTable(IntPtr pIpNetTable, ref int pdwSize, [MarshalAs(UnmanagedType.Bool)] bool bOrder);

    public static IpToMacAddress[] GetArpTable()
    {
        IntPtr ptrTable = IntPtr.Zero;
        try
        {
            int arpSize = 0;
            GetIpNetTable(IntPtr.Zero, ref arpSize, false);
            ptrTable = Marshal.AllocHGlobal(arpSize);
            // ERROR_INSUFFICIENT_BUFFER: the table grew since its size was asked for, so make room and ask again
            while (GetIpNetTable(ptrTable, ref arpSize, false) == 122)
            {
                Marshal.FreeHGlobal(ptrTable);
                ptrTable = Marshal.AllocHGlobal(arpSize);
            }

            MIB_IPNETTABLE arpTbl = (MIB_IPNETTABLE)Marshal.PtrToStructure(ptrTable, typeof(MIB_IPNETTABLE));
            IpToMacAddress[] arpArr = new IpToMacAddress[arpTbl.dwNumEntries];

            // gets the pointer for the first row in the table.
            // The first four bytes are the number of rows
            // The rows follow them right away, on x64 systems too, as a row holds nothing wider than four bytes
            IntPtr rowPtr = ptrTable + sizeof(int);
            int rowBytes = Marshal.SizeOf(typeof(MIB_IPNETROW));

            for (int i = 0; i < arpTbl.dwNumEntries; i++)
            {
                IntPtr p = rowPtr + rowBytes * i;

                // Marshal the pointer into the struct
                MIB_IPNETROW row = (MIB_IPNETROW)Marshal.PtrToStructure(p, typeof(MIB_IPNETROW));

                if (row.dwType == 2) { continue; }

                IPAddress ip = new IPAddress(BitConverter.GetBytes(row.dwAddr));
                byte[] mac = new byte[row.dwPhysAddrLen];
                Array.Copy(row.bPhysAddr, mac, row.dwPhysAddrLen);
                arpArr[i] = new IpToMacAddress(ip, mac);
            }

            return Array.FindAll(arpArr, entry => entry.IpAddress != null);
        }
        finally
        {
            // Clean everything up by freeing the allocated memory so there's no leaky leak
            if (ptrTable != IntPtr.Zero) { Marshal.FreeHGlobal(ptrTable); }
        }
    }
}
