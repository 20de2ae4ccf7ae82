/*
 * Check box with the title left, box right, and the description and separator below.
 */
namespace FennoVan
{
    public class CheckBoxRight : CheckBox
    {
        public CheckBoxRight() : base()
        {
            Initialize(false, true, false);
        }
    }
}
