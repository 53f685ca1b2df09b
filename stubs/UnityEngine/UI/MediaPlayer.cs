// Stand-in for the UMP media player plug-in (not the real plug-in): UniversalMediaPlayer, UMP's log type and
// VideoHostingInfo, only as the scripts use them. No media is decoded: Play marks the player playing and
// fires the playing event; a local file (a path without a URL scheme, or file://) ends after endSeconds of
// game time and fires the end-reached event; streams play until stopped.
using UnityEngine;
using UnityEngine.Events;

public class UniversalMediaPlayer : MonoBehaviour
{
    public UnityEvent playingEvent = new UnityEvent();
    public UnityEvent endReachedEvent = new UnityEvent();

    // Stand-in only: how long a local file plays.
    internal float endSeconds = 3f;

    float m_Elapsed;

    public string Path { get; set; }
    public bool IsPlaying { get; private set; }

    public void AddPlayingEvent(UnityAction action)
    {
        playingEvent.AddListener(action);
    }

    public void AddEndReachedEvent(UnityAction action)
    {
        endReachedEvent.AddListener(action);
    }

    public void Play()
    {
        if (string.IsNullOrEmpty(Path))
        {
            return;
        }
        m_Elapsed = 0f;
        IsPlaying = true;
        playingEvent.Invoke();
    }

    bool IsLocalFile()
    {
        return !Path.Contains("://") || Path.StartsWith("file://");
    }

    void Update()
    {
        if (!IsPlaying || !IsLocalFile())
        {
            return;
        }
        m_Elapsed += Time.deltaTime;
        if (m_Elapsed >= endSeconds)
        {
            IsPlaying = false;
            endReachedEvent.Invoke();
        }
    }

    internal override string ShowInfo()
    {
        return "Video path=" + Path + " playing=" + (IsPlaying ? "true" : "false");
    }
}

// A parsed video site entry; the scripts only pass it along.
public class VideoHostingInfo
{
}

namespace UMP
{
    public class PlayerManagerLogs
    {
        public class PlayerLog
        {
        }
    }
}
