/*
 * Check box with prefix, box and title in a row, and the description and separator below.
 */
namespace FennoVan
{
    public class CheckBoxLeft : CheckBox
    {
        public CheckBoxLeft() : base()
        {
            Initialize(true, false, false);
        }
    }
}
