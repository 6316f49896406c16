using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace com.torvinex.unityui
{
    /// <summary>Marks a property a UI symbol offers for setting up.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UISymbolPropertyAttribute : Attribute
    {
    }

    /// <summary>Marks a field a UI symbol offers for setting up.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UISymbolFieldAttribute : Attribute
    {
    }

    /// <summary>A label: the Text on the same object.</summary>
    [RequireComponent(typeof(Text))]
    public class UITextSymbol : MonoBehaviour
    {
        public string Text
        {
            get { return GetComponent<Text>().text; }
            set { GetComponent<Text>().text = value; }
        }
    }

    /// <summary>A button with its label: the Button and the UITextSymbol on the same object.</summary>
    [RequireComponent(typeof(Button), typeof(UITextSymbol))]
    public class UIButtonSymbol : MonoBehaviour
    {
        private Button buttonObject;
        private UnityAction onClickAction;

        public Button ButtonObject
        {
            get
            {
                if (buttonObject == null) buttonObject = GetComponent<Button>();
                return buttonObject;
            }
        }

        public Button.ButtonClickedEvent OnClick
        {
            get { return ButtonObject.onClick; }
        }

        public bool Interactable
        {
            get { return ButtonObject.interactable; }
            set { ButtonObject.interactable = value; }
        }

        /// <summary>The button runs this action when pressed, instead of the one set before.</summary>
        public void SetOnClick(UnityAction action)
        {
            if (onClickAction != null) OnClick.RemoveListener(onClickAction);
            onClickAction = action;
            OnClick.AddListener(action);
        }
    }

    /// <summary>
    /// UI that follows an object of the world on screen: each frame (after the world has moved) it
    /// goes to TrackingWorldPosition, which follows TrackingTransform while that is there. When the
    /// transform is gone (destroyed or switched off) OnTrackingTransformLost runs once.
    /// </summary>
    public class SAUIWorldTracker : MonoBehaviour
    {
        private bool tracking;

        public Transform TrackingTransform { get; set; }

        public Vector3 TrackingWorldPosition { get; set; }

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
            tracking = TrackingTransform != null;
        }

        protected virtual void LateUpdate()
        {
            UpdateTracking();
        }

        public virtual void UpdateTracking()
        {
            if (TrackingTransform != null && TrackingTransform.gameObject.activeInHierarchy)
            {
                tracking = true;
                TrackingWorldPosition = TrackingTransform.position;
            }
            else if (tracking)
            {
                tracking = false;
                OnTrackingTransformLost();
            }
            transform.position = TrackingWorldPosition;
        }

        protected virtual void OnTrackingTransformLost()
        {
        }
    }
}
