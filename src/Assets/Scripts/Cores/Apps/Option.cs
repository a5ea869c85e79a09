using UnityEngine;

namespace Assets.Scripts.Cores.Apps
{
    /// <summary>
    /// The player's settings, read from PlayerPrefs when created and written back by ApplyOption.
    /// </summary>
    public class Option
    {
        public enum eGraphicQuality
        {
            qLow,
            qMiddle,
            qGoodEffect,
            qHigh,
            qUltra,
        }

        private const string _KEY = "Option.";

        public eGraphicQuality GraphicQuality;
        public bool PostEffect;
        public bool autoZoom;
        public bool Chatting;
        public bool PushAlarm;
        public bool AtNightAlarm;
        public bool KakaoProfile;
        public bool KakaoMessage;
        public float AimSensitivity_f;
        public float zoomInAimSensitivity_f;

        /// <summary>
        /// The fog the current scene was authored with, before the graphic quality turned it off.
        /// </summary>
        private bool _sceneFog;

        public Option()
        {
            GraphicQuality = (eGraphicQuality)PlayerPrefs.GetInt(_KEY + "GraphicQuality", (int)eGraphicQuality.qGoodEffect);
            PostEffect = _GetBool("PostEffect", true);
            autoZoom = _GetBool("autoZoom", true);
            Chatting = _GetBool("Chatting", true);
            PushAlarm = _GetBool("PushAlarm", true);
            AtNightAlarm = _GetBool("AtNightAlarm", true);
            KakaoProfile = _GetBool("KakaoProfile", true);
            KakaoMessage = _GetBool("KakaoMessage", true);
            ApplyAimSensitivity();
        }

        /// <summary>
        /// Writes every setting to PlayerPrefs.
        /// </summary>
        public void ApplyOption()
        {
            PlayerPrefs.SetInt(_KEY + "GraphicQuality", (int)GraphicQuality);
            _SetBool("PostEffect", PostEffect);
            _SetBool("autoZoom", autoZoom);
            _SetBool("Chatting", Chatting);
            _SetBool("PushAlarm", PushAlarm);
            _SetBool("AtNightAlarm", AtNightAlarm);
            _SetBool("KakaoProfile", KakaoProfile);
            _SetBool("KakaoMessage", KakaoMessage);
            PlayerPrefs.SetFloat(_KEY + "AimSensitivity", AimSensitivity_f);
            PlayerPrefs.SetFloat(_KEY + "zoomInAimSensitivity", zoomInAimSensitivity_f);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reloads the aim sensitivities (1 = the camera's own speed) from the saved settings.
        /// </summary>
        public void ApplyAimSensitivity()
        {
            AimSensitivity_f = PlayerPrefs.GetFloat(_KEY + "AimSensitivity", 1f);
            zoomInAimSensitivity_f = PlayerPrefs.GetFloat(_KEY + "zoomInAimSensitivity", 1f);
        }

        public void ApplyChatting()
        {
            Chatting = _GetBool("Chatting", true);
        }

        public void SavePostEffect(bool enable)
        {
            PostEffect = enable;
            _SetBool("PostEffect", enable);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Remembers the scene's fog and keeps it only at a quality that draws it.
        /// </summary>
        public void SetSceneFog(bool fog)
        {
            _sceneFog = fog;
            RenderSettings.fog = _sceneFog && GraphicQuality >= eGraphicQuality.qGoodEffect;
        }

        /// <summary>
        /// Applies the graphic quality to the current scene: post effects and fog only from
        /// qGoodEffect up.
        /// </summary>
        public void ResetGraphic()
        {
            if (GraphicQuality < eGraphicQuality.qGoodEffect)
                PostEffect = false;
            RenderSettings.fog = _sceneFog && GraphicQuality >= eGraphicQuality.qGoodEffect;
        }

        private static bool _GetBool(string key, bool defaultValue)
        {
            return PlayerPrefs.GetInt(_KEY + key, defaultValue ? 1 : 0) != 0;
        }

        private static void _SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(_KEY + key, value ? 1 : 0);
        }
    }
}
