/*
 * Builds tag-formatted text for analytics messages. MessageCreatorBase wraps strings as <text> in
 * a StringBuilder and returns the result, clearing it by default. TaskMessages adds cached
 * <Begin>/<Complete>/<Fail>/<Restart> tags, GameState holds a single state tag, and OneMessage
 * pulls its text from a callback at read time. MissionMessages combines counted constant messages,
 * kept in a reusable node list, with a shared temporary TaskMessages and its own additional
 * buffer, and flattens them in that order when read. CutsceneData maps cutscene types to their
 * display labels.
 */
using System;
using System.Collections.Generic;

namespace GameAnalytic
{
    /// <summary>
    /// Base for the message builders. m_SB is the single buffer that every Add call appends to, and
    /// derived classes also write into it directly.
    /// </summary>
    internal class MessageCreatorBase : IGetMessage
    {
        protected const char open = '<';
        protected const char close = '>';

        #region Constructors (1)

        public MessageCreatorBase(int capacity)
        {
            m_SB = new System.Text.StringBuilder(capacity);
        }

        #endregion Constructors

        #region Fields (1)

        protected System.Text.StringBuilder m_SB;

        #endregion Fields

        #region Public Methods (5)

        /// <summary>
        /// Null or empty input is ignored, so no empty &lt;&gt; pair is ever written. Otherwise the
        /// text is wrapped in brackets, so "Begin" becomes "&lt;Begin&gt;".
        /// </summary>
        public void AddAny(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            m_SB.Append(open);
            m_SB.Append(str);
            m_SB.Append(close);
        }

        /// <summary>
        /// Skips null or empty input like AddAny, but appends the text raw without brackets.
        /// </summary>
        public void AddAnyWithoutTag(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            m_SB.Append(str);
        }

        public void Clear()
        {
            m_SB.Remove(0, m_SB.Length);
        }

        /// <summary>
        /// With the default clear=true the buffer is emptied, so a second call returns an empty
        /// string until more text is added.
        /// </summary>
        public virtual string ToString(bool clear = true)
        {
            string str = m_SB.ToString();
            if (clear)
            {
                Clear();
            }
            return str;
        }

        #endregion Public Methods
    }

    /// <summary>
    /// Produces its text lazily from m_Func on each read rather than from earlier Add calls.
    /// </summary>
    internal class OneMessage : MessageCreatorBase
    {
        #region Constructors (1)

        public OneMessage(Func<string> func, int cap) : base(cap)
        {
            m_Func = func;
        }

        #endregion Constructors

        #region Fields (1)

        private Func<string> m_Func;

        #endregion Fields

        #region Public Methods (1)

        /// <summary>
        /// Returns null when there is no callback and an empty string when the callback yields null
        /// or empty. Otherwise the result is tagged and appended after anything already in the
        /// buffer, and the buffer is emptied whatever the clear argument says.
        /// </summary>
        public override string ToString(bool clear = true)
        {
            if (m_Func == null)
            {
                return null;
            }
            string str = m_Func == null ? string.Empty : m_Func();
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            AddAny(str);
            str = m_SB.ToString();
            Clear();
            return str;
        }

        #endregion Public Methods
    }

    /// <summary>
    /// Assembles a mission message from three parts in fixed order: constant messages held as
    /// counted nodes, the temporary TaskMessages supplied by the caller, and an additional buffer.
    /// </summary>
    internal class MissionMessages : MessageCreatorBase
    {
        #region Constructors (1)

        public MissionMessages(TaskMessages TempMsg, int capacity) : base(capacity)
        {
            // The temporary builder is passed in rather than created, so it may be shared.
            // FullClear and ToString then clear it for every holder.
            m_TempMessage = TempMsg;
            m_Nodes = new List<Node>(10);
            m_ConstMessage = new MessageCreatorBase(capacity);
            m_AddMessage = new TaskMessages(capacity);
        }

        #endregion Constructors

        #region Properties (1)

        public TaskMessages Temp
        {
            get
            {
                return m_TempMessage;
            }
        }

        #endregion Properties

        #region Public Methods (11)

        public void AddAnyTemp(string str)
        {
            m_TempMessage.AddAny(str);
        }

