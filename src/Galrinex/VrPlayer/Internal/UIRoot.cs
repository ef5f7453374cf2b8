/*
 * Each frame the head yaw and pitch from GvrViewer are compared with the world root's yaw and the
 * last known pitch state. Other code sets the static MaxYaw and Recenter, and Update reads them.
 * Because Awake creates the roots, GetRoot and ActiveEventSystem need Awake to have run.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Galrinex.VrPlayer.Internal
{
    /// <summary>
    /// The scene's "UIRoot" object: the roots pages are placed under, the host of shared coroutines,
    /// and the head-angle watch. The world UI turns after the head once the head's yaw leaves it by
    /// more than MaxYaw; looking down past TriggerPitch raises OnTriggerAngle(true), looking back up
    /// raises it with false.
    /// </summary>
    public class UIRoot : Singleton<UIRoot>
    {
        private const float TriggerPitch = 30f;

        /// <summary>
        /// At its default of 0, the world root follows the head yaw exactly on every frame.
        /// </summary>
        public static float MaxYaw { get; set; }
        /// <summary>
        /// A one-shot flag: the next Update snaps the world root to the head yaw and clears it.
        /// </summary>
        public static bool Recenter { get; set; }
        public static event Action<bool> OnTriggerAngle;

        private Transform worldRoot;
        private Transform followRoot;
        private Transform root2D;
        private Transform traceRoot;
        private GameObject eventSystem;
        private bool lookingDown;

        protected override void Awake()
        {
            base.Awake();
            worldRoot = CreateRoot("WorldRoot");
            followRoot = CreateRoot("FollowRoot");
            root2D = CreateRoot("Root2D");
            traceRoot = CreateRoot("TraceRoot");
            eventSystem = CreateRoot("EventSystem").gameObject;
            eventSystem.AddComponent<EventSystem>();
        }

        private Transform CreateRoot(string rootName)
        {
            Transform root = new GameObject(rootName).transform;
            root.SetParent(transform, false);
            return root;
        }

        public Transform GetRoot(UIType type)
        {
            switch (type)
            {
                case UIType.Root2D:
                    return root2D;
                case UIType.Follow3D:
                    return followRoot;
                case UIType.Trace3D:
                    return traceRoot;
                // Every other UIType, including the Root3D that views ask for, gets worldRoot.
                default:
                    return worldRoot;
            }
        }

        public void ActiveEventSystem(bool active)
        {
            eventSystem.SetActive(active);
        }

        private void Update()
        {
            Vector3 head = GvrViewer.Instance.HeadPose.Orientation.eulerAngles;
            float yaw = worldRoot.localEulerAngles.y;
            // This is the signed shortest turn in -180..180: a root yaw of 350 and a head yaw of
            // 10 give 20.
            float offset = Mathf.DeltaAngle(yaw, head.y);
            if (Recenter)
            {
                Recenter = false;
                yaw = head.y;
            }
            else if (Mathf.Abs(offset) > MaxYaw)
            {
                // With MaxYaw 30 and offset 50, yaw moves by 20, which leaves the head exactly 30
                // degrees off.
                yaw += offset - Mathf.Sign(offset) * MaxYaw;
            }
            worldRoot.localEulerAngles = new Vector3(0f, yaw, 0f);

            // Euler x runs 0..360, so looking up at 340 becomes -20 and never counts as down.
            bool down = Mathf.DeltaAngle(0f, head.x) > TriggerPitch;
            // The event fires only when the state changes, so holding the head down raises it
            // once.
            if (down != lookingDown)
            {
                lookingDown = down;
                if (OnTriggerAngle != null)
                {
                    OnTriggerAngle(down);
                }
            }
        }
    }
}
