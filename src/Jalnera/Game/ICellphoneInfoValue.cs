/*
 * Settable CellPhone and MessageCode strings; IMessageCodeNotice and IProfileNetNotice both extend
 * it.
 */
namespace Jalnera.Game
{
    public interface ICellphoneInfoValue
    {
        string CellPhone { get; set; }
        string MessageCode { get; set; }
    }
}
