/*
 * Left-aligned, body-size label for informational text in the TextInfo colour on the page
 * background. Setting Text goes through SetProperties, which reads both colours from App.Colors
 * again each time.
 */
namespace FennoVan;

public class DataInfo : Label
{
	public DataInfo()
	{
		HorizontalOptions = LayoutOptions.Start;
		Controls.SetControl(this, "", TextSizes.TextBody);
		SetColors();
		HorizontalOptions = LayoutOptions.Start;
		HorizontalTextAlignment = TextAlignment.Start;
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

	public double WidthPercent
	{
		get
		{
			return WidthRequest / Controls.RowWidth * 100.0;
		}

		set
		{
			if (value > 0)
			{
				// For example, 50 percent of a RowWidth of 360 requests 180; zero or below is
				// ignored.
				WidthRequest = Controls.RowWidth * value / 100.0;
			}
		}
	}

	public void SetProperties(string InfoText)
	{
		base.Text = InfoText;
		SetColors();
	}

	private void SetColors()
	{
		TextColor = App.Colors.TextInfo;
		BackgroundColor = App.Colors.PageBackground;
	}
}
