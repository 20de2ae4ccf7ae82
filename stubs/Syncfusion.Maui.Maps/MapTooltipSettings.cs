// Stands in for the Syncfusion maps control's MapTooltipSettings and MapLabelStyle. Only the members
// the app calls; the shipped MapArea.cs is the real piece. MapPlotArea gives a marker's tooltip the
// settings' background and padding; the text style is held.
namespace Syncfusion.Maui.Maps
{
	/// <summary>
	/// Holds tooltip and label style values as bindable properties with no change callbacks, so
	/// editing them after assignment never raises MapTileLayer's Changed.
	/// </summary>
	public class MapTooltipSettings : BindableObject
	{
		public static readonly BindableProperty BackgroundProperty =
			BindableProperty.Create(nameof(Background), typeof(Brush), typeof(MapTooltipSettings), null);

		public static readonly BindableProperty PaddingProperty =
			BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(MapTooltipSettings), default(Thickness));

		public static readonly BindableProperty TextStyleProperty =
			BindableProperty.Create(nameof(TextStyle), typeof(MapLabelStyle), typeof(MapTooltipSettings), null);

		public Brush Background
		{
			get => (Brush)GetValue(BackgroundProperty);
			set => SetValue(BackgroundProperty, value);
		}

		public Thickness Padding
		{
			get => (Thickness)GetValue(PaddingProperty);
			set => SetValue(PaddingProperty, value);
		}

		public MapLabelStyle TextStyle
		{
			get => (MapLabelStyle)GetValue(TextStyleProperty);
			set => SetValue(TextStyleProperty, value);
		}
	}

	public class MapLabelStyle : BindableObject
	{
		public static readonly BindableProperty FontSizeProperty =
			BindableProperty.Create(nameof(FontSize), typeof(double), typeof(MapLabelStyle), 12d);

		public static readonly BindableProperty FontAttributesProperty =
			BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(MapLabelStyle), FontAttributes.None);

		public static readonly BindableProperty TextColorProperty =
			BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(MapLabelStyle), null);

		public double FontSize
		{
			get => (double)GetValue(FontSizeProperty);
			set => SetValue(FontSizeProperty, value);
		}

		public FontAttributes FontAttributes
		{
			get => (FontAttributes)GetValue(FontAttributesProperty);
			set => SetValue(FontAttributesProperty, value);
		}

		public Color TextColor
		{
			get => (Color)GetValue(TextColorProperty);
			set => SetValue(TextColorProperty, value);
		}
	}
}
