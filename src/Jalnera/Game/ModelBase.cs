/*
 * Base model for config rows: SetSource reads the row's id field into mID, ID exposes it, and
 * Revert resets it to -1.
 */
using Jalnera.Framework.Data.Models;
using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Game
{
    public class ModelBase : Model, IDataModel
    {
    	protected int mID;
        /// <summary>
        /// Name of the JSON field that SetSource reads the id from.
        /// </summary>
        protected string mIDField = "id";

        public override int ID
        {
            get
            {
                return mID;
            }
        }

        public void Reinit()
        {
        }

        public virtual void Revert()
        {
            mID = -1;
        }

        public virtual void SetSource(ref JSONObject source)
        {
            source.GetField(ref mID, mIDField, null);
        }
    }
}
