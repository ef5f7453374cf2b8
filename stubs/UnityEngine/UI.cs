// Stand-in for Unity's UGUI (UnityEngine.UI) and the engine's Canvas and CanvasGroup: the state of
// each control and its change events; nothing is drawn, the stand-in console clicks them.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Unity's RenderMode also has WorldSpace, which this stub lacks.
    /// </summary>
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public bool pixelPerfect;
        public int sortingOrder;
    }

    // A CanvasGroup with blocksRaycasts false keeps gaze clicks off its object and everything under it.
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
    }

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float fill = 1f;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
        [SerializeField] Image targetImage;

        // The graphic a control tints and swaps sprites on: the Image on its own object, as prefabs
        // have it.
        public Image image
        {
            get
            {
                if (targetImage == null && gameObject != null)
                {
                    targetImage = GetComponent<Image>();
                }
                return targetImage;
            }
            set { targetImage = value; }
        }

        internal bool IsInteractable()
        {
            // Unlike Unity, no parent CanvasGroup's interactable flag is checked here, and this
            // stub's CanvasGroup has no such flag.
            return interactable && isActiveAndEnabled;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        readonly ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The eventData is ignored in this stub, while Unity's Button responds only to the
            // left pointer button.
            if (IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public readonly ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool on;
        [SerializeField] ToggleGroup toggleGroup;

        // Raises onValueChanged only on a change, also while inactive; turning on turns the other
        // toggles of the group off.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (on && toggleGroup != null)
                {
                    toggleGroup.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(on);
            }
        }

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null)
                {
                    toggleGroup.toggles.Remove(this);
                }
                toggleGroup = value;
                if (toggleGroup != null)
                {
                    toggleGroup.toggles.Add(this);
                    if (on)
                    {
                        toggleGroup.NotifyToggleOn(this);
                    }
                }
            }
        }

        // A gaze click: in a group that may not be all off an on toggle stays on; otherwise it flips.
        internal void Click()
        {
            isOn = toggleGroup != null && !toggleGroup.allowSwitchOff ? true : !on;
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            if (toggleGroup != null)
            {
                toggleGroup.toggles.Add(this);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles.ToArray())
            {
                if (other != toggle && other != null)
                {
                    other.isOn = false;
                }
            }
        }

        public void SetAllTogglesOff()
        {
            NotifyToggleOn(null);
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public readonly SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] float current;

        // Clamped to minValue..maxValue; onValueChanged only on a change.
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current)
                {
                    return;
                }
                current = v;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        public readonly DropdownEvent onValueChanged = new DropdownEvent();
        List<OptionData> optionList = new List<OptionData>();
        [SerializeField] internal Text caption;
        [SerializeField] int current;

        public List<OptionData> options
        {
            get { return optionList; }
        }

        // The label showing the chosen option: the Dropdown's Label child, as prefabs have it.
        public Text captionText
        {
            get
            {
                if (caption == null && gameObject != null && gameObject.isPlaceholder)
                {
                    caption = transform.Find("Label").GetComponent<Text>();
                }
                return caption;
            }
        }

        // Clamped to the options (-1 gives 0); with no options it stays. onValueChanged and the
        // caption follow a change only.
        public int value
        {
            get { return current; }
            set
            {
                if (optionList.Count == 0)
                {
                    return;
                }
                int v = Mathf.Clamp(value, 0, optionList.Count - 1);
                if (v == current)
                {
                    return;
                }
                current = v;
                if (captionText != null)
                {
                    captionText.text = optionList[v].text;
                }
                onValueChanged.Invoke(current);
            }
        }

        public void ClearOptions()
        {
            optionList.Clear();
            current = 0;
            if (captionText != null)
            {
                captionText.text = "";
            }
        }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// A plain field in this stub, so setting it raises no event, while Unity's InputField.text
        /// setter raises onValueChanged.
        /// </summary>
        public string text = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public readonly ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 normalizedPosition = new Vector2(0f, 1f);

        public float verticalNormalizedPosition
        {
            get { return normalizedPosition.y; }
            set
            {
                if (normalizedPosition.y == value)
                {
                    return;
                }
                normalizedPosition = new Vector2(normalizedPosition.x, value);
                onValueChanged.Invoke(normalizedPosition);
            }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Unity's ScaleMode also has ConstantPhysicalSize and its ScreenMatchMode has Shrink, and
        /// this stub has neither.
        /// </summary>
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight,
            Expand
        }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode;
    }
}
