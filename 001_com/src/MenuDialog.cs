using com.torvinex.unityui;

/// <summary>A menu screen that holds its parts: its close button and Escape close it.</summary>
public class MenuDialog : BaseDialog
{
    public ButtonSymbol CloseButton;

    protected override bool CanCloseFromEscKey => true;

    protected override void Awake()
    {
        base.Awake();
        CloseButton.SetOnClick(Close);
    }
}
