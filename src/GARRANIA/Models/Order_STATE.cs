/*
 * Order codes: -1 for the first member, then 1 and 2.
 */
using UnityEngine;

namespace GARRANIA.Models
{
    public enum Order_STATE
    {
        已下单 = -1,     
        支付成功 = 1,
        支付失败 = 2,
    }
}
