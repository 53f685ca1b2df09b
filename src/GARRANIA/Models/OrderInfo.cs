/*
 * Describes one payment order tied to a room, with the order, payer, repair and transaction
 * identifiers, state, type and amount.
 */
namespace GARRANIA.Models
{
    public class OrderInfo
    {
        public int ID { get; set; } // 订单ID
        public int iRoomID { get; set; } // 房间ID
        public string OrderId { get; set; }
        /// <summary>
        /// The time is kept as a string, not a DateTime value.
        /// </summary>
        public string DateTime { get; set; }
        public Order_STATE State { get; set; }
        public string OpenId { get; set; }
        public string RepairId { get; set; }
        public string Type { get; set; }
        public string TrandNo { get; set; }
        public int Money {  get; set; }
    }
   
}
