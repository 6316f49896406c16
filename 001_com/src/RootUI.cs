using System.Collections;
using com.torvinex.pangolin.config;
using com.torvinex.unityui;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The root of the game's UI: the dialog stack, with a layer beneath it (underlay) and layers over it
/// (overlay, transition). A dialog prefab is instantiated, given this root, and then comes alive on
/// top of the stack.
/// </summary>
[RequireComponent(typeof(GraphicRaycaster))]
public class RootUI : MonoBehaviour, IPangolinCoroutineRunner
{
    public readonly SADialogStack Dialogs = new SADialogStack();

    private Transform staging;
    private Transform dialogLayer;

    public Transform UnderlayLayer { get; private set; }
    public Transform OverlayLayer { get; private set; }
    public Transform TransitionLayer { get; private set; }

    /// <summary>The state of the UI that the current dialog puts it in.</summary>
    public UIStates ActiveUIState { get; set; }

    /// <summary>The safe region of the screen; null when it is the whole screen.</summary>
    public SAUIScreenConfig CurrentScreenConfig { get; set; }

    /// <summary>The transition that covers the screen between scenes; null while there is none.</summary>
    public SAUITransition Transitions { get; set; }

    public GameObjectPool Pool { get; private set; }

    private void Awake()
    {
        staging = Layer("Staging");
        staging.gameObject.SetActive(false);
        UnderlayLayer = Layer("Underlay");
        dialogLayer = Layer("Dialogs");
        OverlayLayer = Layer("Overlay");
        TransitionLayer = Layer("Transition");
        Pool = Layer("Pool").gameObject.AddComponent<GameObjectPool>();
    }

    private Transform Layer(string layerName)
    {
        var layer = new GameObject(layerName, typeof(RectTransform)).transform;
        layer.SetParent(transform, false);
        return layer;
    }

    /// <summary>Opens a dialog on top of the others: Init runs before the dialog's Awake.</summary>
    public T AddDialogPrefab<T>(T prefab) where T : BaseDialog
    {
        var dialog = Instantiate(prefab, staging, false);
        dialog.Init(this);
        dialog.transform.SetParent(dialogLayer, false);
        Dialogs.Push(dialog);
        return dialog;
    }

    public T AddPrefabToLayer<T>(T prefab, Transform layer) where T : Object
    {
        return Instantiate(prefab, layer, false);
    }

    public GameObject AddPrefabToUnderlay(GameObject prefab)
    {
        return Instantiate(prefab, UnderlayLayer, false);
    }

    public Coroutine StartProfiledCoroutine(string name, IEnumerator routine)
    {
        return ProfiledCoroutines.StartProfiledCoroutine(this, name, routine);
    }
}
