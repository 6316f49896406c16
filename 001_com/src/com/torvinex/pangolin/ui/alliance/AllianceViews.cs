/*
 * Unity UI for alliances: an error helper, the alliance screen with its member and request rows,
 * list entries, and the create and find dialogs. Every action goes through
 * App.Instance.Profile.Alliance, with a callback for success and AllianceErrorDisplay.Show for
 * errors. The alliance screen redraws itself in Refresh from the Alliance it holds and from the
 * player's alliance state. It also listens on the current profile bus for AllianceChanged. Rows
 * call back into the dialog that built them to kick, accept or reject.
 */
using System.Linq;
using com.torvinex.alliances.model;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.pangolin.ui.alliance
{
    /// <summary>Tells the player that an alliance action failed, with a translated message.</summary>
    public static class AllianceErrorDisplay
    {
        public static bool IsOffline()
        {
            // Connected is the only state counted as online.
            return App.Instance.Network.State != NetworkManager.NetworkState.Connected;
        }

        public static void ShowErrorDialog(string locKey)
        {
            // The key also serves as the fallback text, so a key with no translation is shown as
            // it is.
            BasicDialog.AppendSequence(Lang.Tran(locKey, locKey), false);
        }

        /// <summary>An alliance command's error handler that shows the error.</summary>
        public static bool Show(int errorCode, string errorMessage)
        {
            // The code is ignored and the message is used as a localisation key; true is returned
            // for every error.
            ShowErrorDialog(errorMessage);
            return true;
        }
    }

    /// <summary>
    /// The screen of an alliance: its name, description and members. In the player's own alliance the
    /// player may leave, and its leader sees the requests to join (accept, reject) and may kick
    /// members; another alliance may be asked to join, and a request the player made taken back.
    /// </summary>
    public class InAllianceDialog : BaseDialog
    {
        public Text AllianceName;
        public Text Description;
        public Text MemberCount;
        public AllianceMemberRow RowPrefab;
        public Transform Members;
        public Transform Requests;
        public GameObject LeaveButton;
        public GameObject JoinButton;
        public GameObject CancelButton;

        public Alliance Alliance { get; private set; }

        protected override bool CanCloseFromEscKey => true;

        private static PlayerAlliance PlayerAlliance
        {
            // Read from App.Instance on each use rather than cached.
            get { return App.Instance.Profile.Alliance; }
        }

        private bool IsMine
        {
            // Compares the alliance objects with ==, while HandleAllianceChanged compares Ids.
            get { return Alliance != null && Alliance == PlayerAlliance.MyAlliance; }
        }

        protected override void Start()
        {
            base.Start();
            App.Instance.ProfileUtil.CurrentProfileBus.AddListener<AllianceChanged>(HandleAllianceChanged, gameObject);
        }

        /// <summary>The player's alliance changed: shown again, or closed when the player is no longer in it.</summary>
        private void HandleAllianceChanged(AllianceChanged changed)
        {
            // A matching Id means this is the player's alliance, so the screen redraws. Otherwise
            // it closes only if an alliance is shown, the player now has none, and Leave is up.
            // Refresh shows Leave only while this was the player's own alliance.
            if (Alliance != null && Alliance.Id == PlayerAlliance.MyAlliance?.Id)
            {
                Refresh();
            }
            else if (Alliance != null && PlayerAlliance.MyAlliance == null && LeaveButton.activeSelf)
            {
                Close();
            }
        }

        public void SetupMyAlliance()
        {
            // The callback closes the dialog when the player has no alliance. Otherwise it shows
            // the alliance, and for the leader it also loads join requests and redraws when they
            // arrive.
            PlayerAlliance.LoadMyAlliance(() =>
            {
                if (PlayerAlliance.MyAlliance == null)
                {
                    Close();
                    return;
                }
                SetupAlliance(PlayerAlliance.MyAlliance);
                if (PlayerAlliance.IsLeader)
                {
                    PlayerAlliance.LoadJoinRequests(Refresh, AllianceErrorDisplay.Show);
                }
            });
        }

        public void SetupAlliance(Alliance alliance)
        {
            Alliance = alliance;
            // Drawn at once from what is already known, then again once the members load.
            Refresh();
            PlayerAlliance.LoadMembers(alliance, Refresh, AllianceErrorDisplay.Show);
        }

        private void Refresh()
        {
            // For a destroyed Unity object, this == null is true. A load callback that arrives
            // after the dialog is gone therefore returns here instead of touching destroyed UI.
            if (Alliance == null || this == null)
            {
                return;
            }
            AllianceName.text = Alliance.Data != null ? Alliance.Data.name : string.Empty;
            Description.text = Alliance.Data != null ? Alliance.Data.description : string.Empty;
            // Counts loaded members and falls back to MemberCount before any are loaded. For
            // example, 0 loaded and a MemberCount of 12 shows 12.
            MemberCount.text = string.Format(Lang.Tran("alliance-members", "{0} members"), Alliance.Members.Count > 0 ? Alliance.Members.Count : Alliance.MemberCount);
            bool requested = PlayerAlliance.RequestedAlliance != null && PlayerAlliance.RequestedAlliance.Id == Alliance.Id;
            // At most one of Leave, Cancel and Join is active. Leave needs IsMine, both others
            // need !IsMine, and Cancel and Join need opposite values of requested.
            LeaveButton.SetActive(IsMine);
            CancelButton.SetActive(!IsMine && requested);
            JoinButton.SetActive(!IsMine && !requested && PlayerAlliance.MyAlliance == null);

            Members.DestroyChildren();
            foreach (var member in Alliance.Members)
            {
                // The leader gets a kick button on every row except their own, matched by Clide.
                // Everyone else passes null, which hides the button.
                bool canKick = IsMine && PlayerAlliance.IsLeader && member.Clide != PlayerAlliance.MyMember.Clide;
                Instantiate(RowPrefab, Members, false).SetMember(member, canKick ? this : null);
            }
            Requests.DestroyChildren();
            // Requests are listed only in the player's own alliance. Other alliances get an empty
            // sequence, so old request rows are still cleared.
            foreach (var request in IsMine ? Alliance.MemberRequests : Enumerable.Empty<AllianceMembershipRequest>())
            {
                Instantiate(RowPrefab, Requests, false).SetRequest(request, this);
            }
        }

        public void Join()
        {
            // The alliance is kept in a local, then the dialog closes before the join is sent.
            // Errors appear through AllianceErrorDisplay, not on this screen.
            var alliance = Alliance;
            Close();
            PlayerAlliance.Join(alliance, AllianceErrorDisplay.Show);
        }

        public void CancelRequest()
        {
            PlayerAlliance.CancelJoinRequest(AllianceErrorDisplay.Show);
            Close();
        }

        public void Leave()
        {
            // Close is passed as the success callback, so on an error the dialog stays open.
            PlayerAlliance.Leave(Close, AllianceErrorDisplay.Show);
        }

        public void Kick(AllianceMember member)
        {
            PlayerAlliance.Kick(member, Refresh, AllianceErrorDisplay.Show);
        }

        public void Accept(AllianceMembershipRequest request)
        {
            PlayerAlliance.Accept(request, Refresh, AllianceErrorDisplay.Show);
        }

        public void Reject(AllianceMembershipRequest request)
        {
            PlayerAlliance.Reject(request, Refresh, AllianceErrorDisplay.Show);
        }
    }

    /// <summary>One member of an alliance (name and role, kick for the leader) or one request to join it (accept, reject).</summary>
    public class AllianceMemberRow : MonoBehaviour
    {
        public Text Name;
        public Text Role;
        public ButtonSymbol KickButton;
        public ButtonSymbol AcceptButton;
        public ButtonSymbol RejectButton;

        public void SetMember(AllianceMember member, InAllianceDialog kickFrom)
        {
            Name.text = member.Name;
            Role.text = member.Role == AllianceRole.Owner ? Lang.Tran("alliance-leader", "Leader") : string.Empty;
            KickButton.gameObject.SetActive(kickFrom != null);
            // The handler is set even when the button is hidden; kickFrom is null then.
            KickButton.SetOnClick(() => kickFrom.Kick(member));
            AcceptButton.gameObject.SetActive(false);
            RejectButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Accept and Reject are not activated here. Each row is a fresh instance, so they show
        /// only as the prefab has them.
        /// </summary>
        public void SetRequest(AllianceMembershipRequest request, InAllianceDialog dialog)
        {
            Name.text = request.Name;
            Role.text = Lang.Tran("alliance-request", "Wants to join");
            KickButton.gameObject.SetActive(false);
            AcceptButton.SetOnClick(() => dialog.Accept(request));
            RejectButton.SetOnClick(() => dialog.Reject(request));
        }
    }

    /// <summary>One alliance in a list: its name and member count; opening it shows the alliance.</summary>
    public class AllianceInfo : MonoBehaviour
    {
        public Text Name;
        public Text Members;

        public Alliance Alliance { get; private set; }

        public void Setup(Alliance alliance)
        {
            Alliance = alliance;
            // Falls back to the Id when the alliance data has not been loaded.
            Name.text = alliance.Data != null ? alliance.Data.name : alliance.Id;
            Members.text = string.Format(Lang.Tran("alliance-members", "{0} members"), alliance.MemberCount);
        }

        public void Open()
        {
            // SetupAlliance then loads the members into the new dialog.
            var dialog = App.Instance.RootUI.AddDialogPrefab(ResourceCache.Load<InAllianceDialog>("UIPrefabs/Alliance/InAllianceDialog"));
            dialog.SetupAlliance(Alliance);
        }
    }

    /// <summary>Creates an alliance with the name and description typed in; it closes once the alliance exists.</summary>
    public class CreateAllianceDialog : BaseDialog
    {
        public InputField NameInput;
        public InputField DescriptionInput;

        protected override bool CanCloseFromEscKey => true;

        protected override void Start()
        {
            base.Start();
            // Closes on any AllianceCreated from the current profile bus, not only one caused by
            // this dialog. An error from Create leaves the dialog open.
            App.Instance.ProfileUtil.CurrentProfileBus.AddListener<AllianceCreated>(e => Close(), gameObject);
        }

        public void Create()
        {
            App.Instance.Profile.Alliance.Create(NameInput.text, DescriptionInput.text, AllianceErrorDisplay.Show);
        }
    }

    /// <summary>Finds alliances by the text typed in; a found alliance opens to be asked to join.</summary>
    public class FindAllianceDialog : BaseDialog
    {
        public InputField SearchInput;
        public AllianceInfo ResultPrefab;
        public Transform Results;

        protected override bool CanCloseFromEscKey => true;

        public void Search()
        {
            App.Instance.Profile.Alliance.Search(SearchInput.text, alliances =>
            {
                // Each successful search replaces the previous results. An error leaves them in
                // place.
                Results.DestroyChildren();
                foreach (var alliance in alliances)
                {
                    Instantiate(ResultPrefab, Results, false).Setup(alliance);
                }
            }, AllianceErrorDisplay.Show);
        }
    }
}
