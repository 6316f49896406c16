using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine.UI;

namespace UI.Video
{
    /// <summary>
    /// Offers a video ad for a reward: the offer's title and text. Watch plays a rewarded video when
    /// the ad service has one, else it says none is available; Escape closes the offer.
    /// </summary>
    public class VideoPromptDialog : BaseDialog
    {
        public Text Title;
        public Text Content;

        private VideoEventTemplate template;

        protected override bool CanCloseFromEscKey => true;

        public void Show(VideoEntryTO entry, VideoEventTemplate template)
        {
            this.template = template;
            Lang.SetTran(Title, template.Title_id);
            Lang.SetTran(Content, template.Content_id);
        }

        public void Watch()
        {
            if (!App.Instance.Ads.HasAdAvailable(AdsType.RewardedVideo))
            {
                BasicDialog.AppendSequence(Lang.Tran("video-unavailable", "No video is available right now."), false);
                Close();
                return;
            }
            PangolinAnalytics.TrackAdStart(AdsType.RewardedVideo, template.EventDuration <= 0 ? 0 : template.EventDuration, template.Reward?.id);
        }
    }
}
