/*
 * A write-only StoreList hands the hour detail items to the base controller's CellData.
 */
using System.Collections.Generic;

namespace Jalnera.Game
{
    public class DetailController : BaseViewController<HourDetailItem>
    {
        public List<HourDetailItem> StoreList
        {
            set
            {
                this.CellData = value;
            }
        }
    }
}
