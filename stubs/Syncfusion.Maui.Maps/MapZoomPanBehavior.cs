// Stands in for the Syncfusion maps control's MapZoomPanBehavior. Only the members the app calls;
// the shipped MapArea.cs is the real piece. It holds the zoom level, kept between MinZoomLevel and
// MaxZoomLevel, which MapPlotArea uses to place the markers, and the zooming switches.
namespace Syncfusion.Maui.Maps
{
	public class MapZoomPanBehavior : BindableObject
	{
		public static readonly BindableProperty ZoomLevelProperty =
			BindableProperty.Create(nameof(ZoomLevel), typeof(double), typeof(MapZoomPanBehavior), 1d, coerceValue: CoerceZoomLevel);

		public static readonly BindableProperty MinZoomLevelProperty =
			BindableProperty.Create(nameof(MinZoomLevel), typeof(double), typeof(MapZoomPanBehavior), 1d, propertyChanged: OnZoomRangeChanged);

		public static readonly BindableProperty MaxZoomLevelProperty =
			BindableProperty.Create(nameof(MaxZoomLevel), typeof(double), typeof(MapZoomPanBehavior), 20d, propertyChanged: OnZoomRangeChanged);

		/// <summary>
		/// Both zooming switches are only stored in this stub and no gesture changes ZoomLevel,
		/// unlike Syncfusion's maps, where they turn pinch and double-tap zooming on.
		/// </summary>
		public static readonly BindableProperty EnableZoomingProperty =
			BindableProperty.Create(nameof(EnableZooming), typeof(bool), typeof(MapZoomPanBehavior), true);

		public static readonly BindableProperty EnableDoubleTapZoomingProperty =
			BindableProperty.Create(nameof(EnableDoubleTapZooming), typeof(bool), typeof(MapZoomPanBehavior), true);

		public double ZoomLevel
		{
			get => (double)GetValue(ZoomLevelProperty);
			set => SetValue(ZoomLevelProperty, value);
		}

		public double MinZoomLevel
		{
			get => (double)GetValue(MinZoomLevelProperty);
			set => SetValue(MinZoomLevelProperty, value);
		}

		public double MaxZoomLevel
		{
			get => (double)GetValue(MaxZoomLevelProperty);
			set => SetValue(MaxZoomLevelProperty, value);
		}

		public bool EnableZooming
		{
			get => (bool)GetValue(EnableZoomingProperty);
			set => SetValue(EnableZoomingProperty, value);
		}

		public bool EnableDoubleTapZooming
		{
			get => (bool)GetValue(EnableDoubleTapZoomingProperty);
			set => SetValue(EnableDoubleTapZoomingProperty, value);
		}

		static object CoerceZoomLevel(BindableObject bindable, object value)
		{
			var behavior = (MapZoomPanBehavior)bindable;
			return Math.Max(behavior.MinZoomLevel, Math.Min(behavior.MaxZoomLevel, (double)value));
		}

		static void OnZoomRangeChanged(BindableObject bindable, object oldValue, object newValue)
		{
			bindable.CoerceValue(ZoomLevelProperty);
		}
	}
}
