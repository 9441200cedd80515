/*
 * Reacts to a disconnect in the main state by opening the MessageOnlyTextBox view via
 * "ui_message_box". Once the view is open, it ends the loading widget and shows the localized
 * disconnect text.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Tools;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.UI;


    public class NetStatuMainest : NetStateCustomized
    {
        protected override void DisconnectHandler(INetErrorNotice obj)
        {
            ViewLoader.CheckUpdateAndOpenView("ui_message_box", "MessageOnlyTextBox", OnViewOpenHandler);
        }

        private void OnViewOpenHandler(INotice arg0)
        {
            NormalLoadingWidget.Loaded();

            MessageOnlyTextBox msgBox = UIManager.Instance.GetView<MessageOnlyTextBox>("MessageOnlyTextBox");
            msgBox.SetTextContent("disconnect_in_mainest".ToLocalsLanguage());
        }
    }
}
