namespace IxdaLix.Controls;

/// <summary>
/// Flat frame with a border and no shadow, used for tags, chips and input boxes.
/// </summary>
public class BorderedFrame : Frame
{
    public BorderedFrame()
    {
        HasShadow = false;
        CornerRadius = 0;
        BorderColor = Constants.AlrevelColors.alrevel_lyseGra;
    }
}
