using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common
{
    /// <summary>A boost that raises the cash of every race for good: its percentage.</summary>
    public class PermanentBoost : MonoBehaviour
    {
        public Text Label;

        public void Setup(PlayerBuffTemplate buff)
        {
            Label.text = string.Format(Lang.Tran("boost-permanent-cash", "+{0}% cash for good"), buff.PermanentCashBonusPercent);
        }
    }

    /// <summary>A boost of the player: its name, and how long or for how many races it lasts.</summary>
    public class ResourceBoostSymbol : MonoBehaviour
    {
        public Text Label;

        public void Set(PlayerBuffTemplate buff)
        {
            string lasts = buff.RaceAmountLimit > 0
                ? string.Format(Lang.Tran("boost-races", "{0} races"), buff.RaceAmountLimit)
                : DateUtils.CreateFriendlyTimeSpanString(System.TimeSpan.FromSeconds(buff.DurationSeconds));
            Label.text = Lang.Tran(buff.Id, buff.Id) + " " + lasts;
        }
    }

    /// <summary>A drone with its rank (stars) and how many of it.</summary>
    public class DroneItem : MonoBehaviour
    {
        public Text DroneName;
        public Text Stars;

        public void Setup(DroneTemplate drone, int stars, int count)
        {
            DroneName.text = count > 1 ? count + " x " + Lang.Tran(drone.name) : Lang.Tran(drone.name);
            Stars.text = new string('*', stars);
        }
    }

    /// <summary>A paint (skin) for the player's vehicles, shown as available.</summary>
    public class SprayCanItem : MonoBehaviour
    {
        public enum State
        {
            Available
        }

        public Text SkinName;
        public GameObject AvailableMark;

        public void Setup(SkinConfig skin)
        {
            SkinName.text = Lang.Tran(skin.id, skin.id);
        }

        public void SetState(State state)
        {
            AvailableMark.SetActive(state == State.Available);
        }
    }

    public interface IChestRewardDialog
    {
        void Show(ChestTemplate chest, Reward[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton);
    }

    /// <summary>
    /// A chest's rewards, which the profile has been granted (PlayerProfileUtil): the chest's name and
    /// a row per reward. A reward the player did not start waits for the confirm button; the button or
    /// Escape closes it.
    /// </summary>
    public class CurrencyRewardDialog : BaseDialog, IChestRewardDialog
    {
        public Text ChestName;
        public RewardProxy RewardPrefab;
        public Transform Content;
        public ButtonSymbol ConfirmButton;

        protected override bool CanCloseFromEscKey => true;

        public void Show(ChestTemplate chest, Reward[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton)
        {
            ChestName.text = Lang.Tran(chest.ChestName_id, chest.id);
            foreach (var reward in rewards)
            {
                Instantiate(RewardPrefab, Content, false).Set(reward);
            }
            ConfirmButton.gameObject.SetActive(useConfirmButton);
        }
    }
}
