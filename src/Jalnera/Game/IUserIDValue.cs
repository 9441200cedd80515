namespace Jalnera.Game
{
    /// <summary>
    /// 用户id
    /// </summary>
    public interface IUserIDValue
    {
        /// <summary>
        /// 用户id
        /// </summary>
        string UserID { get; set; }
    }
}
