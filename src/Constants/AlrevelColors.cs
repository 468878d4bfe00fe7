namespace IxdaLix.Constants;

/// <summary>
/// App colours used from code. Fields that are not readonly can be reassigned at runtime, which
/// changes them for every later reader.
/// </summary>
public class AlrevelColors
{
	/// <summary>
	/// Fully transparent, with alpha 00 first in the AARRGGBB form, for tap areas that must receive
	/// touches without being seen.
	/// </summary>
	public static Color hitbox = Color.FromArgb("00000000"); 

	//Basefarger
	public static Color alrevel_white = Color.FromArgb("FFFFFFFF");
	/// <summary>
	/// Six-digit hex values are opaque RGB, while eight-digit values put alpha first, for example
	/// B3000000 is black at about 70% opacity.
	/// </summary>
	public static Color alrevel_black = Color.FromArgb("1d1d1d");
	public static readonly Color AlrevelBlackTwo = Color.FromArgb("292929");
	public static Color alrevel_blackTransparent = Color.FromArgb("B3000000");
	public static readonly Color AlrevelVarselGul = Color.FromArgb("ffbb00");

	//Alrevel farger
	public static Color alrevel_fokusFiolett = Color.FromArgb("611452"); 
	/// <summary>
	/// The same purple as the focus colour with alpha 55, which is about 33% opacity.
	/// </summary>
	public static Color alrevel_fokusFiolettAlpha = Color.FromArgb("55611452");
	public static readonly Color AlrevelFiolett = Color.FromArgb("84216b");

	//Greyscale
	public static Color alrevel_mellomGra = Color.FromArgb("6b6e71");
	public static Color alrevel_lyseGra = Color.FromArgb("c6c8ca");
	public static Color alrevel_lysereGra = Color.FromArgb("f0f1f2");
	  
	//Greenscale
	public static Color alrevel_mintBla = Color.FromArgb("a3e7d6");
	public static Color alrevel_turqouis = Color.FromArgb("A9E2D9");
	
	//Alttaler
	public static Color alrevel_varselRod = Color.FromArgb("d0011b"); 
  
	//NATO - UN farger
	public static Color alrevel_bla = Color.FromArgb("FF2D274A");
	public static Color alrevel_morkereBla = Color.FromArgb("2A2747"); 
	public static Color alrevel_forsideBla = Color.FromArgb("D0EDF8");
	public static Color alrevel_forside = Color.FromArgb("F6F7FB");

	//Statuser
	public static Color active = Color.FromArgb("7ED321");
	public static Color StatusOK = Color.FromArgb("417505");

	//TextColor
	public static Color DarkTextColor = Color.FromArgb("030303");
	public static Color LightTextColor = Color.FromArgb("FFFFFF");

	//Google Maps
	public static readonly Color Alrevel_googleMapPolylineWalk = Color.FromArgb("1d1d1d");
	public static readonly Color Alrevel_googleMapPolylineSubway = Color.FromArgb("1E5CA4");
	public static readonly Color Alrevel_googleMapPolylineBus = Color.FromArgb("599E0A");
	public static readonly Color Alrevel_googleMapPolylineTrain = Color.FromArgb("BC0018");
	public static readonly Color Alrevel_googleMapPolylineTram = Color.FromArgb("EEA42C");
	public static readonly Color Alrevel_googleMapPolylineWater = Color.FromArgb("862AD7");

	public static readonly Color Alrevel_googleMapPolylineAirplane = Color.FromArgb("FFFFFFFF");

	/// <summary>
	/// Copied from alrevel_white when the class initialises, so reassigning alrevel_white later
	/// does not change it.
	/// </summary>
	public static readonly Color AlrevelMenuBackgroundColor = alrevel_white;

	/// <summary>
	/// Provides a color used for DatePCker Tint on pages where view is background.
	/// <para>
	/// On light mode, this returns <see cref="AlrevelFiolett"/>, on dark mode, this returns <see cref="alrevel_turqouis"/></para>
	/// </summary>
	public static Color DatePickerTint
	{
		get
		{
			// Light is used whenever there is no Application, for example before startup or in
			// tests, and also when the theme is unspecified. Only an explicit dark theme switches
			// colour.
			return Microsoft.Maui.Controls.Application.Current == null || Application.Current.RequestedTheme != AppTheme.Dark ? AlrevelFiolett : alrevel_turqouis;
		}
	}

	/// <summary>
	/// Provides a color used for tinting text and icons in the toolbar on iOS devices.
	/// </summary>
	/// <para>
	/// On light mode, this returns <see cref="AlrevelFiolett"/>, on dark mode, this returns <see cref="alrevel_white"/>
	/// </para>
	public static Color ToolbarTint
	{
		get
		{
			// Same fallback as DatePickerTint: a missing Application or a non-dark theme gives the
			// light-mode colour.
			return Microsoft.Maui.Controls.Application.Current == null || Application.Current.RequestedTheme != AppTheme.Dark ? AlrevelFiolett : alrevel_white;
		}
	}
	
	/// <summary>
    /// Converts a Color object to its HEX code.
    /// </summary>
    /// <param name="color">The Color object to convert.</param>
    /// <returns>The HEX code of the color as a string.</returns>
    public static string ColorToHex(Color color)
    {
        // The channels are 0–1 floats and the casts truncate, so 0.999 becomes 254. The output is
        // #AARRGGBB, for example opaque red gives #FFFF0000.
        int red = (int)(color.Red * 255.0f);
        int green = (int)(color.Green * 255.0f);
        int blue = (int)(color.Blue * 255.0f);
        int alpha = (int)(color.Alpha * 255.0f);
        return $"#{alpha:X2}{red:X2}{green:X2}{blue:X2}";
    }
}
