// Stand-in for Unity's coroutine types (not the real engine): YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame and AsyncOperation, run by the stand-in player.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// There is no rendering here: a routine waiting on this resumes in the frame's late coroutine
    /// phase, after LateUpdate and scene loading, while Unity resumes it only after the frame's
    /// cameras and GUI have rendered.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A scene load or a web request in flight. Whoever runs the operation sets isDone (and progress).
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        int m_YieldFrame;
        float m_ResumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame { get { return m_Wait is WaitForEndOfFrame; } }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        // Whether the awaited condition holds in the frame's coroutine phase (endOfFrame: the late phase).
        internal bool Ready(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (m_Wait is AsyncOperation)
            {
                return ((AsyncOperation)m_Wait).isDone;
            }
            if (m_Wait is Coroutine)
            {
                return ((Coroutine)m_Wait).m_Done;
            }
            if (Time.frameCount <= m_YieldFrame)
            {
                return false;
            }
            if (m_Wait is WaitForSeconds)
            {
                return Time.time >= m_ResumeAt;
            }
            return true;
        }

        // Runs the routine up to its next yield (a yielded IEnumerator runs nested, as Unity).
        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator)
                {
                    m_Stack.Push((IEnumerator)cur);
                    continue;
                }
                m_Wait = cur;
                m_YieldFrame = Time.frameCount;
                if (cur is WaitForSeconds)
                {
                    m_ResumeAt = Time.time + ((WaitForSeconds)cur).m_Seconds;
                }
                return;
            }
        }
    }
}