        /// <summary>
        /// First looks for a live node with the same id. When one is found, its count rises only if
        /// ignoreDublicate is true, and its message is never replaced. Otherwise the last free node
        /// found while scanning from the end is reused. A new node is appended only when none is
        /// free, so the list does not grow after removals.
        /// </summary>
        public void AddConst(string id, string msg, bool ignoreDublicate)
        {
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(msg))
            {
                return;
            }
            Node node;
            for (int i = m_Nodes.Count - 1; i >= 0; --i)
            {
                node = m_Nodes[i];
                if (!node.Used || node.ID != id)
                {
                    continue;
                }
                if (ignoreDublicate)
                {
                    node.Count++;
                }
                return;
            }
            for (int i = m_Nodes.Count - 1; i >= 0; --i)
            {
                node = m_Nodes[i];
                if (node.Used)
                {
                    continue;
                }
                node.Used = true;
                node.ID = id;
                node.Msg = msg;
                node.Count = 1;
                return;
            }
            m_Nodes.Add(new Node() { ID = id, Msg = msg, Used = true, Count = 1 });
        }

        public void AddMessage(string msg)
        {
            m_AddMessage.AddAny(msg);
        }

        public void AdditionalClear()
        {
            m_AddMessage.Clear();
        }

        /// <summary>
        /// Empties all three buffers, including the shared temporary builder, and frees every node.
        /// </summary>
        public void FullClear()
        {
            m_ConstMessage.Clear();
            m_TempMessage.Clear();
            m_AddMessage.Clear();
            ClearNodes();
        }

        /// <summary>
        /// Each call undoes one AddConst count. When the count reaches zero, the node is marked
        /// free and moved to the end of the list, where AddConst's backward scan finds it first for
        /// reuse. Unknown ids are ignored.
        /// </summary>
        public void RemoveConst(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            Node node;
            for (int i = m_Nodes.Count - 1; i >= 0; --i)
            {
                node = m_Nodes[i];
                if (!node.Used || node.ID != id)
                {
                    continue;
                }
                --node.Count;
                node.Used = node.Count > 0;
                if (!node.Used)
                {
                    m_Nodes.RemoveAt(i);
                    m_Nodes.Add(node);
                }
                return;
            }
        }

        /// <summary>
        /// Example: a node with Msg "X" and Count 2, temp "&lt;Begin&gt;" and additional
        /// "&lt;m&gt;" give "XX&lt;Begin&gt;&lt;m&gt;". The constant part is rebuilt from the nodes
        /// on every call and is always cleared. The clear argument only controls the temp and
        /// additional buffers, and the nodes are kept.
        /// </summary>
        public override string ToString(bool clear = true)
        {
            SetConst();
            string str = m_SB.Append(m_ConstMessage.ToString(true)).Append(m_TempMessage.ToString(clear)).Append(m_AddMessage.ToString(clear)).ToString();
            Clear();
            return str;
        }

        #endregion Public Methods
        /// <summary>
        /// Resets the node fields but keeps the objects in the list so that AddConst can reuse
        /// them.
        /// </summary>
        private void ClearNodes()
        {
            Node node;
            string str = null;
            for (int i = m_Nodes.Count - 1; i >= 0; --i)
            {
                node = m_Nodes[i];
                node.Used = false;
                node.ID = str;
                node.Msg = str;
                node.Count = 0;
            }
        }

        /// <summary>
        /// Walks the nodes front to back and appends each used node's message Count times,
        /// untagged, into m_ConstMessage.
        /// </summary>
        private void SetConst()
        {
            Node node;
            for (int i = 0, cnt = m_Nodes.Count; i < cnt; ++i)
            {
                node = m_Nodes[i];
                if (!node.Used)
                {
                    continue;
                }
                for (int co = node.Count - 1; co >= 0; --co)
                {
                    m_ConstMessage.AddAnyWithoutTag(node.Msg);
                }
            }
        }

        #region Nested Types (1)

        /// <summary>
        /// Pooled slot for a constant message. Used marks a live entry, and Count says how many
        /// times Msg is repeated.
        /// </summary>
        private class Node
        {
            #region Fields (4)

            public int Count;
            public string ID;
            public string Msg;
            public bool Used;

            #endregion Fields
        }

        #endregion Nested Types

        #region Fields (5)

        private TaskMessages m_TempMessage;

        #endregion Fields

        #region Fields (5)

        private MessageCreatorBase m_AddMessage;
        private MessageCreatorBase m_ConstMessage;
        private List<Node> m_Nodes;

