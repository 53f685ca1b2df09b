/*
 * Category codes, from 0 to 5, with 0 as the first member.
 */
using UnityEngine;

namespace Dikuai.Models
{
	public enum DiKuaiType
	{
		未定义 = 0,
		住宅 = 1,
		商业 = 2,
		办公 = 3,
		商住 = 4,
		其他 = 5,
	}
}
