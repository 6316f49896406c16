using UnityEngine;
using UnityEngine.UI;

public class TutorialObject : MonoBehaviour {
	public string TutorialObjectID;

    [SerializeField] Button Button;
    [SerializeField] ButtonSymbol ButtonSymbol;

    public GameObject PlaceholderPrefab;
	public bool ShouldClone;
    public float Scale = 1f;

    /// <summary>
    /// Common abstraction for providing access to UnityEvents from either
    /// a Button or a ButtonSymbol. This allows for the TutorialHUD to
    /// focus on a common interface for targeted game objects.
    /// </summary>
    public Button.ButtonClickedEvent Clicked
    {
        get
        {
            // Button takes precedence when both are set. The property returns null when neither is
            // set, so callers must check for null.
            if (Button != null)
            {
                return Button.onClick;
            }
            else if (ButtonSymbol != null)
            {
                return ButtonSymbol.OnClick;
            }
            return null;
        }
    }
}
