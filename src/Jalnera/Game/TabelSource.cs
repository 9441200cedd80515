namespace Jalnera.Game
{
    /// <summary>
    /// Describes where a config table comes from: the data proxy number, the asset bundle and the
    /// table name.
    /// </summary>
    public class TabelSource
    {
        public TabelSource(int tabelProxyNameValue, string ABNameValue, string tabelNameValue)
        {
            TabelProxyName = tabelProxyNameValue;
            ABName = ABNameValue;
            TabelName = tabelNameValue;
        }
        /// <summary>
        /// 数据代理名称 必填参数
        /// </summary>
        public int TabelProxyName { get; set; }

        /// <summary>
        /// 所属AB包 必填参数 
        /// </summary>
        public string ABName { get; set; }

        /// <summary>
        /// 配置表名称 必填参数
        /// </summary>
        public string TabelName { get; set; }
    }
}
