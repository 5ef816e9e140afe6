namespace Selvaren.Model
{
    /// <summary>
    /// A workstation's network settings, in the wire order of PacketCodec.NetworkSettingToBytes.
    /// </summary>
    public class netNetworkSetting
    {
        public string _server_ip;
        public int _port;
        public string _ssid;
        public string _security_mode;
        public string _encrypt_type;
        public string _wskey;
        public string _local_ip;
        public string _network_ip_mask;
        public string _defult_getway;
    }
}
