using System;
using System.Net;

internal struct IpToMacAddress
{
    private IPAddress m_IpAddress;

    private byte[] m_MacAddress;

    /// <summary>
    /// Gets the IP addreess
    /// </summary>
    public IPAddress IpAddress
    {
        get { return m_IpAddress; }
    }

    /// <summary>
    /// Gets the MAC address
    /// </summary>
    public byte[] MacAddress
    {
        get { return m_MacAddress; }
    }

    /// <summary>
    /// Create an object with IP and MAC addresses 
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="mac"></param>
    public IpToMacAddress(IPAddress ip, byte[] mac)
    {
        m_IpAddress = ip;
        m_MacAddress = mac;
    }

    public override string ToString()
    {
        return string.Format("IP={0} MAC={1}", m_IpAddress, BitConverter.ToString(m_MacAddress));
    }
}
