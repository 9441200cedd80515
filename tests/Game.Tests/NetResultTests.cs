using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Xunit;

namespace Game.Tests
{
	public class NetResultTests
	{
		public NetResultTests() => TestWorld.Restart(new NetIOC());

		/// <summary>The "result" part of the server stand-in's v1/common/login answer.</summary>
		const string LoginAnswer = "{\"access_token\":\"a1\",\"refresh_token\":\"r1\",\"user_info\":{\"user_id\":7,\"cellphone\":\"13800000000\"}," +
			"\"client_user_info\":{\"user_id\":7,\"account_id\":7,\"client_user_id\":7,\"cellphone\":\"13800000000\"}}";

		[Fact]
		public void LoginParserTurnsServerAnswerIntoUserAndProfile()
		{
			var profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
			var mapper = new NetResultParserMapper();
			mapper.AddParser<LoginNetResultParser>(NetCommonCommand.SUB_LOGIN).Profile = profile;
			var res = new JSONObject(LoginAnswer);
			var user = Assert.IsType<UserDataInfo>(mapper[NetCommonCommand.SUB_LOGIN].CheckResult(ref res, true));
			Assert.Equal(("7", "7", "7"), (user.user_id, user.account_id, user.client_user_id));
			Assert.Equal(("7", "7", "13800000000"), (profile.UserId, profile.AccountId, profile.CellPhone));
			Assert.Equal("a1", Singletons<NetDistributer>.Instance.Token);
		}

		/// <summary>A failure answer is not mapped to a net task: the mapper hands it to the error parser, which tells the profile (418)
		/// of an unregistered phone but not of other failures.</summary>
		[Fact]
		public void FailureAnswerGoesToErrorParserAndProfile()
		{
			var profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
			var heard = new Heard();
			profile.Register(heard);
			var mapper = new NetResultParserMapper();
			var sender = new NetGameCommandSender(null, null);
			var res = new JSONObject("{\"ret_code\":400,\"ret_msg\":\"code or password is wrong\"}");
			Assert.Equal(400, mapper.CheckNetResult(sender, ref res, false).ret_code);
			Assert.Equal(0, heard.Name);
			res = new JSONObject("{\"ret_code\":4009,\"ret_msg\":\"this cellphone is not registered\"}");
			Assert.Equal(4009, mapper.CheckNetResult(sender, ref res, false).ret_code);
			Assert.Equal(418, heard.Name);
		}

		class Heard : IObserver
		{
			public int Name;
			public void Notify(INotice body = null) => Name = body.Name;
		}
	}
}
