/*
 * Room codes numbered 1 to 3; no member has the value 0.
 */
namespace GARRANIA.Models

{
    public enum ROOM_STATE
    {
        空置 = 1,
        出租 = 2,
        清洁 = 3,
    }
}
