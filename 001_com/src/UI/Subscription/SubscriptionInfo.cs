/*
 * Shows the translated name of a subscription reward's config and leaves the text unchanged when
 * the config, its name or the text field is missing.
 */
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Subscription
{
	public class SubscriptionInfo : MonoBehaviour
	{
		[SerializeField]
		private Text name;

		public void Setup(SubscriptionReward subscriptionReward)
		{
			var subscriptionConfig = subscriptionReward.subscriptionConfig;
			if (subscriptionConfig != null && name && subscriptionConfig.name != null)
			{
				name.text = Lang.Tran(subscriptionConfig.name);
			}
		}
	}
}
