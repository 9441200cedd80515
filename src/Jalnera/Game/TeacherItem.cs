/*
 * Shows a teacher card whose head icon, name and introduction live in the first three entries of
 * m_UIComs. Init fills the name and introduction from the item parameters, while the icon is set
 * separately through HeadIcon.
 */
namespace Jalnera.Game
{
    using UnityEngine;
    using UnityEngine.UI;

    public class TeacherItem : IItem
    {
        public Sprite HeadIcon
        {
            // Entries are cast with as, so a component of another type yields null and the
            // assignment throws.
            set { (m_UIComs[0] as Image).sprite = value; }
        }

        public string TeacherName
        {
            get { return (m_UIComs[1] as Text).text; }
            set { (m_UIComs[1] as Text).text = value; }
        }

        public string TeacherIntroduce
        {
            set { (m_UIComs[2] as Text).text = value; }
        }

        public override void Init(ItemInfoParam param)
        {
            base.Init(param);
            TeacherName = param.Name;
            TeacherIntroduce = param.Info;
        }
    }
}
