/*
 * Invitee record filled by JsonUtility, so the field names must match the response keys.
 */
namespace Jalnera.Game
{
    public class InviteeInfo
    {
        public int invite_user_related_id;
        public int invite_user_id;
        public int invited_user_id;
        public int invited_type;
        public int is_invite_reward;
        public int process;
    }
}
