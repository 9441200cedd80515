/*
 * String constants: a config asset-bundle name taken from Consts and the .json file extension.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 配置表所在的资源包与配置文件的扩展名
    /// </summary>
    public static class ResConfig
    {
        public const string EN_CHILDREN_SONG_CONFIG_AB = Consts.AB_CHILDREN_SONG_CONIG;
        public const string JSON = ".json";
    }
}
