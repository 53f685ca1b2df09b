namespace GARRANIA.Models
{
    // 房间单元类型
    public class ROOM_TYPE
    {
        /// <summary>
        /// These are static fields, not const, so any code can reassign them at runtime.
        /// </summary>
        public static string CHUANG_KE_GONG_YU = "创客工寓"; // 2人
        public static string REN_CAI_GONG_YU = "人才公寓"; // 3-4人
        public static string ZONG_CAI_GONG_YU = "总裁公寓"; // 3-4
        public static string FU_WU_SHI_ZONG_CAI_GONG_YU = "服务式总裁公寓"; // 3-4
    }

    // 房间 结构体
    public class Room
    {
        // 基本情况
        public int ID { get; set; } // 房间ID

        /// <summary>
        /// The building is a string, while floor and room number are uint. Together the three
        /// levels locate a room.
        /// </summary>
        public string strLouHao { get; set; } // （**）楼号id 1级id 图中一层所有的房间都是同一个id
        public uint dwLouCeng { get; set; } // 楼层 2级id
        /// <summary>
        /// Being uint, floor and room number cannot be negative, but zero is allowed.
        /// </summary>
        public uint dwShiHao { get; set; } // （**）室号 3及id
        public string strHuXingDetail { get; set; } // 具体户型
        public decimal dPrice { get; set; } // 价格
        public string strStyle { get; set; } // （**）装修风格
        public decimal dMianJi { get; set; } // 面积

        // —— 减少字段类型：使用静态绑定的类型库
        public string strType { get; set; }//房间类型

        public string strHuXing { get; set; } // **（影响房源列表）户型（*室*厅*卫）
        /// <summary>
        /// 状态
        /// </summary>
        public ROOM_STATE state { get; set; }

        // 租客个人信息
        public string strName { get; set; } // 租客姓名
        public string strPhoneNum { get; set; } // 租客电话
        public string strIDCardNum { get; set; } // 租客身份证号码
        /// <summary>
        /// The move-in date is a string, so a lease end date needs parsing before adding the month
        /// count.
        /// </summary>
        public string strDateIn { get; set; } // 入住时间
        public uint dwZuLinYueShu { get; set; } // 租赁月数

        // 能耗信息
        public decimal dShui { get; set; } // 每月用水量
        public decimal dDian { get; set; } // 每月用电量
        // 备注信息
        public string strOtherInfo { get; set; } // 备注信息

        // 配套设施信息
        public bool isWuXian { get; set; } // 有无无线
        /// <summary>
        /// Each amenity flag defaults to false, so a new Room starts with no amenities marked.
        /// </summary>
        public bool isDianShi { get; set; } // 有无电视
        public bool isKongTiao { get; set; } // 有无空调
        public bool isBingXiang { get; set; } // 有无冰箱
        public bool isXiShu { get; set; } // 有无洗漱台
        public bool isMuYu { get; set; } // 有无沐浴
        public bool isCeSuo { get; set; } // 有无厕所
        public bool isChuiFengJi { get; set; } // 有无吹风机
        public bool isTuoXie { get; set; } // 有无拖鞋
        public bool isReShuiHu { get; set; } // 有无热水壶
        public bool isChuFang { get; set; } // 有无厨房
    }
}
