// Stand-in for NGUI's UISlider (third-party UI plug-in): a progress bar the player can drag.
public class UISlider : UIProgressBar
{
}
