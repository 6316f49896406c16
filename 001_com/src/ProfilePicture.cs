using UnityEngine;
using UnityEngine.UI;

/// <summary>One icon of the name change's grid: its picture, its selection mark, and a press that selects it.</summary>
public class ProfilePicture : MonoBehaviour
{
    public Image Icon;
    public GameObject SelectedMark;

    private Command<ProfilePicture> selected;

    public string Path { get; private set; }

    public void SetIcon(string path, Command<ProfilePicture> onSelected)
    {
        Path = path;
        selected = onSelected;
        ResourceCache.LoadSpriteIntoImage(path, Icon);
        Select(false);
    }

    public void Select(bool isSelected)
    {
        SelectedMark.SetActive(isSelected);
    }

    /// <summary>The icon's button.</summary>
    public void OnPressed()
    {
        selected.Fire(this);
    }
}
