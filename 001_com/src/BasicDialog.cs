/*
 * A general message dialog. The static Show and AppendSequence methods build Parameters and run
 * Sequence, either at once on a coroutine runner or queued on the app's SequenceRunner. Sequence
 * loads the prefab from ResourcePath, adds it through RootUI, calls Setup, invokes OnSpawnDialog,
 * then yields until the dialog closes, so code that waits on the coroutine resumes after the
 * close. Setup sets the title and makes one copy of a template button per Button config, falling
 * back to a single Continue button that closes the dialog.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using com.torvinex.pangolin;
using com.torvinex.unityui;

public class BasicDialog : BaseDialog
{
	[SerializeField]
	private Text title;

	[SerializeField]
	private RectTransform buttonContainer;

	[SerializeField]
	private ButtonSymbol button;

	[SerializeField]
	private Image character;
	
	bool CloseOnClickBlocker;

	/// <summary>
	/// Set only by a close button with no action; once set it stays true and lets Escape close the
	/// dialog.
	/// </summary>
	private bool hasPureCloseButton = false;

	protected override bool CanCloseFromEscKey => hasPureCloseButton;

	protected override void Awake()
	{
		base.Awake();

		if (button)
		{
			// Detaching the template keeps it out of buttonContainer, so only the copies made by
			// AddButton appear there.
			button.transform.SetParent(null);
			// We still need a call to SetActive once has activated for the first time otherwise clicks don't work in editor.
			button.transform.position = new Vector3(-10000.0f, -10000.0f, 0.0f);
			button.gameObject.SetActive(false);
		}
	}

	public void Setup(Parameters data)
	{
		if (title)
		{
			title.text = data.Message;
		}
		
		CloseOnClickBlocker = data.CloseOnClickBlocker;

		// Buttons are built only when both the container and the template are assigned.
		if (buttonContainer && button)
		{
			// A null or empty Buttons array gives one Continue button that only closes, which also
			// allows Escape to close the dialog.
			if (data.Buttons != null && data.Buttons.Length > 0)
			{
				foreach (var buttonConfig in data.Buttons)
				{
					AddButton(buttonConfig);
				}
			}
			else
			{
				AddButton(new Button() { Text = Lang.Tran("button-continue", "Continue"), IsClose = true });
			}
		}
	}
	
	private void AddButton(Button buttonConfig)
	{
		ButtonSymbol newButton = Instantiate(button.gameObject, buttonContainer.transform, false).GetComponent<ButtonSymbol>();
		// The copy's scale is reset to one after it is placed in the container.
		newButton.transform.localScale = Vector3.one; // Gets pushed around somewhere for some reason.
		var text = newButton.GetComponent<UITextSymbol>();
		if (text)
		{
			text.Text = buttonConfig.Text;
		}
		newButton.gameObject.SetActive(true);
		if (buttonConfig.Action != null)
			newButton.SetOnClick(buttonConfig.Action);
		// Close buttons get Close as a listener in addition to any custom action.
		if (buttonConfig.IsClose)
		{
			newButton.OnClick.AddListener(Close);
			if (buttonConfig.Action == null)
				hasPureCloseButton = true;
		}
	}

	public const string DEFAULT_RESOURCE = "UIPrefabs/BasicDialog";

	public struct Parameters
	{
		public string Message;
		public bool CloseOnClickBlocker;
		public Action<BasicDialog> OnSpawnDialog;
		public string ResourcePath;
		public Button[] Buttons;
		
		/// <summary>
		/// This constructor uses DEFAULT_RESOURCE; only the overload that takes onSpawnDialog sets
		/// OnSpawnDialog.
		/// </summary>
		public Parameters(string message, bool closeOnClickBlocker, params Button[] buttons)
		{
			Message = message;
			CloseOnClickBlocker = closeOnClickBlocker;
			ResourcePath = DEFAULT_RESOURCE;
			OnSpawnDialog = null;
			Buttons = buttons;
		}
		
		public Parameters(string message, bool closeOnClickBlocker, string resourcePath, params Button[] buttons)
		{
			Message = message;
			CloseOnClickBlocker = closeOnClickBlocker;
			ResourcePath = resourcePath;
			OnSpawnDialog = null;
			Buttons = buttons;
		}
		
		public Parameters(string message, bool closeOnClickBlocker, string resourcePath, Action<BasicDialog> onSpawnDialog, params Button[] buttons)
		{
			Message = message;
			CloseOnClickBlocker = closeOnClickBlocker;
			ResourcePath = resourcePath;
			OnSpawnDialog = onSpawnDialog;
			Buttons = buttons;
		}
	}

	public struct Button
	{
		public string Text;
		public UnityAction Action;
		public bool IsClose;
	}

	/// <summary>
	/// Queues Sequence with these parameters on the app's SequenceRunner instead of starting it
	/// now.
	/// </summary>
	public static void AppendSequence(string message, bool closeOnClick, params Button[] buttons)
	{
		App.Instance.SequenceRunner.QueueAppend(Sequence, new Parameters(message, closeOnClick, buttons));
	}
	
	public static void AppendSequence(string message, bool closeOnClick, string resourcePath, Action<BasicDialog> onSpawnDialog, params Button[] buttons)
	{
		App.Instance.SequenceRunner.QueueAppend(Sequence, new Parameters(message, closeOnClick, resourcePath, onSpawnDialog, buttons));
	}

	public static void AppendSequence(Parameters data)
	{
		App.Instance.SequenceRunner.QueueAppend(Sequence, data);
	}

	/// <summary>
	/// Returns the coroutine, so a caller can yield on it until the dialog closes.
	/// </summary>
	public static Coroutine Show(IPangolinCoroutineRunner runner, string message, bool closeOnClick, string resourcePath, params Button[] buttons)
	{
		return runner.StartProfiledCoroutine("ShowBasicDialog", Sequence(new Parameters(message, closeOnClick, resourcePath, buttons)));
	}
	
	public static Coroutine Show(IPangolinCoroutineRunner runner, string message, bool closeOnClick, params Button[] buttons)
	{
		return runner.StartProfiledCoroutine("ShowBasicDialog", Sequence(new Parameters(message, closeOnClick, buttons)));
	}

	private static IEnumerator Sequence(Parameters data)
	{
		BasicDialog dialogPrefab = Resources.Load<BasicDialog>(data.ResourcePath);
		BasicDialog dialog = App.Instance.RootUI.AddDialogPrefab(dialogPrefab);
		
		dialog.Setup(data);

		if (data.OnSpawnDialog != null)
		{
			data.OnSpawnDialog.Invoke(dialog);
		}
		
		// Polls once a frame until the dialog reports it is closed.
		while (!dialog.IsClosed)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Handles clicks on the blocker; the dialog closes only when CloseOnClickBlocker was set in
	/// the parameters.
	/// </summary>
	public void OnClickBlocker()
	{
		if (CloseOnClickBlocker)
		{
			Close();
		}
	}
}
