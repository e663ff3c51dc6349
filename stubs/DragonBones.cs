// Stand-in for DragonBones' Unity runtime: an armature plays a named animation for a fixed length
// (lengths and frame events are data the host sets), then raises "complete" (playTimes 1 or -1 play
// once here; 0 loops and never completes). Slots and their display lists are data the host builds.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class EventObject
    {
        public const string COMPLETE = "complete";
        public const string FRAME_EVENT = "frameEvent";
        public Armature armature;
        public AnimationState animationState;
    }

    public class AnimationState { public string name; }

    public class DisplayData { public string name; }

    public class SkinSlotData { public List<DisplayData> displays = new List<DisplayData>(); }

    public class Slot
    {
        public string name;
        public int displayIndex;
        public SkinSlotData skinSlotData = new SkinSlotData();
    }

    public class Armature
    {
        public string name;
        public object userData;
        public List<Slot> slots = new List<Slot>();
        /// <summary>Length of each animation in seconds (0.5 when not set) and the time of its frame event.</summary>
        public Dictionary<string, float> lengths = new Dictionary<string, float>(), frameEvents = new Dictionary<string, float>();
        public Animation animation { get; internal set; }
        internal UnityArmatureComponent component;

        public Slot GetSlot(string name) => slots.FirstOrDefault(s => s.name == name);
    }

    public class Animation
    {
        internal Armature armature;
        float time;
        int playTimes;
        public bool isPlaying { get; private set; }
        public string lastAnimationName { get; private set; }

        public AnimationState Play(string animationName = null, int playTimes = -1, bool restart = false)
        {
            lastAnimationName = animationName ?? lastAnimationName;
            this.playTimes = playTimes;
            time = 0;
            isPlaying = true;
            return new AnimationState { name = lastAnimationName };
        }

        public AnimationState GotoAndStopByFrame(string animationName)
        {
            Play(animationName);
            isPlaying = false;
            return new AnimationState { name = animationName };
        }

        /// <summary>
        /// Stops the one playing animation whatever name is given, where DragonBones stops only the
        /// state of that name.
        /// </summary>
        public void Stop(string animationName) => isPlaying = false;

        internal void Advance(float dt)
        {
            if (!isPlaying) return;
            string name = lastAnimationName;
            float length = armature.lengths.TryGetValue(name, out var l) ? l : 0.5f, before = time;
            time += dt;
            if (armature.frameEvents.TryGetValue(name, out var at) && before <= at && at < time) Raise(EventObject.FRAME_EVENT, name);
            // A looping animation only wraps its time here and raises no loopComplete, which
            // DragonBones sends at the end of each loop.
            if (playTimes == 0) { time %= length; return; }
            if (time < length * System.Math.Max(1, playTimes) || name != lastAnimationName || !isPlaying) return;
            isPlaying = false;
            Raise(EventObject.COMPLETE, name);
        }

        void Raise(string type, string name)
        {
            var e = new EventObject { armature = armature, animationState = new AnimationState { name = name } };
            if (armature.component.listeners.TryGetValue(type, out var list))
                foreach (var listener in list.ToList()) Engine.Guard(() => listener(type, e));
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        Armature _armature;
        internal Dictionary<string, List<ListenerDelegate<EventObject>>> listeners = new Dictionary<string, List<ListenerDelegate<EventObject>>>();
        public int sortingOrder;

        public Armature armature
        {
            get => _armature;
            set { _armature = value; value.component = this; value.animation = new Animation { armature = value }; }
        }
        public Animation animation => armature.animation;

        public void AddEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (!listeners.TryGetValue(type, out var list)) listeners[type] = list = new List<ListenerDelegate<EventObject>>();
            list.Add(listener);
        }

        internal void Advance(float dt) => animation.Advance(dt);

        internal override void OnCloned()
        {
            listeners = new Dictionary<string, List<ListenerDelegate<EventObject>>>();
            var a = _armature;
            armature = new Armature
            {
                name = a.name, userData = a.userData, lengths = a.lengths, frameEvents = a.frameEvents,
                slots = a.slots.Select(s => new Slot { name = s.name, displayIndex = s.displayIndex, skinSlotData = s.skinSlotData }).ToList(),
            };
        }
    }
}
