/*
 * Registers controllers under int names and keeps, per controller instance, a table of commands
 * keyed by int command name; SendCommand routes to the matching command's Execute. int.MaxValue
 * acts as a sentinel command name: such commands are refused on add, ignored on send, and passing
 * it to RemoveControllerCommand clears every command of that controller. Commands for controllers
 * that are not yet registered can be queued in mCommandPreAdds, and PreAddCommand forwards
 * straight to the controller's RegisterCommand once it is registered. Unregister and Dispose purge
 * controllers by clearing their commands and deactivating them.
 */
namespace Jalnera.Framework.Managers
{
    public class ControllerManager : Jalnera.Framework.Tools.Singletons<ControllerManager>
    {
        /// <summary>
        /// Keyed by controller Name; Register keeps the first controller for a name and never
        /// replaces it.
        /// </summary>
        private Jalnera.Framework.Tools.KeyValueList<int, Jalnera.Framework.Interfaces.IController> mControllersMap = new Jalnera.Framework.Tools.KeyValueList<int, Jalnera.Framework.Interfaces.IController>();

        /// <summary>
        /// Keyed by controller instance, so a command table belongs to the exact object that was
        /// registered, not just its name.
        /// </summary>
        private Jalnera.Framework.Tools.KeyValueList<Jalnera.Framework.Interfaces.IController, Jalnera.Framework.Tools.KeyValueList<int, Jalnera.Framework.Interfaces.ICommand>> mCommandsMap = new Jalnera.Framework.Tools.KeyValueList<Jalnera.Framework.Interfaces.IController, Jalnera.Framework.Tools.KeyValueList<int, Jalnera.Framework.Interfaces.ICommand>>();

        /// <summary>
        /// Filled by PreAddCommand while a controller is unregistered, emptied per controller by
        /// CleanPreAdd.
        /// </summary>
        private Jalnera.Framework.Tools.KeyValueList<Jalnera.Framework.Interfaces.IController, System.Collections.Generic.List<Jalnera.Framework.Interfaces.ICommand>> mCommandPreAdds = new Jalnera.Framework.Tools.KeyValueList<Jalnera.Framework.Interfaces.IController, System.Collections.Generic.List<Jalnera.Framework.Interfaces.ICommand>>();

        public override void Dispose()
        {
            base.Dispose();

            // Each controller is purged before the tables are reclaimed, because purging reads
            // both maps.
            var keys = mControllersMap.Keys;
            int controllerCnt = keys.Count;
            Jalnera.Framework.Interfaces.IController controller = null;
            for (int i = 0; i < controllerCnt; i++)
            {
                controller = mControllersMap.GetValue(keys[i]);
                PurgeController(controller.Name);
            }

            Jalnera.Framework.Tools.Utils.Reclaim(ref mCommandsMap);
            Jalnera.Framework.Tools.Utils.Reclaim(ref mControllersMap);
        }

        public void Register(Jalnera.Framework.Interfaces.IController controller, bool isActiveNow = false)
        {
            if (controller == null)
            {
                return;
            }

            int controllerName = controller.Name;
            // A second Register of the same instance does nothing. A different instance under a
            // taken name only logs an error and is not stored.
            if (HasController(controllerName))
            {
                if (mControllersMap[controllerName] != controller)
                {
                    Jalnera.Framework.Tools.DebugUtils.LogInColor(new string[] { "error: 存在相同的控制器：", controllerName.ToString(), ", 请修复！" });
                }

                return;
            }

            mControllersMap.Put(controllerName, controller);
            // Activation comes after the Put because ActiveController looks the name up in
            // mControllersMap; no param is passed here.
            if (isActiveNow)
            {
                ActiveController(controllerName);
            }
        }

        public void Unregister(int name)
        {
            if (HasController(name))
            {
                // Purging comes before removal because PurgeController looks the controller up by
                // name.
                PurgeController(name);
                mControllersMap.Remove(name);
            }
        }

