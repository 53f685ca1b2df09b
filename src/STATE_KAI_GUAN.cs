/// <summary>
/// Two-valued enum: KAI is 0 and GUAN is 255.
/// </summary>
public enum STATE_KAI_GUAN
{
	KAI = 0,
	GUAN = 255,
}
