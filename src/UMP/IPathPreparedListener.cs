/*
 * Callback interface told a path and whether it is still preparing.
 */
namespace UMP
{
	public interface IPathPreparedListener
	{
		void OnPathPrepared(string path, bool isPreparing);
	}
}
