/*
 * Singleton-registered component that carries editor gizmo settings: shape type, size, vertex
 * count, colours and sprite. The settings are exposed through read-only properties. Unless
 * m_KeepSingleton is set, it turns caching off and sets mEnableWhenUncache before the base Awake
 * runs.
 */
using System;
using Jalnera.Framework.Components.Cores;
using UnityEngine;

namespace Jalnera.Game
{
	/// <summary>
	/// 特殊的这是画模块用的
	/// </summary>
	public class SceneElementComponent : ComponentSingletons
	{
		[SerializeField]
        private bool m_KeepSingleton;
	
		public System.Boolean DrawGizmo { get => m_DrawGizmo; }
		public GizmoSetting gizmoSetting { get => m_GizmoSetting; }

		[SerializeField]
        private System.Boolean m_DrawGizmo = true;
        [SerializeField]
        private SceneElementComponent.GizmoSetting m_GizmoSetting = new SceneElementComponent.GizmoSetting();
        /// <summary>
        /// Polygon starts at 1, so Bounds is 2 and Sprite is 3.
        /// </summary>
        public enum GizmoGraphType
        {
            Polygon = 1, 
            Bounds, 
            Sprite
        }
        [System.Serializable]
        public class GizmoSetting
        {
            [AssetPathField]
            public System.String spritePath;
            public GizmoGraphType graphicType = GizmoGraphType.Sprite;
            public Vector2 size = new Vector2(1f, 1f);
            [Range(4,100)]
            public System.Int32 vertexCount = 20;
            public Color color = new Color(1f,0.8f, 0f, 0.5f);
            public Color borderColor = new Color(1f, 1f, 1f, 0.9f);
            public Vector3 spriteScale = Vector3.one;
            public Color spriteColor = Color.white;
        }
        protected override void Awake()
        {
	        // The flags are changed before base.Awake is called, so they are already in place when
	        // the base initialisation runs.
	        if (!m_KeepSingleton)
	        {
		        mEnableWhenUncache = true;
		        SetCahceable(false);
	        }
			base.Awake();
		}

		/// <summary>
		/// The empty override replaces the base Purge behaviour for this component.
		/// </summary>
		protected override void Purge(){}
		
		private void OnDisable(){}
	}
}