        private void PurgeController(int name)
        {
            Jalnera.Framework.Interfaces.IController comm = null;
            if (mControllersMap != null)
                comm = mControllersMap.GetValue(name);
            else
                return;

            // With its default name this clears all of the controller's commands through Clear,
            // which, unlike removing a single command, calls no DeinitCommand.
            RemoveControllerCommand(comm.Name);

            if (comm.IsActived)
                comm.Deactive();

        }

        public void ActiveController(int name, object param = null)
        {
            if (HasController(name))
            {
                var comm = mControllersMap.GetValue(name);
                // Active runs only on an inactive controller, so a second activation does not pass
                // param again.
                if (comm.IsActived == false)
                    comm.Active(param);
            }
            else
            {
                Jalnera.Framework.Tools.DebugUtils.LogInColor(new string[] { "#777E88", this.GetType().ToString(), "激活的控制器", name.ToString(), "不存在。" });
            }
        }

        public void ActiveController(int[] names, bool isClear = true)
        {
            // Each name is activated with a null param; with isClear the caller's array is then
            // zeroed in place, e.g. {4, 7} becomes {0, 0}.
            int len = names.Length;
            for (int i = 0; i < len; i++)
            {
                ActiveController(names[i]);
            }

            if (isClear)
            {
                System.Array.Clear(names, 0, len);
            }
        }

        public void DeactiveController(int name)
        {
            if (HasController(name))
            {
                // Unlike ActiveController, Deactive is called without checking IsActived.
                mControllersMap.GetValue(name).Deactive();
            }
            else
            {
                Jalnera.Framework.Tools.DebugUtils.LogInColor(new string[] { "#777E88", this.GetType().ToString(), "关闭的控制器不存在" });
            }
        }

        public T GetController<T>(int name)
        {
            // The cast throws if the stored controller is not a T.
            return (T)mControllersMap.GetValue(name);
        }

        public void SendCommand(int controllerName, int commandName, ref Jalnera.Framework.Interfaces.ICommandParam param)
        {
            if (!HasController(controllerName))
            {
                return;
            }

            var controller = mControllersMap.GetValue(controllerName);

            if (mCommandsMap.IsContainsKey(controller))
            {
                // Nothing runs unless the controller has a command table, CheckCommandForActive
                // allows the name, and the name is neither int.MaxValue nor missing; param is
                // passed on by ref to Execute.
                if (!controller.CheckCommandForActive(commandName)) return;

                var commands = mCommandsMap.GetValue(controller);

                if (commandName != int.MaxValue && commands.IsContainsKey(commandName))
                {
                    commands.GetValue(commandName).Execute(param);
                }
            }
        }

        public void AddControllerCommand(int controllerName, Jalnera.Framework.Interfaces.ICommand command)
        {
            if (command == null)
            {
                return;
            }

            if (command.Name == int.MaxValue)
            {
                Jalnera.Framework.Tools.DebugUtils.LogInColor(new string[] { "#777E88", "无法为控制器添加命令，找不到命令组件 ", this.GetType().ToString() });
                return;
            }

            // Registers the command's own controller first, which Register skips when null or
            // already present; the command is then filed under controllerName, which must be
            // registered by now.
            Register(command.GetController());

            if (!HasController(controllerName))
            {
                return;
            }

            var controller = mControllersMap.GetValue(controllerName);

            Jalnera.Framework.Tools.KeyValueList<int, Jalnera.Framework.Interfaces.ICommand> list = null;
            // A controller's table is created on first use and put into mCommandsMap only once a
            // command is added to it.
            if (mCommandsMap.IsContainsKey(controller) == false)
            {
                list = new Jalnera.Framework.Tools.KeyValueList<int, Jalnera.Framework.Interfaces.ICommand>();
            }
            else
            {
                list = mCommandsMap.GetValue(controller);
            }

            // A name already present keeps its first command; InitCommand runs only for a command
            // that is actually added and receives the controller it was filed under.
            if (list.IsContainsKey(command.Name) == false)
            {
                list.Put(command.Name, command);
                mCommandsMap.Put(controller, list);

                command.InitCommand(controller);
            }
        }

