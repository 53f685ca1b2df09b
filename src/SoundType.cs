/// <summary>
/// Enum with a single member, S16N, valued 0.
/// </summary>
internal enum SoundType
{
	S16N = 0,
}
