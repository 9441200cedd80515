/*
 * Requests an access token from the auth endpoint, either a fresh one with client credentials or a
 * renewal with the stored refresh token, and stores what comes back in the NetDistributer
 * singleton. Execute passes the sub-command to ProcessCommand, which builds the form from the
 * Services singleton and posts it; OnAccessTokenSccessed then hands the returned tokens to
 * SetToken. InitCommand must run before Execute, since it caches the distributer that both the
 * send and the callback use.
 */
using Jalnera.Framework;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
	public class NetTokenCommand : Command
	{

		public const int SUB_ACCESS_TOKEN = 0;

		public const int SUB_UPDATE_TOKEN = SUB_ACCESS_TOKEN + 1;

		public override int Name => Consts.COMMAND_NET_TOKEN;

		private NetDistributer mNetDistributer;

		public override void InitCommand(IController controller)
		{
			base.InitCommand(controller);
			// The distributer is looked up only once and kept across later InitCommand calls.
			if (mNetDistributer == null)
			{
				mNetDistributer = Singletons<NetDistributer>.Instance;
			}
		}

		public override void Execute(ICommandParam param)
		{
			base.Execute(param);
			this.ProcessCommand(param.SubCommand);
		}

		private void ProcessCommand(int sub)
		{
			WWWForm form = new WWWForm();
			string action = string.Empty;
			var services = Singletons<Services>.Instance;
			switch (sub)
			{
				case SUB_ACCESS_TOKEN:
					action = "v1/auth/token";
					form.AddField("grant_type", "client_credentials");
					form.AddField("client_secret", services.ClientSecret);
					form.AddField("client_id", services.ClientID);
					form.AddField("device_os", services.DeviceOS);
					form.AddField("os_version", services.AppVersion);
					form.AddField("device_uuid", services.DiviceUUID);
					break;
				// Renewal sends the same device fields plus the channel and the refresh token the
				// distributer currently holds.
				case SUB_UPDATE_TOKEN:
					action = "v1/auth/token";
					form.AddField("grant_type", "refresh_token");
					form.AddField("client_secret", services.ClientSecret);
					form.AddField("client_id", services.ClientID);
					form.AddField("device_os", services.DeviceOS);
					form.AddField("os_version", services.AppVersion);
					form.AddField("device_uuid", services.DiviceUUID);
					form.AddField("channel", services.Channel);
					form.AddField("refresh_token", mNetDistributer.AccessRefreshToken);
					break;
			}
			this.mNetDistributer.IsForceSend = true;
			this.mNetDistributer.SendPOST(action, ref form, OnAccessTokenSccessed);
		}

		private void OnAccessTokenSccessed(JSONObject obj)
		{
			// A reply without refresh_token stores an empty one, while access_token is read
			// unconditionally.
			string refreshToken = obj.HasField("refresh_token") ? obj["refresh_token"].str : string.Empty;
			mNetDistributer.SetToken(obj["access_token"].str, refreshToken);
		}
	}
}
