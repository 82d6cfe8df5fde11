// Stand-in for NGUI's UISlider: a progress bar that the player can drag; the value works as in UIProgressBar.
public class UISlider : UIProgressBar
{
}
