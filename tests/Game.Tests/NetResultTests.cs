using Jalnera.Framework.Interfaces;
using Jalnera.Game;
using Xunit;

namespace Game.Tests
{
	public class NetResultTests
	{
		public NetResultTests() => TestWorld.Restart(new NetIOC());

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
