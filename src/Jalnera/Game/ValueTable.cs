using System.Collections.Generic;

namespace Jalnera.Game
{
    /// <summary>
    /// 一个类别下的键值表
    /// </summary>
    public class ValueTable : Dictionary<string, ValueObject>
    {
    }
}
