/*
 * Holds one client's connection details: a guid, local and external address/port pairs and a
 * password, each field paired with a string key constant. Static helpers convert addresses between
 * IPAddress, string and uint forms.
 */
using System.Net;

namespace SolvaVo.Networking
{
    public class ClientData
    {
        public string guid;
        public const string guidKey = "guid";

        public IPAddress ipAddress;
        public const string ipAddressKey = "ip";

        public int port;
        public const string portKey = "port";
       
        public IPAddress externalIpAddress;
        public const string externalIpAddressKey = "external_ip";

        public int externalPort;
        public const string externalPortKey = "external_port";

        public string password;
        public const string passwordKey = "password";

        public static IPAddress StringToIPAddress(string stringAddress)
        {
            // Unparseable text returns null instead of throwing.
            if (IPAddress.TryParse(stringAddress, out IPAddress ipAddress))
            {
                return ipAddress;
            }
            return null;
        }

        public static IPAddress Ip4ToIPAddress(uint ipAddress)
        {
            // The uint widens to long and its lowest byte becomes the first octet, so 0x0100007F
            // gives 127.0.0.1.
            return new IPAddress(ipAddress);
        }

        public static string IPAddressToString(IPAddress ipAddress)
        {
            // A null address gives a null string.
            return ipAddress?.ToString();
        }
    }
}
