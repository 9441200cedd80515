/*
 * Attribute that, around an IOC appoint, stamps controller, command and sub-command ids onto a
 * command parameter and appoints it under the key OnSendCommand. The target serves as the
 * parameter when it implements ICommandParam. Otherwise a shared parameter is resolved under
 * CommandParam and stored back afterwards. The mIsRevertToCommandParam field carries that choice
 * from the type check to the store-back within one SendCommand call.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using System;

namespace Jalnera.AppointerIOC.Attributes
{
	/// <summary>
	/// 
	/// 
	/// 表示发送一个命令
	/// 
	/// 
	/// 命令大体分为应用级命令和游戏命令
	///		应用级命令:
	///			该类命令一般与应用的整个生命周期相关, 与游戏玩法无直接关联
	///			用户是否开机/关机, 应用是否从其他应用跳转而来
	///			微信分享, 支付等
	///		游戏级命令：
	///			玩家点击按钮/选择关卡 等与游戏玩法直接相关的请求
	/// 
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
	public class CommandSender: AppointIOCAttribute
	{
		public int Controller {get;set;}
		public int Command {get;set;}
		public int SubCommand {get;set;}
		public int Opportunity {get;set;}
		public bool IsCheckRevert{get;set;}
		private bool mIsRevertToCommandParam = false;

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="controller">控制器</param>
		/// <param name="command">该控制器的命令</param>
		/// <param name="opportunity">发送命令的机会，使用bitmask表示</param>
		public CommandSender(int controller, int command, int subCommand = 0, int opportunity = 2, string alias = "", bool isCheckRevet = false):base(typeof(CommandIOC), "OnSendCommand", alias)
		{
			Controller  = controller;
			Command     = command;
			SubCommand  = subCommand;
			Opportunity = opportunity;
			IsCheckRevert = isCheckRevet;
		}

		public override void AttrisAfterAppoint<T>(ref T target)
		{
			// Flag 4 selects sending after the appoint and flag 2 before it, so the default of 2
			// sends before the appoint.
			if (Utils.IsContains(Opportunity, 4))
			{
				SendCommand(ref target);
			}
		}

		public override void AttrisBeforeAppoint<T>(ref T target)
		{
			if (Utils.IsContains(Opportunity, 2))
			{
				SendCommand(ref target);
			}
		}

		/// <summary>
		/// 还原命令参数
		/// </summary>
		/// <param name="commandParam"></param>
		/// <typeparam name="T"></typeparam>
		private void RevertCommandParam<T>(ref ICommandParam commandParam)
		{
			if (mIsRevertToCommandParam)
			{
				// A parameter borrowed from the shared CommandParam entry goes back there.
				// Otherwise, when IsCheckRevert is set, the target's parameter is stored under
				// this attribute's alias.
				IOCManager.Store<ICommandParam>("CommandParam", commandParam as IPoolItem);
			}
			else if(IsCheckRevert)
			{
				IOCManager.Store<T>(Alias, commandParam as IPoolItem);
			}
			mIsRevertToCommandParam = false;
		}

		/// <summary>
		/// 设置命令
		/// </summary>
		/// <param name="commandParam"></param>
		private void SetCommandParam(ref ICommandParam commandParam)
		{
			commandParam.SetSubCommand(SubCommand);
			commandParam.SetCommandName(Command);
			commandParam.SetControllerName(Controller);
		}

		/// <summary>
		/// 检查命令类型
		/// </summary>
		/// <param name="commandParam"></param>
		/// <param name="target"></param>
		/// <typeparam name="T"></typeparam>
		private void CheckCommandParamType<T>(ref ICommandParam commandParam, ref T target)
		{
			// 不是指定类型的目标也能发送命令, 此时的命令参数类型取的是ICommandParam
			if(commandParam == null)
			{
				mIsRevertToCommandParam = true;
				commandParam = IOCManager.Resolve<ICommandParam>("CommandParam");
				if(commandParam == null)
				{
					return;
				}
				else
				{
					// A null target is replaced by the shared parameter. A non-null target of
					// another type is kept, and only the shared parameter receives the ids.
					if(target == null)
					{
						target = (T)commandParam;
					}
				}
			}
		}

		/// <summary>
		/// Appoint方法的notice命令名属性设置为CommandName
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="target"></param>
		private void SendCommand<T>(ref T target)
		{
			ICommandParam commandParam = target as ICommandParam;
			CheckCommandParamType(ref commandParam, ref target);
			if (commandParam == null)
			{
				// Reset here because the type check may have set the flag before finding no shared
				// parameter.
				mIsRevertToCommandParam = false;
				return;
			}
			SetCommandParam(ref commandParam);

			IOCManager.Appoint<T>(Key, target, Alias);

			RevertCommandParam<T>(ref commandParam);
		}
	}
}