        public void RemoveControllerCommand(int controllerName, int commandName = int.MaxValue)
        {
            if (!HasController(controllerName))
            {
                return;
            }

            var controller = mControllersMap.GetValue(controllerName);

            if (mCommandsMap.IsContainsKey(controller))
            {
                var commands = mCommandsMap.GetValue(controller);
                // A specific name removes and deinitializes that one command; the int.MaxValue
                // default clears the whole table but leaves the empty table in mCommandsMap.
                if (commandName != int.MaxValue)
                {
                    var command = commands.Remove(commandName);
                    if (command != null)
                    {
                        command.DeinitCommand();
                    }
                }
                else
                {
                    commands.Clear();
                }
            }
        }

        public Jalnera.Framework.Interfaces.ICommand GetControllerCommand(int controllerName, int commandName, out int errorResult)
        {
            // errorResult shows how far the lookup got: 0 found, 1 command name missing, 2
            // controller has no command table, 3 controller not registered.
            errorResult = 0;
            Jalnera.Framework.Interfaces.ICommand comand = null;

            if (!HasController(controllerName))
            {
                errorResult = 3;
                return comand;
            }

            var controller = mControllersMap.GetValue(controllerName);

            if (!mCommandsMap.IsContainsKey(controller))
            {
                errorResult = 2;
                return comand;
            }

            var commands = mCommandsMap.GetValue(controller);
            if (!commands.IsContainsKey(commandName))
            {
                errorResult = 1;
                return comand;
            }

            comand = commands.GetValue(commandName);

            return comand;
        }

        public bool HasController(int name) => mControllersMap.IsContainsKey(name);

        private bool HasCommand(int controllerName, int commandName)
        {
            if (!HasController(controllerName))
            {
                return false;
            }

            var controller = mControllersMap.GetValue(controllerName);

            return mCommandsMap.IsContainsKey(controller);
        }

        public void PreAddCommand(Jalnera.Framework.Interfaces.IController controller, Jalnera.Framework.Interfaces.ICommand command)
        {
            // A registered controller gets the command at once, with its IsIgnoreInController
            // flag; otherwise the command is queued, skipping duplicates as judged by
            // List.Contains.
            if (HasController(controller.Name))
            {
                controller.RegisterCommand(command, command.IsIgnoreInController);
                return;
            }

            bool has = mCommandPreAdds.IsContainsKey(controller);
            var list = has == false ? new System.Collections.Generic.List<Jalnera.Framework.Interfaces.ICommand>() : mCommandPreAdds[controller];
            if (has == false)
            {
                mCommandPreAdds[controller] = list;
            }

            if (list.Contains(command) == false)
            {
                list.Add(command);
            }
        }

        public void CleanPreAdd(Jalnera.Framework.Interfaces.IController controller)
        {
            // A controller with no queue gets a throwaway empty list, so the clear-and-remove path
            // runs either way; the outer table is trimmed once it holds no queues.
            var list = mCommandPreAdds.IsContainsKey(controller) == false ? new System.Collections.Generic.List<Jalnera.Framework.Interfaces.ICommand>() : mCommandPreAdds[controller];

            if (list != null)
            {
                list.Clear();
                list.TrimExcess();
                mCommandPreAdds.Remove(controller);
            }

            if (mCommandPreAdds.Size == 0)
            {
                mCommandPreAdds.TrimExcess();
            }
        }

        /// <summary>
        /// Reads through the indexer without checking for the key first, unlike CleanPreAdd.
        /// </summary>
        public System.Collections.Generic.List<Jalnera.Framework.Interfaces.ICommand> GetPreAdds(Jalnera.Framework.Interfaces.IController controller) => mCommandPreAdds[controller];
    }
}
