/*
 * Check box with prefix, box and title on one line, with no description or separator.
 */
namespace FennoVan
{
    public class CheckBoxRow : CheckBox
    {
        public CheckBoxRow() : base()
        {
            Initialize(false, false, true);
        }
    }
}
