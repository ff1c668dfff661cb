/*
 * Builds a Chat settings object from the shared Realtime AppSettings so chat connects with the
 * same app version, protocol, region and server choices.
 */
using Photon.Chat;
using Photon.Pun;
using Photon.Realtime;

namespace Photon.Chat.Demo
{
    public static class AppSettingsExtensions
    {
        /// <summary>
        /// DEMO ONLY - creates a copy of AppSettings, interpreted for Chat.
        /// </summary>
        public static ChatAppSettings GetChatSettings(this Photon.Realtime.AppSettings appSettings)
        {
            // A best-region setting or the default name server becomes a null region or server
            // rather than a copied value, and the port is narrowed to ushort by a plain cast.
            return new ChatAppSettings
            {
                AppIdChat = appSettings.AppIdChat,
                AppVersion = appSettings.AppVersion,
                FixedRegion = appSettings.IsBestRegion ? null : appSettings.FixedRegion,
                NetworkLogging = appSettings.NetworkLogging,
                Protocol = appSettings.Protocol,
                EnableProtocolFallback = appSettings.EnableProtocolFallback,
                Server = appSettings.IsDefaultNameServer ? null : appSettings.Server,
                Port = (ushort)appSettings.Port,
                ProxyServer = appSettings.ProxyServer,
            };
        }
    }
}
