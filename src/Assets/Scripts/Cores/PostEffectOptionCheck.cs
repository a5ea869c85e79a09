using System.Collections;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Render;
using UnityEngine;

namespace Assets.Scripts.Cores
{
	/// <summary>
	/// On the camera that carries the FxPro effect: while enabled, turns on each part of the effect
	/// whose quality the graphic option reaches, and shows the gray scale and motion blur the match
	/// asks for.
	/// </summary>
	public class PostEffectOptionCheck : MonoBehaviour
	{
		public PostEffectOption[] postEffects = new PostEffectOption[]
		{
			new PostEffectOption { postEffectName = "DOF", quality = Option.eGraphicQuality.qHigh },
			new PostEffectOption { postEffectName = "ColorEffects", quality = Option.eGraphicQuality.qGoodEffect },
		};

		public bool GrayScale { get; private set; }
		public bool MotionBlur { get; private set; }

		public void OnEnable()
		{
			_Apply(true);
		}

		public void OnDisable()
		{
			_Apply(false);
		}

		public void SetOnGrayScaleEffect(bool bOn)
		{
			StopAllCoroutines();
			GrayScale = bOn;
		}

		/// <summary>
		/// Gray scale for the given seconds.
		/// </summary>
		public void SetGrayScaleEffect(float time)
		{
			StopAllCoroutines();
			GrayScale = true;
			StartCoroutine(_EndGrayScale(time));
		}

		public void SetOnMotionBlur(bool bOn)
		{
			MotionBlur = bOn;
		}

		private IEnumerator _EndGrayScale(float time)
		{
			yield return new WaitForSeconds(time);
			GrayScale = false;
		}

		private void _Apply(bool enable)
		{
			FxPro fx = GetComponent<FxPro>();
			if (fx == null)
				return;

			Option.eGraphicQuality quality = Core.Singleton.Get<Option>().GraphicQuality;
			foreach (PostEffectOption option in postEffects)
			{
				bool on = enable && quality >= option.quality;
				if (option.postEffectName == "DOF")
					fx.DOFEnabled = on;
				else if (option.postEffectName == "ColorEffects")
					fx.ColorEffectsEnabled = on;
			}
		}
	}
}
