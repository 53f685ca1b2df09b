/*
 * Records one system operation: who acted, which table and row, what kind of action, a detail
 * text, the SQL text, the time, and the client's IP and info.
 */
using System;

namespace GARRANIA.Models
{
    // 系统操作日志类
    public class Log
    {
        public int ID { get; set; } // 日志ID
        public int accountID { get; set; } // 操作人员ID
        public string strTableName { get; set; } // 操作数据表名称
        public int dataID { get; set; } // 操作数据ID
        public LOG_ACTION action { get; set; } // 操作类型
        public string strDetail { get; set; } // 操作详情
        public string strSql { get; set; } // SQL语句
        public DateTime time { get; set; } // 时间
        public string strClientIP { get; set; } // 客户端IP地址
        public string strClientInfo { get; set; } // 客户端信息
        /// <summary>
        /// The four values are add, delete, change and query, numbered 0 to 3 in that order by
        /// default.
        /// </summary>
        public enum LOG_ACTION
        {
            增,
            删,
            改,
            查
        }
    }

}
