/*
 * Shows the alliance screen for a player who is in no alliance. The screen has a slot for a
 * pending join request, a list of recommended alliances fetched when Init runs, and buttons that
 * open the create and find dialogs unless AllianceErrorDisplay.IsOffline says the game is offline.
 * Awake subscribes to four profile-bus events. When an alliance is created or joined, this dialog
 * closes and InAllianceDialog opens on the player's own alliance. When a join request is made or
 * cancelled, the handler re-reads Profile.Alliance.RequestedAlliance to refresh the slot. Every
 * row is an AllianceInfo cloned from allianceItemPrefab and filled through Setup.
 */
using UnityEngine;
using com.torvinex.alliances.commands;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.ui.alliance;
using com.torvinex.rpc;
using raksha;

namespace com.torvinex.pangolin.ui.alliances
{
    public class NotInAllianceDialog : BaseDialog
    {
        /// <summary>
        /// Template cloned for every row, pending and recommended alike; when it is unassigned,
        /// neither area gets any rows.
        /// </summary>
        [SerializeField] private AllianceInfo allianceItemPrefab;
        [SerializeField] private Transform scrollViewContent;
        /// <summary>
        /// Parent for the rows that HandleRecommendedAlliances adds, one per fetched alliance.
        /// </summary>
        [SerializeField] private Transform recomendedAlliancesContent;
        /// <summary>
        /// Visible only while a join request is pending; pendingRequestContent inside it holds at
        /// most one row.
        /// </summary>
        [SerializeField] private Transform pendingRequestContainer;
        [SerializeField] private Transform pendingRequestContent;

        protected override void Awake()
        {
            base.Awake();
            // Listeners are added in Awake, before Init starts the recommendation request; each
            // call passes gameObject as the owner argument.
            App.Instance.ProfileUtil.CurrentProfileBus.AddListener<AllianceCreated>(HandleAllianceCreated, gameObject);
            App.Instance.ProfileUtil.CurrentProfileBus.AddListener<AllianceJoined>(HandleAllianceJoined, gameObject);
            App.Instance.ProfileUtil.CurrentProfileBus.AddListener<AllianceRequestedJoin>(HandleAllianceRequestedJoin, gameObject);
            App.Instance.ProfileUtil.CurrentProfileBus.AddListener<AllianceCancelledJoinRequest>(HandleAllianceCancelJoinRequest, gameObject);
        }

        public override void Init(RootUI rootUI)
        {
            base.Init(rootUI);
            // Sets the pending slot from the profile state at the moment the dialog opens; a null
            // RequestedAlliance hides the slot.
            HandlePendingRequest(App.Instance.Profile.Alliance.RequestedAlliance);
            // Results come back through the first callback; the failure callback only returns true
            // and adds no rows, so the list stays empty on error.
            App.Instance.Profile.Alliance.StartFindRecommendedAlliances(
                (Alliance[] alliances) =>
                {
                    HandleRecommendedAlliances(alliances);
                },
                (errorCode, message) =>
                {
                    return true;
                }
            );
        }

        protected void HandlePendingRequest(Alliance alliance)
        {
            // Visibility is set before the prefab check, so a null alliance hides the container
            // even when no prefab is assigned.
            pendingRequestContainer.gameObject.SetActive(alliance != null);
            if (alliance == null || allianceItemPrefab == null)
                return;

            // Removes the previous row first, so a changed request replaces the old row instead of
            // adding a second one.
            pendingRequestContent.DestroyChildren();
            var newAlliance = Instantiate(allianceItemPrefab);
            var newTransform = newAlliance.GetComponent<Transform>();
            // Passing false for worldPositionStays keeps the prefab's local layout under the new
            // parent instead of its world position.
            newTransform.SetParent(pendingRequestContent, false);
            newAlliance.Setup(alliance);
        }

        protected void HandleRecommendedAlliances(Alliance[] alliances)
        {
            if (allianceItemPrefab == null || recomendedAlliancesContent == null)
                return;

            // Adds one row per alliance in array order; an empty array adds nothing.
            foreach (var alliance in alliances)
            {
                var newAlliance = Instantiate(allianceItemPrefab);
                var newTransform = newAlliance.GetComponent<Transform>();
                newTransform.SetParent(recomendedAlliancesContent, false);
                newAlliance.Setup(alliance);
            }
        }

        private void HandleAllianceJoined(AllianceJoined obj)
        {
            // Closes this dialog first, then opens InAllianceDialog and points it at the player's
            // own alliance through SetupMyAlliance.
            Close();
            var dialogPrefab = Resources.Load<BaseDialog>("UIPrefabs/Alliance/InAllianceDialog");
            var dialog = App.Instance.RootUI.AddDialogPrefab<BaseDialog>(dialogPrefab);
            var inAllianceDialog = dialog.GetComponent<InAllianceDialog>();
            inAllianceDialog.SetupMyAlliance();
        }

        private void HandleAllianceRequestedJoin(AllianceRequestedJoin obj)
        {
            // Unlike the joined and created handlers, this one keeps the current dialog open: it
            // refreshes the pending slot and stacks InAllianceDialog on top.
            HandlePendingRequest(App.Instance.Profile.Alliance.RequestedAlliance);

            var dialogPrefab = Resources.Load<BaseDialog>("UIPrefabs/Alliance/InAllianceDialog");
            var dialog = App.Instance.RootUI.AddDialogPrefab<BaseDialog>(dialogPrefab);
            var inAllianceDialog = dialog.GetComponent<InAllianceDialog>();
            // The alliance is converted with as, so a value that is not an Alliance reaches
            // SetupAlliance as null.
            inAllianceDialog.SetupAlliance(obj.alliance as Alliance);
        }

        private void HandleAllianceCancelJoinRequest(AllianceCancelledJoinRequest obj)
        {
            // Reads the profile instead of the event, so the slot matches whatever
            // RequestedAlliance holds now; null hides it.
            HandlePendingRequest(App.Instance.Profile.Alliance.RequestedAlliance);
        }

        private void HandleAllianceCreated(AllianceCreated obj)
        {
            Close();
            var dialogPrefab = ResourceCache.Load<BaseDialog>("UIPrefabs/Alliance/InAllianceDialog");
            var dialog = App.Instance.RootUI.AddDialogPrefab<BaseDialog>(dialogPrefab);
            var inAllianceDialog = dialog.GetComponent<InAllianceDialog>();
            inAllianceDialog.SetupMyAlliance();
        }

        public void ClickCreateAlliance()
        {
            // Both buttons share this guard; when offline, no dialog is opened.
            if (AllianceErrorDisplay.IsOffline())
            {
                return;
            }


            var createAllianceDialogPrefab = ResourceCache.Load<CreateAllianceDialog>("UIPrefabs/Alliance/CreateAllianceDialog");
            App.Instance.RootUI.AddDialogPrefab(createAllianceDialogPrefab);
        }

        public void ClickFindAlliance()
        {
            if (AllianceErrorDisplay.IsOffline())
            {
                return;
            }

            var findAlliancekDialogPrefab = ResourceCache.Load<FindAllianceDialog>("UIPrefabs/Alliance/FindAllianceDialog");
            App.Instance.RootUI.AddDialogPrefab(findAlliancekDialogPrefab);

        }

        /// <summary>
        /// Lets the Esc key close this dialog.
        /// </summary>
        protected override bool CanCloseFromEscKey { get { return true; } }
    }
}
