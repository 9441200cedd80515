using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// Template of one slot in the cash-back slide list. CashBackPage keeps it only as a
    /// serialized reference; the course track itself is drawn by CashBackCommonItem.
    /// </summary>
    public class CashBackItem : MonoBehaviour
    {
    }
}
