using System.Linq;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Tutorial
{
    /// <summary>A character's prompt that starts a tutorial: its title and text; the button or Escape closes it.</summary>
    public class TutorialPromptDialog : BaseDialog
    {
        public Text Title;
        public Text Content;

        protected override bool CanCloseFromEscKey => true;

        public void Show(TutorialTemplate tutorial)
        {
            Title.text = Lang.Tran(tutorial.Title, tutorial.Title);
            Content.text = Lang.Tran(tutorial.Content, tutorial.Content);
        }
    }

    /// <summary>
    /// One phase of an onboarding flow: its title and text, and the tutorial objects it points at.
    /// A press on one of them closes the phase when the phase says so, as does a tap anywhere on it
    /// when it says that; a button of its prefab closes it too. A checkpoint phase marks its flow as
    /// had and saves the profile when it closes.
    /// </summary>
    public class TutorialPhaseDialog : BaseDialog, IPointerClickHandler
    {
        public Text Title;
        public Text Content;

        private OnboardingFlowTemplate flow;
        private TutorialPhaseTemplate phase;
        private bool save;

        public void Init(OnboardingFlowTemplate flow, TutorialPhaseTemplate phase, bool save)
        {
            this.flow = flow;
            this.phase = phase;
            this.save = save;
            Lang.SetTran(Title, phase.Title_id);
            Lang.SetTran(Content, phase.Content_id);
            if (!phase.ClickTutorialObjectToClose)
            {
                return;
            }
            foreach (var target in FindObjectsOfType<TutorialObject>().Where(o => phase.TutorialObjects.Contains(o.TutorialObjectID)))
            {
                if (target.Clicked != null)
                {
                    target.Clicked.AddListener(Close);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (phase != null && phase.ClickAnywhereToClose)
            {
                Close();
            }
        }

        public override void Close()
        {
            if (save)
            {
                App.Instance.Profile.CompleteTutorial(flow);
                App.Instance.ProfileUtil.Save();
            }
            base.Close();
        }
    }
}
