namespace Jalnera.Statistic
{
    /// <summary>
    /// A data proxy that gives values for statistics by field name, as an int and a float.
    /// </summary>
    public interface IStatistiableProxy : Jalnera.Framework.Interfaces.IProxy
    {
        T GetStaticstiableValue<T>(string keyField, out int retInt, out float retFloat);
    }
}
