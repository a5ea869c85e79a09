using System;
using UnityEngine;
using Assets.Scripts.Cores.Apps;
namespace Assets.Scripts.Render
{
	/// <summary>
	/// This struct is serializable so lists of it can be edited in the inspector. The default
	/// quality is the eGraphicQuality member equal to 0.
	/// </summary>
	[System.Serializable]
	/// <summary>
	/// 포스트 이펙트 한개 당 옵션
	/// </summary>
	public struct PostEffectOption
	{
		// - 포스트이펙트 이름
		public string postEffectName;
		/// <summary>
		/// 포스트 이펙트를 on / off 하기 위한 품질
		/// </summary>
		public Option.eGraphicQuality quality;
	}
}
