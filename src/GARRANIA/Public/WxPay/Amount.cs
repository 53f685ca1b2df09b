/*
 * Plain data shapes for a WeChat Pay H5 request: the order total, and scene info carrying the
 * payer's client IP and H5 type and app name.
 */
namespace GARRANIA.Public.WxPay
{
    public class Amount
    {
        public int total { get; set; }
    }
    public class Sceneinfo
    {
        public string payer_client_ip { get; set; }
        public H5info h5_info { get; set; }
    }
    public class H5info
    {
        public string type { get; set; }
        public string app_name { get; set; }
    }


}
