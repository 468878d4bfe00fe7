namespace IxdaLix.Controls;

/// <summary>
/// Root of the app's text styles: the medium font in black. MainLabel and TitleLabel build on it.
/// </summary>
public class AlrevelBaseLabel : Label
{
    public AlrevelBaseLabel()
    {
        FontFamily = "Alrevel-Medium";
        TextColor = Constants.AlrevelColors.alrevel_black;
    }
}

/// <summary>
/// Bold font at 16 points; the bold sizes below and BoldTitleLabel derive from it.
/// </summary>
public class LabelBold : AlrevelBaseLabel
{
    public LabelBold()
    {
        FontFamily = "Alrevel-Bold";
        FontSize = 16;
    }
}

public class SmallLabelBold : LabelBold
{
    public SmallLabelBold()
    {
        FontSize = 14;
    }
}

public class RegularLabelBold : LabelBold
{
    public RegularLabelBold()
    {
        FontSize = 16;
    }
}

public class MediumLabelBold : LabelBold
{
    public MediumLabelBold()
    {
        FontSize = 16;
    }
}

public class LargeLabelBold : LabelBold
{
    public LargeLabelBold()
    {
        FontSize = 18;
    }
}
