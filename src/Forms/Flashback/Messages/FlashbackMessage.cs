using RenmeRa.Forms.Messages;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Flashback.Messages
{
    /// <summary>
    /// Message form of the Flashback wizards: a ParentMessageForm that carries the Flashback
    /// caption once InitializeFlashbackComponents has run.
    /// </summary>
    public class FlashbackMessage : ParentMessageForm
    {
        public FlashbackMessage()
        {
        }

        protected FlashbackMessage(CynevanFormKind kind)
            : base(kind)
        {
        }

        /// <summary>
        /// Runs after the designer and add-in set-up, so the Flashback caption replaces theirs.
        /// </summary>
        protected void InitializeFlashbackComponents()
        {
            Text = Resources.FLASHBACK_DIALOG_CAPTION;
        }
    }
}
