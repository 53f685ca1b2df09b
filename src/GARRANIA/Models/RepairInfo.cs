/*
 * Holds one repair work order for a room: the request, with time, photo, description and priority;
 * its state; and the result, with completion time, photo, acceptance text, cost and the two phone
 * numbers.
 */
namespace GARRANIA.Models
{
        // 报修信息结构体
        public class RepairInfo
        {
            public int ID { get; set; }
            public int iRoomID { get; set; } // 房间ID
            /// <summary>
            /// DateTime is a value type, so an unset time reads as DateTime.MinValue, not null.
            /// </summary>
            public System.DateTime dateRequest { get; set; } // 期望维修时间
            /// <summary>
            /// Raw image bytes; stays null when no photo is set.
            /// </summary>
            public byte[] imgDataRequest { get; set; } // 报修图片数据
            public string strDetailRequest { get; set; } // 报修详情描述
            public int iPriority { get; set; } // 紧急程度
            public REPAIR_STATE state { get; set; } // 工单状态
            public string strDetailState { get; set; } // 工单状态详情
            public System.DateTime dateResult { get; set; } // 完成时间

            /// <summary>
            /// Null until a completion photo is stored.
            /// </summary>
            public byte[] imgDataResult { get; set; } // 完成图片
            public string strDetailResult { get; set; } // 完成验收结果描述
            /// <summary>
            /// Declared as decimal, so it can hold a fractional cost.
            /// </summary>
            public decimal iPrice { get; set; } // 维修费用
            public string strPhoneBaoXiu { get; set; } // 维修人员手机号（提交报修时输入的）
            public string strNameRepair { get; set; } // 维修人员姓名
            public string strPhoneRepair { get; set; } // 维修人员手机号（维修时输入的） 
    }
}
