namespace Jalnera.Game
{
    /// <summary>
    /// 孩子id
    /// </summary>
    public interface IChildIDValue
    {
        /// <summary>
        /// 孩子id
        /// </summary>
        string ChildID { get; set; }
    }
}
