/*
 * Lets the player choose a name and a profile picture. Start builds one picture per configured
 * icon path and preselects the one that matches the stored profile image, or a random one. It also
 * hides the radio and resources views, which Close shows again. Update checks the typed length
 * every frame to drive the check mark and ready button. Ready writes the trimmed name and the
 * chosen picture path to the profile and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NameChangeDialog : BaseDialog
{
	[SerializeField]
	private ProfilePicture ProfilePicturePrefab;

	[SerializeField]
	private Transform ProfilePictureGrid;

	[SerializeField]
	private InputField InputField;

	[SerializeField]
	private Image CheckMark;

	[SerializeField]
	private ButtonSymbol ReadyButton;

	[SerializeField]
	private string[] AvailableIcons;

	[SerializeField]
	private Text problemExplanation;

	private List<ProfilePicture> ProfilePictureInstances = new List<ProfilePicture>();

	private PlayerProfile Profile;
	public readonly Command<ProfilePicture> ProfilePictureSelected = new Command<ProfilePicture>();
	private ProfilePicture SelectedProfilePicture;

	/// <summary>
	/// Starts true, so Update changes nothing until the length check first fails; a prefilled valid
	/// name leaves the UI as it is.
	/// </summary>
	private bool inputTextCorrect = true;

	protected override void Start()
	{
		base.Start();
		
		// Each typed character goes through CharUtils.ValidateNameInput before it reaches the
		// field.
		InputField.onValidateInput += OnValidateInput;
		
		Profile = App.Instance.Profile;
		
        ProfilePictureSelected.AddListener(OnProfilePictureSelected);

		if (problemExplanation) {
			problemExplanation.text = string.Empty;
		}

		// A name flagged as needing replacement is not prefilled, so the player starts from an
		// empty field.
		if (!string.IsNullOrEmpty(Profile.Name) && !Profile.RequireNewName) {
			InputField.text = Profile.Name;
		}

		bool hadValidPicture = false;

		foreach(string iconPath in AvailableIcons)
		{
			ProfilePicture newPicture = Instantiate(ProfilePicturePrefab);
			newPicture.transform.SetParent(ProfilePictureGrid, false);
			newPicture.SetIcon(iconPath, ProfilePictureSelected);

			if (Profile.ProfileImage == iconPath) {
				hadValidPicture = true;
				ProfilePictureSelected.Fire(newPicture);
			}

			ProfilePictureInstances.Add(newPicture);
		}

		// If no icon path matched the stored image, a random picture is chosen instead.
		if (!hadValidPicture || (SelectedProfilePicture == null)) {
			ProfilePictureSelected.Fire(ProfilePictureInstances[UnityEngine.Random.Range(0, ProfilePictureInstances.Count)]);
		}
		
		if (App.Instance.RadioView != null)
		{
			App.Instance.RadioView.SetActive(false);
		}

		if (App.Instance.ResourcesView != null)
		{
			App.Instance.ResourcesView.SetActive(false);
		}
	}

	private char OnValidateInput(string text, int charIndex, char addedChar)
	{
		return CharUtils.ValidateNameInput(text, charIndex, addedChar);
	}

	public override void Close()
	{
		if (App.Instance.RadioView != null)
		{
			App.Instance.RadioView.gameObject.SetActive(true);
		}
		
		if (App.Instance.ResourcesView != null)
		{
			App.Instance.ResourcesView.gameObject.SetActive(true);
		}

		base.Close ();
	}

	protected override void Update()
	{
		base.Update ();

		var nameConfig = GameConfigHandler.Instance.Data.NameConfig;
		bool charactersCorrect = true;
		var inputString = InputField.text;
		// Example: with a minimum of 3, "Al" shows the too-short message and disables Ready.
		if (inputString.Length < nameConfig.MinimumCharacters) {
			if (problemExplanation) {
				Lang.SetTran(problemExplanation, "namechange-problem-tooshort", "Name too short");
			}
			charactersCorrect = false;
		} else if (inputString.Length > nameConfig.MaximumCharacters) {
			// Over-long text is cut back in place instead of being flagged, so only a too-short
			// name counts as incorrect.
			InputField.text = inputString.Substring (0, nameConfig.MaximumCharacters);
		}

		if (inputTextCorrect != charactersCorrect)
		{
			CheckMark.enabled = charactersCorrect;
			ReadyButton.Interactable = charactersCorrect;

			if (charactersCorrect && problemExplanation) {
				problemExplanation.text = string.Empty;
			}
			
			inputTextCorrect = charactersCorrect;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

        ProfilePictureSelected.RemoveListener(OnProfilePictureSelected);
	}

	protected override bool CanCloseFromEscKey {
		get { return true; }
	}

	/// <summary>
	/// Deselects the previous picture before marking the new one, so at most one stays highlighted.
	/// </summary>
	private void OnProfilePictureSelected(ProfilePicture selectedProfile)
	{
		if (SelectedProfilePicture != null)
			SelectedProfilePicture.Select(false);

		SelectedProfilePicture = selectedProfile;

		if (SelectedProfilePicture != null)
			SelectedProfilePicture.Select(true);
	}
	
	public void Ready()
	{
		var nameConfig = GameConfigHandler.Instance.Data.NameConfig;
		int maxCharacters = nameConfig.MaximumCharacters;
		// Trims again in case Ready runs before Update has cut the text.
		string safeName = InputField.text.Substring(0, Mathf.Min(InputField.text.Length, maxCharacters));

		Profile.SetNameAndProfileImage(safeName, SelectedProfilePicture.Path);

		if (Profile.RequireNewName) {
			Profile.RequireNewName = false;
			Profile.MarkDirty();
		}

		Close();
	}
}
