/*
 * Repair codes grouped as 0 and 2, then 10 through 12.
 */
using UnityEngine;


namespace GARRANIA.Models
{
    public enum REPAIR_STATE
    {
        完成 = 0,
        取消 = 2,

        维修计划 = 10,
        维修中 = 11,
        支付中 = 12,
    }
}
