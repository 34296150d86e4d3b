// Stand-in for the Unity engine: Animator and its state, clip, parameter and controller types. Keeps parameters and the state last played; nothing is animated, but the host's placeholders for the missing clips give root motion, clip events and poses. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0 }
    public enum AvatarTarget { Root = 0, Body = 1, LeftFoot = 2, RightFoot = 3, LeftHand = 4, RightHand = 5 }
    public enum HumanBodyBones { Hips = 0, LeftUpperLeg = 1, LeftFoot = 5, Chest = 8, Neck = 9, Head = 10, LeftHand = 17, RightHand = 18 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public struct MatchTargetWeightMask
    {
        public Vector3 positionXYZWeight;
        public float rotationWeight;
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }
    }

    public struct AnimatorStateInfo
    {
        int hash;
        float normalized, len, spd;
        internal AnimatorStateInfo(int hash, float normalizedTime, float length, float speed)
        {
            this.hash = hash; normalized = normalizedTime; len = length; spd = speed;
        }
        public int shortNameHash => hash;
        public float normalizedTime => normalized;
        public float length => len;
        public float speed => spd;
    }

    public struct AnimatorClipInfo
    {
        AnimationClip m_Clip;
        float m_Weight;
        internal AnimatorClipInfo(AnimationClip clip, float weight) { m_Clip = clip; m_Weight = weight; }
        public AnimationClip clip => m_Clip;
        public float weight => m_Weight;
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public class AnimationClip : Object, IArtAsset
    {
        float m_Length = 1f; // stand-in: a blank clip lasts 1 s
        public float length => m_Length;
    }

    public class AnimationEvent
    {
        public string functionName;
        public int intParameter;
        public float time;
    }

    public class RuntimeAnimatorController : Object, IArtAsset
    {
        AnimationClip[] m_Clips = new AnimationClip[0];
        public AnimationClip[] animationClips => m_Clips;

        // Stand-in only: the host's placeholders for what the controller's missing clips give.
        // Root motion: the float parameters that move the body forward and sideways, in metres a
        // second per unit of the parameter.
        public string forwardParameter, sidewaysParameter;
        public float metresPerSecond;
        internal readonly Dictionary<int, AnimationEvent[]> stateEvents = new Dictionary<int, AnimationEvent[]>();
        internal readonly List<(int parameter, int value, int state, int layer)> entries = new List<(int, int, int, int)>();

        // Stand-in only: a state that the controller's transitions enter on a layer when an int
        // parameter takes a value (none: the scripts play it by name), and its clip's events (time
        // normalized: a placeholder clip lasts 1 s), sent to the animator's scripts as the state
        // passes them.
        public void AddState(string state, int layer, string intParameter, int value, params AnimationEvent[] events)
        {
            int hash = Animator.StringToHash(state);
            if (intParameter != null) entries.Add((Animator.StringToHash(intParameter), value, hash, layer));
            stateEvents[hash] = events;
        }

        // Stand-in only: the pose a state's clip holds a bone in (its local position and rotation),
        // from the state's start until another state is played or the animator is enabled again.
        internal readonly Dictionary<int, (string bone, Vector3 position, Quaternion rotation)> statePoses = new Dictionary<int, (string, Vector3, Quaternion)>();

        public void AddPose(string state, string bone, Vector3 localPosition, Quaternion localRotation)
        {
            statePoses[Animator.StringToHash(state)] = (bone, localPosition, localRotation);
        }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        // Stand-in hash: 32-bit FNV-1a over the string's chars, the same in every run.
        public static int StringToHash(string name)
        {
            name = name ?? "";
            uint h = 2166136261;
            unchecked { foreach (char c in name) { h ^= c; h *= 16777619; } }
            int r = (int)h;
            lock (hashNames) hashNames[r] = name;
            return r;
        }

        static string NameOf(int hash)
        {
            lock (hashNames) return hashNames.TryGetValue(hash, out var n) ? n : null;
        }

        class Param { public AnimatorControllerParameterType type; public float f; public int i; public bool b; }
        struct State { public int hash; public float startTime, startNormalized, sent; }

        readonly Dictionary<int, Param> prms = new Dictionary<int, Param>();
        readonly Dictionary<int, State> states = new Dictionary<int, State>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        readonly Dictionary<int, AnimationClip> placeholderClips = new Dictionary<int, AnimationClip>();
        float extraTime, m_Speed = 1f;
        bool matching;
        Vector3 matchPos, matchPosWeight;
        Quaternion matchRot;
        float matchRotWeight, matchEnd;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool applyRootMotion { get; set; } = true;
        // Root motion of the frame from the placeholder's parameters (zero without one).
        public Vector3 deltaPosition
        {
            get
            {
                var c = runtimeAnimatorController;
                if (c == null || c.metresPerSecond == 0f) return Vector3.zero;
                float k = c.metresPerSecond * m_Speed * Time.deltaTime;
                return transform.rotation * new Vector3(GetFloat(c.sidewaysParameter ?? "") * k, 0f, GetFloat(c.forwardParameter ?? "") * k);
            }
        }
        public Quaternion deltaRotation => Quaternion.identity;

        public float speed
        {
            get => m_Speed;
            set
            {
                // Rebase every layer so time already played keeps its normalized value.
                foreach (int layer in new List<int>(states.Keys))
                    states[layer] = new State { hash = states[layer].hash, startTime = Now, startNormalized = Normalized(states[layer]), sent = states[layer].sent };
                m_Speed = value;
            }
        }

        // Stand-in: a humanoid rig is one with a "Hips" bone among its children.
        public bool isHuman => GetBoneTransform(HumanBodyBones.Hips) != null;

        float Now => Time.time + extraTime;
        const float StateLength = 1f; // stand-in: every state lasts 1 s
        float Normalized(State s) => s.startNormalized + (Now - s.startTime) * m_Speed / StateLength;

        Param P(int id, AnimatorControllerParameterType type)
        {
            if (!prms.TryGetValue(id, out var p)) prms[id] = p = new Param { type = type };
            return p;
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => P(id, AnimatorControllerParameterType.Bool).b = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => prms.TryGetValue(id, out var p) && p.b;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => P(id, AnimatorControllerParameterType.Trigger).b = true;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => P(id, AnimatorControllerParameterType.Trigger).b = false;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value)
        {
            var p = P(id, AnimatorControllerParameterType.Int);
            if (p.i != value && runtimeAnimatorController != null)
                foreach (var e in runtimeAnimatorController.entries)
                    if (e.parameter == id && e.value == value) Enter(e.state, e.layer, 0f);
            p.i = value;
        }
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => prms.TryGetValue(id, out var p) ? p.i : 0;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => P(id, AnimatorControllerParameterType.Float).f = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => prms.TryGetValue(id, out var p) ? p.f : 0f;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(StringToHash(name), value, dampTime, deltaTime);
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            var p = P(id, AnimatorControllerParameterType.Float);
            p.f = dampTime <= 0f ? value : p.f + (value - p.f) * Mathf.Clamp01(deltaTime / dampTime);
        }

        // Stand-in: the controller's parameters are the ones set on this animator so far.
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new List<AnimatorControllerParameter>();
                foreach (var kv in prms)
                    list.Add(new AnimatorControllerParameter { name = NameOf(kv.Key), nameHash = kv.Key, type = kv.Value.type });
                return list.ToArray();
            }
        }

        public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out var w) ? w : (layerIndex == 0 ? 1f : 0f);
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

        void Enter(int hash, int layer, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            bool same = states.TryGetValue(layer, out var cur) && cur.hash == hash;
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (same) return;
                normalizedTime = 0f;
            }
            states[layer] = new State { hash = hash, startTime = Now, startNormalized = normalizedTime, sent = normalizedTime };
            Pose(hash);
        }

        // The bone a state's pose holds, and its own pose, given back when that state ends.
        Transform posed;
        Vector3 posedPosition;
        Quaternion posedRotation;

        void Pose(int hash)
        {
            if (posed != null)
            {
                posed.localPosition = posedPosition;
                posed.localRotation = posedRotation;
                posed = null;
            }
            var c = runtimeAnimatorController;
            if (c == null || !c.statePoses.TryGetValue(hash, out var pose) || (posed = FindBone(transform, pose.bone)) == null) return;
            posedPosition = posed.localPosition;
            posedRotation = posed.localRotation;
            posed.localPosition = pose.position;
            posed.localRotation = pose.rotation;
        }

        // Unity's animator starts again from its default state when enabled.
        void OnEnable() => Pose(0);

        // After the Update calls of each frame, as Unity evaluates animators: each placeholder
        // clip event that a playing state has passed since the last frame goes to the scripts.
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() { EngineLoop.AfterUpdate += SendEvents; }

        static void SendEvents()
        {
            foreach (var a in Object.LiveObjects<Animator>())
            {
                var c = a.runtimeAnimatorController;
                if (c == null || c.stateEvents.Count == 0 || !a.isActiveAndEnabled) continue;
                foreach (int layer in new List<int>(a.states.Keys))
                {
                    var s = a.states[layer];
                    if (!c.stateEvents.TryGetValue(s.hash, out var events)) continue;
                    float from = s.sent, now = a.Normalized(s);
                    s.sent = now;
                    a.states[layer] = s;
                    foreach (var e in events)
                        if (e.time > from && e.time <= now) a.gameObject.SendMessageToComponents(e.functionName, e.intParameter);
                }
            }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Enter(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Enter(stateNameHash, layer, normalizedTime);
        // Stand-in: cross-fades switch state at once, so there is never a transition in progress.
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Enter(StringToHash(stateName), layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Enter(stateHashName, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Enter(StringToHash(stateName), layer, fixedTimeOffset / StateLength);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Enter(stateHashName, layer, fixedTimeOffset / StateLength);
        public bool IsInTransition(int layerIndex) => false;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            CheckMatch();
            return states.TryGetValue(layerIndex, out var s) ? new AnimatorStateInfo(s.hash, Normalized(s), StateLength, 1f) : new AnimatorStateInfo(0, 0f, StateLength, 1f);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            int hash = states.TryGetValue(layerIndex, out var s) ? s.hash : 0;
            string stateName = NameOf(hash);
            AnimationClip clip = null;
            if (runtimeAnimatorController != null && stateName != null)
                foreach (var c in runtimeAnimatorController.animationClips)
                    if (c != null && c.name == stateName) { clip = c; break; }
            if (clip == null && !placeholderClips.TryGetValue(hash, out clip))
                placeholderClips[hash] = clip = new AnimationClip { name = stateName ?? "" };
            return new[] { new AnimatorClipInfo(clip, 1f) };
        }

        // Stand-in: advances the played states by deltaTime; nothing is evaluated.
        public void Update(float deltaTime)
        {
            extraTime += deltaTime;
            CheckMatch();
        }

        // Stand-in: looks for a child transform named after the bone (e.g. "Head", "mixamorig:Head").
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => FindBone(transform, humanBoneId.ToString());

        static Transform FindBone(Transform t, string bone)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                string n = c.name ?? "";
                if (n.Equals(bone, System.StringComparison.OrdinalIgnoreCase)
                    || n.EndsWith(":" + bone, System.StringComparison.OrdinalIgnoreCase)
                    || n.EndsWith(" " + bone, System.StringComparison.OrdinalIgnoreCase))
                    return c;
                Transform r = FindBone(c, bone);
                if (r != null) return r;
            }
            return null;
        }

        // Stand-in: the match completes when the current state reaches targetNormalizedTime,
        // then the transform is placed on the target as the animation would have done.
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime = 1f)
        {
            matching = true;
            matchPos = matchPosition; matchRot = matchRotation;
            matchPosWeight = weightMask.positionXYZWeight; matchRotWeight = weightMask.rotationWeight;
            matchEnd = targetNormalizedTime;
        }

        public bool isMatchingTarget { get { CheckMatch(); return matching; } }

        public void InterruptMatchTarget(bool completeMatch = true)
        {
            if (matching && completeMatch) CompleteMatch();
            matching = false;
        }

        void CheckMatch()
        {
            if (matching && (!states.TryGetValue(0, out var s) || Normalized(s) >= matchEnd))
            {
                CompleteMatch();
                matching = false;
            }
        }

        void CompleteMatch()
        {
            Transform t = transform;
            Vector3 p = t.position;
            t.position = new Vector3(Mathf.Lerp(p.x, matchPos.x, matchPosWeight.x), Mathf.Lerp(p.y, matchPos.y, matchPosWeight.y), Mathf.Lerp(p.z, matchPos.z, matchPosWeight.z));
            t.rotation = Quaternion.Slerp(t.rotation, matchRot, matchRotWeight);
        }
    }
}