        #endregion Fields
    }

    internal class GameState : MessageCreatorBase
    {
        #region Constructors (1)

        public GameState(int cap) : base(cap)
        {
        }

        #endregion Constructors

        #region Public Methods (3)

        public bool IsState(State statee)
        {
            return m_State == statee;
        }

        /// <summary>
        /// Replaces any earlier text, so the buffer holds exactly one tag, such as
        /// "&lt;Mission&gt;".
        /// </summary>
        public void Set(State state)
        {
            m_State = state;
            Clear();
            AddAny(m_State.ToString());
        }

        /// <summary>
        /// After a clearing read the tag is gone until Set is called again, though IsState still
        /// reports m_State.
        /// </summary>
        public override string ToString(bool clear = true)
        {
            string str = m_SB.ToString();
            if (clear)
            {
                Clear();
            }
            return str;
        }

        #endregion Public Methods

        #region Nested Types (1)

        public enum State
        {
            #region Fields (2)

            Free,
            Mission

            #endregion Fields
        }

        #endregion Nested Types

        #region Fields (1)

        private State m_State;

        #endregion Fields
    }

    internal class TaskMessages : MessageCreatorBase
    {
        #region Constructors (1)

        /// <summary>
        /// Each SetCache call formats its tag through the shared buffer and then clears it. The
        /// tags are therefore built once, and the builder starts empty.
        /// </summary>
        public TaskMessages(int capacity) : base(capacity)
        {
            SetCache(ref m_CacheBegin, begin);
            SetCache(ref m_CacheComplete, complete);
            SetCache(ref m_CacheFail, fail);
            SetCache(ref m_CacheRestart, restart);
        }

        #endregion Constructors

        #region Public Methods (4)

        public void Begin()
        {
            m_SB.Append(m_CacheBegin);
        }

        public void Complete()
        {
            m_SB.Append(m_CacheComplete);
        }

        public void Fail()
        {
            m_SB.Append(m_CacheFail);
        }

        public void Restart()
        {
            m_SB.Append(m_CacheRestart);
        }

        #endregion Public Methods

        /// <summary>
        /// Writes "&lt;tag&gt;", copies the buffer into the given field, then empties the buffer.
        /// </summary>
        private void SetCache(ref string str, string tag)
        {
            AddAny(tag);
            str = m_SB.ToString();
            Clear();
        }

        private readonly string m_CacheBegin;

        #region Fields (9)

        private readonly string m_CacheComplete;
        private readonly string m_CacheFail;
        private readonly string m_CacheRestart;
        private const string begin = "Begin";
        private const string complete = "Complete";
        private const string fail = "Fail";
        private const string restart = "Restart";

        #endregion Fields
    }

    internal class CutsceneData
    {
        #region Constructors (1)

        public CutsceneData()
        {
        }

        #endregion Constructors

        #region Public Methods (1)

        /// <summary>
        /// Builds a new dictionary on every call, mapping each cutscene type to its label. Add
        /// throws if a type is listed twice.
        /// </summary>
        public static Dictionary<Type, string> Get()
        {
            Dictionary<Type, string> dic = new Dictionary<Type, string>();
            dic.Add(typeof(Tutorial.Scene1), "Катсцена1");
            dic.Add(typeof(Tutorial.Scene2), "Катсцена2");
            dic.Add(typeof(Tutorial.Scene3), "Катсцена3");
            dic.Add(typeof(Tutorial.Scene4), "Катсцена4");
            dic.Add(typeof(Tutorial.Scene5), "Катсцена5.1");
            dic.Add(typeof(Tutorial.Scene6), "Катсцена5.2");
            dic.Add(typeof(Tutorial.Scene7), "Катсцена6");
            dic.Add(typeof(Tutorial.Scene8), "Катсцена7");
            dic.Add(typeof(EntBossArrivalScene), "Катсцена7.1");
            dic.Add(typeof(Tutorial.Scene9), "Катсцена8");
            dic.Add(typeof(Tutorial.Scene10), "Катсцена9.1");
            dic.Add(typeof(Tutorial.AfterScene10), "Катсцена9.2");
            dic.Add(typeof(Tutorial.Scene11), "Катсцена9.3");
            dic.Add(typeof(CutSceneMission_TutorialBuyMission), "Катсцена9.3.1");
            dic.Add(typeof(PreSceneMission_2_2), "Катсцена10");
            dic.Add(typeof(PreSceneMission_2_3), "Катсцена11");
            dic.Add(typeof(PreSceneMission_2_4), "Катсцена12");
            dic.Add(typeof(PreSceneMission_2_5), "Катсцена12.1");
            dic.Add(typeof(PreSceneMission_2_6), "Катсцена13");
            dic.Add(typeof(PostSceneMission_2_6), "Катсцена13.1");
            dic.Add(typeof(CDMPreScene1), "Катсцена14.1");
            return dic;
        }

        #endregion Public Methods
    }
}
