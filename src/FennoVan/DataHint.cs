/*
 * Centred hint label sized with TextHint, drawn in the page foreground colour on the page
 * background. Setting Text goes through SetProperties, which reads both colours from App.Colors
 * again on each change.
 */
namespace FennoVan;

public class DataHint : Label
{
	private TextSizes _TextSize;

	public DataHint()
	{
		Controls.SetControl(this, "", TextSizes.TextHint);
		SetColors();
		HorizontalOptions = LayoutOptions.Center;
		HorizontalTextAlignment = TextAlignment.Center;
		VerticalOptions = LayoutOptions.Center;
		VerticalTextAlignment = TextAlignment.Center;
	}

	public new string Text
	{
		get
		{
			return base.Text;
		}

		set
		{
			SetProperties(value);
		}
	}

	public TextSizes TextSize
	{
		get
		{
			return _TextSize;
		}

		set
		{
			_TextSize = value;
			FontSize = Controls.GetTextSize(value);
		}
	}

	public double WidthPercent
	{
		get
		{
			return WidthRequest / Controls.RowWidth * 100.0;
		}

		set
		{
			// For example, 25 percent of a RowWidth of 400 requests 100; zero or negative values
			// are ignored.
			if (value > 0)
			{
				WidthRequest = Controls.RowWidth * value / 100.0;
			}
		}
	}

	public void SetProperties(string HintText)
	{
		base.Text = HintText;
		SetColors();
	}

	private void SetColors()
	{
		TextColor = App.Colors.PageForeground;
		BackgroundColor = App.Colors.PageBackground;
	}
}
