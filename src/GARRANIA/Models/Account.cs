/*
 * Holds one login account: an ID, account name, password string and an unsigned user-rights value.
 */
using System.Net.NetworkInformation;

namespace GARRANIA.Models
{
    public class Account
    {
        public int ID { get; set; } // 账户ID
        public string strAccount { get; set; } // 账号
        public string strPassword { get; set; } // 密码
        public uint dwUserRight
        {
            get; 
            set;
        } // 用户权限
    }
}
