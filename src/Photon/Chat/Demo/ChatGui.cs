using UnityEngine;
using UnityEngine.UI;

namespace Photon.Chat.Demo
{
	/// <summary>
	/// The chat panel. ChannelSelector's buttons choose which channel it shows.
	/// </summary>
	public class ChatGui : MonoBehaviour
	{
		public Text CurrentChannelText;
		public string selectedChannelName;

		public void ShowChannel(string channelName)
		{
			this.selectedChannelName = channelName;
			this.CurrentChannelText.text = channelName;
		}
	}
}
