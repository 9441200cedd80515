/*
 * Row with title text, fill image and count text in m_UIComs 0, 1 and 2. Init splits Info on '_'
 * into done and total: "3_5" shows count 5 and fill 0.6.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public class ProcessItem : IItem {
		#region IItem implementation
		public string Title {
			get{
				return (m_UIComs[0] as Text).text;
			}
			set
			{
				(m_UIComs[0] as Text).text = value;
			}
		}

		public override void Init (ItemInfoParam param)
		{
			base.Init (param);
			Title = param.Name;
			var strs = param.Info.Split('_');
			Count = strs[1];
			Process = float.Parse(strs[0])/float.Parse(strs[1]);
		}
		#endregion

		#region Propreties

		public string Count { 
			get{
				return (m_UIComs[2] as Text).text;
			}
			set
			{
				(m_UIComs[2] as Text).text = value;
			}
		}

		public float Process {
			set {
				(m_UIComs[1] as Image).fillAmount = value;
			}
		}
		#endregion
	}

}
