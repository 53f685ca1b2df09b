/*
 * Interface for a video-hosting parser. Each parser has a name and signature strings and
 * normalizes URLs; parsing and link decryption run as IEnumerator steps that report through
 * callbacks.
 */
using System.Collections;

internal interface IVideoHosting
{
    string GetVideoParserName();
    string[] GetVideoParserSignatures();
    bool TryNormalizeUrl(string url, out string normalizedUrl);
    IEnumerator Parse(string url, System.Action<string, VideoHostingInfo[]> doneAction, System.Action<string> errorAction);
    IEnumerator DecryptDownloadUrl(VideoHostingInfo videoInfo, System.Action<VideoHostingInfo> completeCallback);
}
