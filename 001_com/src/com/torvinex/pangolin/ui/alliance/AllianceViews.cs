using com.torvinex.pangolin.model;
using UnityEngine.UI;

namespace com.torvinex.pangolin.ui.alliance
{
    /// <summary>Tells the player that an alliance action failed, with a translated message.</summary>
    public static class AllianceErrorDisplay
    {
        public static bool IsOffline()
        {
            return App.Instance.Network.State != NetworkManager.NetworkState.Connected;
        }

        public static void ShowErrorDialog(string locKey)
        {
            BasicDialog.AppendSequence(Lang.Tran(locKey, locKey), false);
        }
    }

    /// <summary>The screen of an alliance: its name and how many members it has.</summary>
    public class InAllianceDialog : BaseDialog
    {
        public Text AllianceName;
        public Text MemberCount;

        public Alliance Alliance { get; private set; }

        public void SetupMyAlliance()
        {
            SetupAlliance(App.Instance.Profile.Alliance.MyAlliance);
        }

        public void SetupAlliance(Alliance alliance)
        {
            Alliance = alliance;
            if (AllianceName != null) AllianceName.text = alliance != null && alliance.Data != null ? alliance.Data.name : string.Empty;
            if (MemberCount != null) MemberCount.text = alliance != null ? alliance.MemberCount.ToString() : string.Empty;
        }
    }
}
