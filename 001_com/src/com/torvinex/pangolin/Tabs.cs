/*
 * Switches between tab panels, each pairing a button with a root object and optional in and out
 * animation sequences. Start wires every button to SetActiveTab, activates the tab at
 * activeTabIndex and deactivates the rest. A tab's content is hidden only when its out sequence
 * completes, and any running sequence is forced to finish before the next one starts. The shown
 * tab's button is made non-interactable, and it becomes interactable again when that content is
 * hidden.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

namespace com.torvinex.pangolin
{

    public class Tabs : MonoBehaviour
    {
        [Serializable]
        private class Tab
        {
            [SerializeField]
            internal Button button;
            [SerializeField]
            internal GameObject root;
            [SerializeField]
            private UIAnimSequence transitionOut;
            [SerializeField]
            private UIAnimSequence transitionIn;
            private Sequence currentSequence;
            private ITabContent tabContent;

            public void Awake()
            {
                // The content component is looked up again in SetContentActive, so it is picked up
                // even if it appears after Awake.
                tabContent = root.GetComponent<ITabContent>();
            }

            internal void Setup()
            {
                if (transitionIn)
                {
                    transitionIn.PreloadSequence();
                }
                if (transitionOut)
                {
                    transitionOut.PreloadSequence();
                    transitionOut.Sequence.OnComplete(TransitionOutFinished);
                }
            }

            internal void Activate()
            {
                // Only an inactive root is activated. A root that is still visible, for example
                // during an out transition, makes this call do nothing.
                if (!root.activeSelf)
                {
                    if (currentSequence != null)
                    {
                        // Complete(true) jumps the running sequence to its end and runs its
                        // callbacks, so two sequences never drive the tab at once.
                        currentSequence.Complete(true);
                    }

                    SetContentActive();
                    button.interactable = false;
                    if (transitionIn)
                    {
                        transitionIn.Reset();
                        currentSequence = transitionIn.OnTriggerSequence();
                    }
                }

            }

            internal void Deactivate()
            {
                if (root.activeSelf)
                {
                    if (currentSequence != null)
                    {
                        currentSequence.Complete(true);
                    }

                    if (transitionOut)
                    {
                        transitionOut.Reset();
                        currentSequence = transitionOut.OnTriggerSequence();
                        // The completion callback hides the content and re-enables the button,
                        // which keeps the root visible while the out animation plays.
                        currentSequence.OnComplete(TransitionOutFinished);
                    }
                    else
                    {
                        button.interactable = true;
                        SetContentInactive();
                    }
                }
            }

            private void TransitionOutFinished()
            {
                button.interactable = true;
                SetContentInactive();
            }

            private void SetContentActive()
            {
                root.SetActive(true);
                tabContent = root.GetComponent<ITabContent>();
                if (tabContent != null)
                {
                    tabContent.TabContentActivated();
                }
            }

            private void SetContentInactive()
            {
                root.SetActive(false);
                if (tabContent != null)
                {
                    tabContent.TabContentDisabled();
                }
            }
        }

        [SerializeField]
        private List<Tab> tabs = new List<Tab>();
        [SerializeField]
        private int activeTabIndex;

        private void Awake()
        {
            for (var i = 0; i < tabs.Count; i++)
            {
                tabs[i].Awake();
            }
        }

        private void Start()
        {
            Tab start = null;

            for (var i = 0; i < tabs.Count; i++)
            {
                var tab = tabs[i];
                // The lambda captures the tab declared inside the loop body, so each button
                // activates its own tab.
                tab.button.onClick.AddListener(() =>
                {
                    SetActiveTab(tab);
                });

                if (i == activeTabIndex)
                {
                    tab.Activate();
                    start = tab;
                }
                else
                {
                    // Tabs whose root is already inactive are left alone; active ones are hidden,
                    // with their out animation if they have one.
                    tab.Deactivate();
                }
            }

            if (start != null)
            {
                // Activate skips a tab whose root is already active in the scene, so the starting
                // tab's button is disabled here explicitly.
                start.button.interactable = false;
            }
        }

        private Tab activeTab
        {
            get
            {
                // An index outside the list gives null, which SetActiveTab treats as having no
                // current tab.
                return tabs.ElementAtOrDefault(activeTabIndex);
            }
            set
            {
                // A tab not in the list stores -1.
                activeTabIndex = tabs.IndexOf(value);
            }
        }

        private void SetActiveTab(Tab tab)
        {
            // Clicking the tab that is already active does nothing.
            if (this.activeTab != tab)
            {
                if (this.activeTab != null)
                {
                    this.activeTab.Deactivate();
                }
                this.activeTab = tab;
                this.activeTab.Activate();
            }
        }
    }
}
