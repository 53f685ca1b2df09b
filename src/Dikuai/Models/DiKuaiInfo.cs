/*
 * Describes one land plot: its name, location, district, area, type, suggested plot-ratio range,
 * density, greening rate and free-text notes.
 */
namespace Dikuai.Models
{
    public class DiKuaiInfo
    {
        public int ID { get; set; } // 地块ID
        public string strDiKuaiName { get; set; } // 地块名称
        public string strLocation { get; set; } // 地理位置
        public string strXingZhengQu { get; set; } // 行政区
        public decimal dArea { get; set; } // 地块面积
        public DiKuaiType type { get; set; } // 地块类型
        /// <summary>
        /// This value and dRongJiLvMax together give the suggested plot-ratio range.
        /// </summary>
        public decimal dRongJiLvMin { get; set; } // 建议容积率最小值
        public decimal dRongJiLvMax { get; set; } // 建议容积率最大值
        public decimal dMiDu { get; set; } // 密度
        public decimal dLvHuaLv { get; set; } // 绿化率
        public string strOther { get; set; } // 其他信息
    }
}
